using System.Collections.Generic;
using System.Windows;

namespace ELRIVEL.Controls
{
    /// <summary>
    /// Per-row settings of the grid's data rows, by row index: cell styles, row height and the
    /// row's sub-grid.
    /// </summary>
    public class TendGridRows
    {
        private readonly TendGrid _owningGrid;
        private readonly Dictionary<int, TendGridRowItem> _items = new Dictionary<int, TendGridRowItem>();

        internal TendGridRows(TendGrid owningGrid)
        {
            _owningGrid = owningGrid;
        }

        public int Count
        {
            get { return _owningGrid.DataConnection.Count; }
        }

        /// <summary>The settings of the data row given, or null past the last row.</summary>
        public TendGridRowItem GetRowItem(int rowIndex)
        {
            if (rowIndex < 0 || rowIndex >= this.Count)
                return null;
            TendGridRowItem item;
            if (!_items.TryGetValue(rowIndex, out item))
            {
                item = new TendGridRowItem(_owningGrid, rowIndex);
                _items[rowIndex] = item;
            }
            return item;
        }

        public TendGridRowItem this[int rowIndex]
        {
            get { return GetRowItem(rowIndex); }
        }
    }

    /// <summary>The settings of one data row.</summary>
    public class TendGridRowItem
    {
        private readonly TendGrid _owningGrid;
        private readonly Dictionary<string, Cell> _cells = new Dictionary<string, Cell>();
        private double _height = double.NaN;

        internal TendGridRowItem(TendGrid owningGrid, int rowIndex)
        {
            _owningGrid = owningGrid;
            this.RowIndex = rowIndex;
        }

        public int RowIndex { get; private set; }

        /// <summary>The cell settings of the column with the key given, or null when none were made.</summary>
        public Cell GetCell(string key)
        {
            Cell cell;
            return key != null && _cells.TryGetValue(key, out cell) ? cell : null;
        }

        /// <summary>The cell settings of a column, made on first use.</summary>
        public Cell this[string key]
        {
            get
            {
                Cell cell = GetCell(key);
                if (cell == null)
                {
                    cell = new Cell();
                    _cells[key] = cell;
                }
                return cell;
            }
            set { _cells[key] = value; }
        }

        /// <summary>The grid nested in this row (bands), or null.</summary>
        public TendGrid RowSubGrid { get; set; }

        /// <summary>The row's height; NaN for the grid's row height.</summary>
        public double Height
        {
            get { return _height; }
            set
            {
                _height = value;
                _owningGrid.OnRowItemHeightChanged(this.RowIndex, value);
            }
        }
    }

    /// <summary>The settings of one cell.</summary>
    public class Cell
    {
        public Style CellStyle { get; set; }
    }
}
