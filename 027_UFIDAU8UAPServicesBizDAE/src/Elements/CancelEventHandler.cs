/*
 * Declares a cancelable event handler taking CancelEventArgs.
 */
using System;
using System.ComponentModel;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    public delegate void CancelEventHandler(System.Object sender, CancelEventArgs e);
}
