/*
 * Declares a handler for collection change events taking CollectionChangeEventArgs.
 */
using System;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    public delegate void CollectionChangeEventHandler(System.Object sender, CollectionChangeEventArgs e);
}
