/*
 * Read-only event data for a grid data change: the action taken plus the new and old row indexes,
 * all set once in the constructor.
 */
namespace ELRIVEL.Controls
{
    using System;

    public sealed class TendGridDataChangedEventArgs : EventArgs
    {

        public TendGridDataChangedEventArgs(TendGridDataChangeAction action,int newrowindex,int oldrowindex)
        {
            Action = action;
            NewRowIndex = newrowindex;
            OldRowIndex = oldrowindex;
        }

        public TendGridDataChangeAction Action { get; private set; }
        public int NewRowIndex { get; private set; }
        public int OldRowIndex { get; private set; }
    }
}
