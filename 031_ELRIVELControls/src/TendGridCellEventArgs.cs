/*
 * Internal event data that hands a single TendGridCell to handlers; the cell cannot be replaced
 * after construction.
 */
using System;

namespace ELRIVEL.Controls
{
    internal class TendGridCellEventArgs : System.EventArgs
    {
        internal TendGridCellEventArgs(TendGridCell TendGridCell)
        {
            this.Cell = TendGridCell;
        }

        internal TendGridCell Cell { get; private set; }
    }
}
