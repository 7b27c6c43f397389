/*
 * Event data naming the column whose header is being dragged, with the Cancel flag inherited from
 * CancelEventArgs.
 */
using System.ComponentModel;

namespace ELRIVEL.Controls
{
    public class TendGridDraggingColumnHeaderEventArgs : CancelEventArgs
    {
        public TendGridColumn Column
        {
            get;
            private set;
        }
        public TendGridDraggingColumnHeaderEventArgs(TendGridColumn column)
        {
            this.Column = column;
        }
    }
}
