/*
 * Event data naming the ISelectionProvider that raised it, with a DoIt flag that starts true.
 */
using System;
namespace UFIDA.U8.Portal.Common.Core
{
    public class SelectionEventArgs : EventArgs
    {
        public ISelectionProvider Source;
        public bool DoIt = true;

        public SelectionEventArgs(ISelectionProvider source)
        {
            Source = source;
        }
    }
}
