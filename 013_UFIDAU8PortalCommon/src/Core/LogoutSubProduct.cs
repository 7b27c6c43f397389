/*
 * Declares a delegate with the event-handler shape of a sender object and EventArgs.
 */
using System;

namespace UFIDA.U8.Portal.Common.Core
{
    public delegate void LogoutSubProduct(object sender, EventArgs e);
}
