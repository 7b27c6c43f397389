using System;
using System.Collections.Generic;
using System.Linq;

namespace ELRIVEL.Controls
{
    /// <summary>
    /// The logical matrix of a GridLayout: one cell per grid row and column. A cell holds the
    /// explicit panel that starts there (marked Active), an Expand placeholder when it lies
    /// under the span of an explicit panel (SpanSource is that panel), or a Dummy placeholder
    /// when it is empty. The size lists are the caller's own instances and are edited in place;
    /// they are lengthened here when a panel reaches past them. The matrix is a snapshot: it is
    /// built again (AdjustPannelGrid.buildGrid) after any change of indexes or spans.
    /// </summary>
    public class PanelGrid
    {
        private const double DefaultColumnWidth = 200;
        private const double DefaultRowHeight = 40;

        private readonly List<DragPanel> _explictPanels;
        private readonly List<double> _rowsHeight;
        private readonly List<double> _columnsWidth;
        private readonly List<List<DragPanel>> _matrix = new List<List<DragPanel>>();
        private readonly List<DragPanel> _placeholders = new List<DragPanel>();
        private int _rowCount;
        private int _columnCount;

        public PanelGrid(List<DragPanel> panels, List<double> rowsHeight, List<double> columnsWidth)
        {
            _explictPanels = panels ?? new List<DragPanel>();
            _rowsHeight = rowsHeight ?? new List<double>();
            _columnsWidth = columnsWidth ?? new List<double>();
            build();
        }

        public List<DragPanel> ExplictPanels
        {
            get { return _explictPanels; }
        }

        /// <summary>
        /// The explicit panels followed by the Expand and Dummy placeholders of this matrix.
        /// </summary>
        public IEnumerable<DragPanel> AllPanels
        {
            get { return _explictPanels.Concat(_placeholders); }
        }

        public List<double> RowsHeight
        {
            get { return _rowsHeight; }
        }

        public List<double> ColumnsWidth
        {
            get { return _columnsWidth; }
        }

        /// <summary>
        /// Rows of the matrix: the row count of the lists when it was built.
        /// </summary>
        public int RowCount
        {
            get { return _rowCount; }
        }

        /// <summary>
        /// Columns of the matrix: the column count of the lists when it was built.
        /// </summary>
        public int ColumnCount
        {
            get { return _columnCount; }
        }

        /// <summary>
        /// Indexed [row][column].
        /// </summary>
        public List<List<DragPanel>> MatrixPanel
        {
            get { return _matrix; }
        }

        /// <summary>
        /// Every cell of one row, left to right; empty for a row outside the matrix.
        /// </summary>
        public IEnumerable<DragPanel> getSpecifyRowPanels(int rowIndex)
        {
            if (rowIndex < 0 || rowIndex >= RowCount)
            {
                return Enumerable.Empty<DragPanel>();
            }
            return _matrix[rowIndex].ToList();
        }

        /// <summary>
        /// Every cell of one column, top to bottom; empty for a column outside the matrix.
        /// </summary>
        public IEnumerable<DragPanel> getSpecifyColumnPanels(int columnIndex)
        {
            if (columnIndex < 0 || columnIndex >= ColumnCount)
            {
                return Enumerable.Empty<DragPanel>();
            }
            return _matrix.Select(row => row[columnIndex]).ToList();
        }

        /// <summary>
        /// The first empty cell of the last row, or null when the last row is full or there are
        /// no rows.
        /// </summary>
        public DragPanel getLastRowDummyPanel()
        {
            if (RowCount == 0)
            {
                return null;
            }
            return _matrix[RowCount - 1].FirstOrDefault(p => p.Type == panelType.Dummy);
        }

        private void build()
        {
            // The lists cover every panel: a panel reaching past them adds rows or columns of
            // the first row's height or column's width (40 and 200 when there are none).
            foreach (DragPanel p in _explictPanels)
            {
                while (_rowsHeight.Count < p.RowIndex + Math.Max(1, p.RowSpan))
                {
                    _rowsHeight.Add(_rowsHeight.Count > 0 ? _rowsHeight[0] : DefaultRowHeight);
                }
                while (_columnsWidth.Count < p.ColumnIndex + Math.Max(1, p.ColumnSpan))
                {
                    _columnsWidth.Add(_columnsWidth.Count > 0 ? _columnsWidth[0] : DefaultColumnWidth);
                }
            }

            _rowCount = _rowsHeight.Count;
            _columnCount = _columnsWidth.Count;
            for (int i = 0; i < RowCount; i++)
            {
                _matrix.Add(new List<DragPanel>(new DragPanel[ColumnCount]));
            }

            // Explicit panels first, in list order; a cell already taken by an earlier panel
            // keeps that panel.
            foreach (DragPanel p in _explictPanels)
            {
                p.Type = panelType.Active;
                p.SpanSource = null;
                if (p.RowIndex < 0 || p.ColumnIndex < 0 || _matrix[p.RowIndex][p.ColumnIndex] != null)
                {
                    continue;
                }
                _matrix[p.RowIndex][p.ColumnIndex] = p;
            }

            // Then the cells under each span.
            foreach (DragPanel p in _explictPanels)
            {
                if (p.RowIndex < 0 || p.ColumnIndex < 0 || _matrix[p.RowIndex][p.ColumnIndex] != p)
                {
                    continue;
                }
                for (int i = p.RowIndex; i < p.RowIndex + Math.Max(1, p.RowSpan); i++)
                {
                    for (int j = p.ColumnIndex; j < p.ColumnIndex + Math.Max(1, p.ColumnSpan); j++)
                    {
                        if (_matrix[i][j] == null)
                        {
                            _matrix[i][j] = newPlaceholder(panelType.Expand, i, j, p);
                        }
                    }
                }
            }

            // Whatever is left is empty.
            for (int i = 0; i < RowCount; i++)
            {
                for (int j = 0; j < ColumnCount; j++)
                {
                    if (_matrix[i][j] == null)
                    {
                        _matrix[i][j] = newPlaceholder(panelType.Dummy, i, j, null);
                    }
                }
            }
        }

        private DragPanel newPlaceholder(panelType type, int row, int column, DragPanel spanSource)
        {
            DragPanel p = new DragPanel();
            p.Type = type;
            p.RowIndex = row;
            p.ColumnIndex = column;
            p.SpanSource = spanSource;
            p.EditState = spanSource != null ? spanSource.EditState : true;
            _placeholders.Add(p);
            return p;
        }
    }
}
