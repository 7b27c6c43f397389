/*
 * Holds a cell position as a column index and a slot, with value equality, so that two instances
 * naming the same cell compare equal and hash alike.
 */
namespace ELRIVEL.Controls
{
    internal class TendGridCellCoordinates
    {
        public TendGridCellCoordinates(int columnIndex, int slot)
        {
            this.ColumnIndex = columnIndex;
            this.Slot = slot;
        }

        public TendGridCellCoordinates(TendGridCellCoordinates TendGridCellCoordinates)
            : this(TendGridCellCoordinates.ColumnIndex, TendGridCellCoordinates.Slot)
        {
        }

        public int ColumnIndex { get; set; }

        public int Slot { get; set; }

        public override bool Equals(object o)
        {
            TendGridCellCoordinates that = o as TendGridCellCoordinates;
            return that != null
                && (that.ColumnIndex == this.ColumnIndex)
                && (that.Slot == this.Slot);
        }

        public override int GetHashCode()
        {
            // For example, column 2 and slot 5 give 794 ^ 5 = 799; unchecked lets large indexes
            // wrap instead of throwing.
            return unchecked((this.ColumnIndex * 397) ^ this.Slot);
        }
    }
}
