/*
 * Edits a grid layout of draggable panels by changing panel row and column indexes and spans and
 * the row-height and column-width lists, then rebuilding a PanelGrid snapshot from those lists.
 * Finding neighbouring panels relies on the matrix of the current snapshot (_grid), so buildGrid
 * must run after a span change and before later panels are looked up. When a panel grows or
 * shrinks, the panels after it in its row or column are shifted by the same step, and the shift is
 * spread across every row or column the panel spans. Most operations do not rebuild at the end, so
 * callers read the new layout only after buildGrid. Layouts are saved to a string and loaded back
 * through GridLayoutInfo, with panels matched by UID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace ELRIVEL.Controls
{
    /// <summary>
    /// Event data that carries a single side length, fixed at construction.
    /// </summary>
    public class SideLengthEventArgs : EventArgs
    {
        private double _length;
        public double Length
        {
            get
            {
                return _length;
            }
        }
        public SideLengthEventArgs(double d)
        {
            _length = d;
        }
    }
    /// <summary>
    /// Event data that packs a grid area into a Point, with X as width and Y as height; for
    /// example, Point(300, 120) gives Width 300 and Height 120.
    /// </summary>
    public class GridAreaChangeEventArgs : EventArgs
    {
        private Point _area;
        public double Width
        {
            get
            {
                return _area.X;
            }
        }
        public double Height
        {
            get
            {
                return _area.Y;
            }
        }
        public GridAreaChangeEventArgs(Point p)
        {
            _area = p;
        }
    }

    /// <summary>
    /// Applies layout edits to a PanelGrid and keeps the panel list and size lists that each
    /// rebuilt grid is created from.
    /// </summary>
    public class AdjustPannelGrid
    {
        /// <summary>
        /// Explicit panels of the layout; buildGrid passes this list to every new PanelGrid.
        /// </summary>
        private List<DragPanel> _panels;
        /// <summary>
        /// One height per grid row; its count sets how many rows the next rebuilt grid has.
        /// </summary>
        private List<double> _rowsHeight;
        /// <summary>
        /// One width per grid column; its count sets how many columns the next rebuilt grid has.
        /// </summary>
        private List<double> _columnsWidth;
        /// <summary>
        /// Latest built snapshot, which buildGrid replaces; lookups of following panels read its
        /// matrix.
        /// </summary>
        private PanelGrid _grid;

        public PanelGrid Grid
        {
            get
            {
                return _grid;
            }
        }

        /// <summary>
        /// Takes the panel list and size lists from the given grid, so later edits and rebuilds
        /// start from that grid's layout.
        /// </summary>
        public AdjustPannelGrid(PanelGrid panelGrid)
        {
            _grid = panelGrid;
            _panels = panelGrid.ExplictPanels;
            _rowsHeight = panelGrid.RowsHeight;
            _columnsWidth = panelGrid.ColumnsWidth;
        }

        /// <summary>
        /// Widens the panel by one column through inflatePanelInColumns, which also appends a
        /// column and shifts later panels right.
        /// </summary>
        public void addColumnSpan(DragPanel pannel)
        {
            inflatePanelInColumns(pannel, pannel.ColumnSpan + 1);
        }

        /// <summary>
        /// A span of 1 is the minimum, so the call does nothing then. This path shifts no panel
        /// indexes and does not rebuild the grid.
        /// </summary>
        public void delColumnSpan(DragPanel pannel)
        {
            if (pannel.ColumnSpan == 1)
            {
                return;
            }

            PannelManager.adjustColumnSpan(pannel, pannel.ColumnSpan - 1);
        }

        /// <summary>
        /// A new column copies the width of the first column, or 200 if there are none; with widths
        /// [150, 80] it appends 150.
        /// </summary>
        public void addOneColumn()
        {
            double w = _columnsWidth.Count > 0 ? _columnsWidth[0] : 200;
            _columnsWidth.Add(w);
        }

        public void addOneColumn(double width)
        {
            _columnsWidth.Add(width);
        }
        public void addOneRow(double height)
        {
            _rowsHeight.Add(height);
        }
        /// <summary>
        /// A new row copies the height of the first row, or 40 if there are none.
        /// </summary>
        public void addOneRow()
        {
            double w = _rowsHeight.Count > 0 ? _rowsHeight[0] : 40;
            _rowsHeight.Add(w);
        }

        /// <summary>
        /// The index must name an existing column, or the List indexer throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void setColumnWidth(int index, double width)
        {
            _columnsWidth[index] = width;
        }

        public void setRowHeight(int index, double height)
        {
            _rowsHeight[index] = height;
        }
        /// <summary>
        /// Swaps two panels. Both are first shrunk to their common minimum spans, their positions
        /// are swapped, and the grid is rebuilt. Each panel is then grown back to its own original
        /// spans, which appends columns or rows and pushes the following panels aside. For example,
        /// with panelFrom spanning 2 columns and panelTo spanning 1, both become span 1, and after
        /// the swap panelFrom is inflated back to 2, which adds one column.
        /// </summary>
        public void exchangePanelPosition(DragPanel panelFrom, DragPanel panelTo)
        {
            int colSpanFrom = panelFrom.ColumnSpan;
            int rowSpanFrom = panelFrom.RowSpan;


            int colSpanTo = panelTo.ColumnSpan;
            int rowSpanTo = panelTo.RowSpan;
            bool isTargetEmpty = false;

            // Must be checked before the spans are shrunk, because it measures the area using
            // panelFrom's original spans.
            if (isTargetAreaAllEmpty(panelFrom,panelTo))
            {
                isTargetEmpty = true;
            }


            adjustSwitchPannelSpan(panelFrom, panelTo);
            PannelManager.exchangePanelPosition(panelFrom, panelTo);

            // Rebuild here so that the inflate calls below find following panels in a matrix that
            // shows the swapped positions.
            buildGrid();

            // If the target area was all Dummy cells, the source gets its full spans back
            // directly, with no columns or rows added and nothing shifted.
            if(isTargetEmpty)
            {
                panelFrom.ColumnSpan = colSpanFrom;
                panelFrom.RowSpan = rowSpanFrom;
                return;
            }

            if (colSpanFrom > panelFrom.ColumnSpan)
            {
                inflatePanelInColumns(panelFrom, colSpanFrom);
            }
            if (rowSpanFrom > panelFrom.RowSpan)
            {
                inflatePannelInRows(panelFrom, rowSpanFrom);
            }

            if (colSpanTo > panelTo.ColumnSpan)
            {
                inflatePanelInColumns(panelTo, colSpanTo);
            }
            if (rowSpanTo > panelTo.RowSpan)
            {
                inflatePannelInRows(panelTo, rowSpanTo);
            }

            buildGrid();
        }

        /// <summary>
        /// Checks a rectangle that starts at panelTo's cell and has panelFrom's row and column
        /// spans. It is false if the rectangle runs past the grid or holds any cell that is not
        /// Dummy. For example, with panelTo at row 1 and column 2, panelFrom spanning 2 rows, and
        /// RowCount 2, row 2 is out of range, so the result is false.
        /// </summary>
        internal bool isTargetAreaAllEmpty(DragPanel panelFrom, DragPanel panelTo)
        {
            for (int i = panelTo.RowIndex; i <= panelTo.RowIndex + panelFrom.RowSpan-1; i++)
            {
                if (i >= Grid.RowCount)
                {
                    return false;
                }

                for (int j = panelTo.ColumnIndex; j <= panelTo.ColumnIndex+panelFrom.ColumnSpan-1; j++)
                {
                    if (j >= Grid.ColumnCount)
                    {
                        return false;
                    }

                    if (Grid.MatrixPanel[i][j].Type != panelType.Dummy)
                    {
                        return false;
                    }
                    
                }
            }

            return true;
        }

        /// <summary>
        /// Replaces _grid with a new instance, so a grid reference obtained earlier from Grid does
        /// not show later changes.
        /// </summary>
        public void buildGrid()
        {
            _grid = new PanelGrid(_panels, _rowsHeight, _columnsWidth);
        }


        /// <summary>
        /// Both panels end up with identical spans, the minimum of each dimension, so either panel
        /// fits in the other's old position.
        /// </summary>
        private void adjustSwitchPannelSpan(DragPanel original, DragPanel target)
        {
            int rowSpan = Math.Min(original.RowSpan, target.RowSpan);
            int colSpan = Math.Min(original.ColumnSpan, target.ColumnSpan);
            original.RowSpan = rowSpan;
            original.ColumnSpan = colSpan;
            target.RowSpan = rowSpan;
            target.ColumnSpan = colSpan;
        }

        /// <summary>
        /// Panels already shifted during the current column operation. A span source reached
        /// through several of its Expand cells is then moved only once. The list is reset when each
        /// operation starts.
        /// </summary>
        private List<DragPanel> columnIndexAdded = new List<DragPanel>();
        private List<DragPanel> rowIndexAdded = new List<DragPanel>();


        /// <summary>
        /// addCol is the number of extra columns; raising a span from 1 to 3 appends 2. The method
        /// expects a columnSpan larger than the current one. The grid is rebuilt after the span is
        /// set, so the panel's new Expand cells are excluded as followers. Later panels are then
        /// shifted in the panel's own row and in each row below that its row span covers.
        /// </summary>
        public void inflatePanelInColumns(DragPanel panel, int columnSpan)
        {
            int addCol = columnSpan - panel.ColumnSpan;

            for (int i = 0; i < addCol; i++)
            {
                addOneColumn();// add empty pannel in each row
            }

            PannelManager.setPannelColumnSpan(panel, columnSpan);
            buildGrid();

            columnIndexAdded = new List<DragPanel>();
            columnIndexAdded.Add(panel);
            addFollowPanelColIndex(panel, addCol);

            List<DragPanel> spanSrc = getRowSpanPanels(panel);
            foreach (var p in spanSrc)
            {
                addFollowPanelColIndex(p, addCol);
            }

        }


        /// <summary>
        /// Shifts the following panels left before the span is changed, because the lookup reads
        /// the current _grid, where the panel still has its old span. Only after that are the span
        /// set, the grid rebuilt and trailing blank columns trimmed. For example, span 3 to 1 gives
        /// desCol 2. A columnSpan below 1 is ignored.
        /// </summary>
        public void deflatePanelInColumns(DragPanel panel, int columnSpan)
        {
            if (columnSpan < 1)
            {
                return;
            }

            int desCol = panel.ColumnSpan - columnSpan;

            columnIndexAdded = new List<DragPanel>();
            columnIndexAdded.Add(panel);
            delFollowPanelColumnIndex(panel, desCol);
            List<DragPanel> spanSrc = getRowSpanPanels(panel);
            foreach (var p in spanSrc)
            {
                delFollowPanelColumnIndex(p, desCol);
            }
            PannelManager.setPannelColumnSpan(panel, columnSpan);
            buildGrid();
            delBlankColumn();
        }

        /// <summary>
        /// Active panels are moved directly. An Expand cell instead moves its SpanSource, unless
        /// that source was already moved, so a panel spanning several rows is shifted once.
        /// </summary>
        private void addFollowPanelColIndex(DragPanel panelStart, int stepping)
        {
            var followPanels = getFollowingColumnPanels(panelStart);

            foreach (var p in followPanels)
            {
                if (p.Type == panelType.Active)
                {
                    p.ColumnIndex += stepping;
                    columnIndexAdded.Add(p);
                }

                if (p.Type == panelType.Expand && p.SpanSource != null)
                {
                    DragPanel source = p.SpanSource;
                    if (!columnIndexAdded.Contains(source))
                    {
                        source.ColumnIndex += stepping;
                        columnIndexAdded.Add(source);
                    }
                   
                }                
            }
        }

        /// <summary>
        /// Mirror of addFollowPanelColIndex that moves panels left. It uses the same
        /// columnIndexAdded list, so each span source is moved only once.
        /// </summary>
        private void delFollowPanelColumnIndex(DragPanel panel, int stepping)
        {
            var followPanels = getFollowingColumnPanels(panel);

            foreach (var p in followPanels)
            {
                if (p.Type == panelType.Active)
                {
                    p.ColumnIndex -= stepping;
                    columnIndexAdded.Add(p);
                }

                if (p.Type == panelType.Expand && p.SpanSource != null && !columnIndexAdded.Contains(p.SpanSource))
                {
                    p.SpanSource.ColumnIndex -= stepping;
                    columnIndexAdded.Add(p.SpanSource);
                }
            }
        }
        /// <summary>
        /// Row version of inflatePanelInColumns. It appends rowSpan minus the current span rows,
        /// sets the span, and rebuilds. It then pushes down the panels below the panel in its own
        /// column and in each column to the right that its column span covers.
        /// </summary>
        public void inflatePannelInRows(DragPanel panel, int rowSpan)
        {
            int addRow = rowSpan - panel.RowSpan;
            for (int i = 0; i < addRow; i++)
            {
                addOneRow();// add empty pannel in each column
            }

            PannelManager.setPanelRowSpan(panel, rowSpan);
            buildGrid();

            rowIndexAdded = new List<DragPanel>();
            rowIndexAdded.Add(panel);
            addFollowPanelRowIndex(panel, addRow);

            List<DragPanel> spanSrc = getColSpanPanels(panel);
            foreach (var p in spanSrc)
            {
                addFollowPanelRowIndex(p, addRow);
            }
        }
        /// <summary>
        /// Shifts the panels below up by desRow while the old span is still in the grid, then sets
        /// the span, rebuilds and trims trailing blank rows. A rowSpan below 1 is ignored.
        /// </summary>
        public void deflatePannelInRows(DragPanel panel, int rowSpan)
        {
            if (rowSpan < 1)
            {
                return;
            }

            int desRow = panel.RowSpan - rowSpan;
            rowIndexAdded = new List<DragPanel>();
            rowIndexAdded.Add(panel);
            delFollowPanelRowIndex(panel, desRow);
            List<DragPanel> spanSrc = getColSpanPanels(panel);
            foreach (var p in spanSrc)
            {
                delFollowPanelRowIndex(p, desRow);
            }

            PannelManager.setPanelRowSpan(panel, rowSpan);
            buildGrid();
            delBlankRow();
        }

        /// <summary>
        /// Active panels move down by the given step. An Expand cell moves its SpanSource once,
        /// tracked in rowIndexAdded.
        /// </summary>
        private void addFollowPanelRowIndex(DragPanel panelStart, int stepping)
        {
            var followingRowPanels = getFollowingRowPanels(panelStart);

            foreach (var p in followingRowPanels)
            {
                if (p.Type == panelType.Active)
                {
                    p.RowIndex += stepping;
                    rowIndexAdded.Add(p);
                }

                if (p.Type == panelType.Expand && p.SpanSource != null)
                {
                    DragPanel source = p.SpanSource;
                    if (!rowIndexAdded.Contains(source))
                    {
                        source.RowIndex += stepping;
                        rowIndexAdded.Add(source);
                    }  
                }                
            }
        }

        /// <summary>
        /// Mirror of addFollowPanelRowIndex that moves panels up. It shares the duplicate guard in
        /// rowIndexAdded.
        /// </summary>
        private void delFollowPanelRowIndex(DragPanel panel, int stepping)
        {
            var followingRowPanels = getFollowingRowPanels(panel);

            foreach (var p in followingRowPanels)
            {
                if (p.Type == panelType.Active)
                {
                    p.RowIndex -= stepping;
                    rowIndexAdded.Add(p);
                }

                if (p.Type == panelType.Expand && p.SpanSource != null && !rowIndexAdded.Contains(p.SpanSource))
                {
                    p.SpanSource.RowIndex -= stepping;
                    rowIndexAdded.Add(p.SpanSource);
                }
            }
        }


        /// <summary>
        /// Any non-Dummy cell makes the result false. An empty sequence counts as blank.
        /// </summary>
        private bool isBlankPannels(IEnumerable<DragPanel> panels)
        {
            bool ret = true;
            foreach (DragPanel p in panels)
            {
                if (p.Type != panelType.Dummy)
                {
                    ret = false;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns the cells in the panel's column that lie below it, leaving out the panel's own
        /// Expand cells. The LINQ query is deferred, so the filters run while the caller enumerates
        /// it.
        /// </summary>
        private IEnumerable<DragPanel> getFollowingRowPanels(DragPanel panel)
        {
            IEnumerable<DragPanel> columnPanelPositionHigher = _grid.getSpecifyColumnPanels(panel.ColumnIndex);
            var r = from p in columnPanelPositionHigher
                    where p.RowIndex > panel.RowIndex
                    select p;

            var follows = from p in r where p.Type == panelType.Expand && p.SpanSource == panel select p;

            var e = r.Except(follows);

            return e;
        }

        /// <summary>
        /// Returns the cells in the panel's row that lie to its right, leaving out the panel's own
        /// Expand cells. It is evaluated lazily, like getFollowingRowPanels.
        /// </summary>
        private IEnumerable<DragPanel> getFollowingColumnPanels(DragPanel panel)
        {
            IEnumerable<DragPanel> rowPanelPositionFollowing = _grid.getSpecifyRowPanels(panel.RowIndex);
            var r = from p in rowPanelPositionFollowing
                    where p.ColumnIndex > panel.ColumnIndex
                    select p;

            var follows = from p in r where p.Type == panelType.Expand && p.SpanSource == panel select p;

            var e = r.Except(follows);

            return e;
        }

        /// <summary>
        /// Removes the height entry of the bottom row only if every cell in that row is Dummy.
        /// </summary>
        private void delLastBlankRow()
        {
            int rowIndex = _grid.RowCount - 1;
            IEnumerable<DragPanel> panelsOfBottomRow = _grid.getSpecifyRowPanels(rowIndex);

            if (isBlankPannels(panelsOfBottomRow))
            {
                _grid.RowsHeight.RemoveAt(rowIndex);
            }

        }

        /// <summary>
        /// Removes the width entry of the last column only if every cell in that column is Dummy.
        /// </summary>
        private void delLastBlankColumn()
        {
            int colIndex = _grid.ColumnCount - 1;
            IEnumerable<DragPanel> panelsOfLastColumn = _grid.getSpecifyColumnPanels(colIndex);
            if (isBlankPannels(panelsOfLastColumn))
            {
                _grid.ColumnsWidth.RemoveAt(colIndex);
            }
        }

        /// <summary>
        /// Walks from the last column toward the first and removes widths while the column is
        /// blank, stopping at the first column that is not. With 5 columns where columns 3 and 4
        /// are blank, it removes 4 and then 3. The grid is not rebuilt between steps, so each check
        /// reads the same matrix.
        /// </summary>
        public void delBlankColumn()
        {
            for (int i = _grid.ColumnCount - 1; i >= 0; i--)
            {
                IEnumerable<DragPanel> panelsOfBottomRow = _grid.getSpecifyColumnPanels(i);

                if (!isBlankPannels(panelsOfBottomRow))
                {
                    break;
                }

                _grid.ColumnsWidth.RemoveAt(i);

            }
        }
        /// <summary>
        /// Same trimming as delBlankColumn, applied to trailing blank rows from the bottom up.
        /// </summary>
        public void delBlankRow()
        {
            for (int i = _grid.RowCount - 1; i >= 0; i--)
            {
                IEnumerable<DragPanel> p = _grid.getSpecifyRowPanels(i);

                if (!isBlankPannels(p))
                {
                    break;
                }

                _grid.RowsHeight.RemoveAt(i);
            }
        }

        /// <summary>
        /// Collects the consecutive Expand cells to the right of the panel in its row whose source
        /// is the panel, which are the extra columns of its span. It stops at the first cell that
        /// breaks the run.
        /// </summary>
        private List<DragPanel> getColSpanPanels(DragPanel panel)
        {
            int rowIndex = panel.RowIndex;
            List<DragPanel> spanPanels = new List<DragPanel>();
            for (int j = panel.ColumnIndex+1; j < _grid.ColumnCount; j++)
            {
                DragPanel p = _grid.MatrixPanel[rowIndex][j];
                if (p.Type != panelType.Expand || p.SpanSource != panel)
                {
                    break;
                }
                spanPanels.Add(p);
            }
            return spanPanels;
        }

        /// <summary>
        /// Collects the consecutive Expand cells below the panel in its column whose source is the
        /// panel, which are the extra rows of its span.
        /// </summary>
        private List<DragPanel> getRowSpanPanels(DragPanel panel)
        {
            int colIndex = panel.ColumnIndex;
            List<DragPanel> spanPanels = new List<DragPanel>();
            for (int i = panel.RowIndex+1; i < _grid.RowCount; i++)
            {
                DragPanel p = _grid.MatrixPanel[i][colIndex];
                if (p.Type != panelType.Expand || p.SpanSource != panel)
                {
                    break;
                }
                spanPanels.Add(p);
            }
            return spanPanels;
        }

        /// <summary>
        /// Makes room for source next to target by appending source.ColumnSpan columns and shifting
        /// the panels right of target by that amount. If source spans more than one row, the shift
        /// also covers the rows of target's row span. When direction is true, source takes target's
        /// old column and target moves right; when false, source goes just after target. For
        /// example, with target at column 2 and span 1 and source span 2, true puts source at 2 and
        /// target at 4, and false puts source at 3. The grid is not rebuilt here.
        /// </summary>
        public void insertPanelInCol(DragPanel source, DragPanel target, bool direction)
        {
            if (source == target)
            {
                return;
            }
            int colspanAdd = source.ColumnSpan;
            for (int i = 0; i < colspanAdd; i++)
            {
                addOneColumn();
            }

            // Source is clipped to target's row span so that it fits within target's rows.
            int rowSpan = Math.Min(source.RowSpan, target.RowSpan);

            source.RowSpan = rowSpan;

            int oldTargetColIndex = target.ColumnIndex;
            int oldTargetRowIndex = target.RowIndex;

            columnIndexAdded = new List<DragPanel>();
            columnIndexAdded.Add(target);
            // Target is already in columnIndexAdded, so only the panels after it are shifted here;
            // target itself moves only in the direction-true branch below.
            addFollowPanelColIndex(target, colspanAdd);

            if (source.RowSpan > 1)
            {
                var spanSrc = getRowSpanPanels(target);
                foreach (var p in spanSrc)
                {
                    addFollowPanelColIndex(p, colspanAdd);
                }
            }

            if (direction)
            {
                target.ColumnIndex += colspanAdd;
                source.ColumnIndex = oldTargetColIndex;
            }
            else
            {
                source.ColumnIndex = oldTargetColIndex + target.ColumnSpan;
            }
            source.RowIndex = oldTargetRowIndex;
                      
        }
        
        /// <summary>
        /// Row version of insertPanelInCol. It appends source.RowSpan rows, clips source's column
        /// span to target's, and pushes down the panels below target. It then puts source either at
        /// target's old row (direction true) or just below target (direction false), in target's
        /// column. The grid is not rebuilt here.
        /// </summary>
        public void insertPanelInRow(DragPanel source, DragPanel target, bool direction)
        {
            if (source == target)
            {
                return;
            }
            int rowSpanAdd = source.RowSpan;
            for (int i = 0; i < rowSpanAdd; i++)
            {
                addOneRow();
            }

            int colSpan = Math.Min(source.ColumnSpan, target.ColumnSpan);
            source.ColumnSpan = colSpan;

            int oldTargetColIndex = target.ColumnIndex;
            int oldTargetRowIndex = target.RowIndex;

            rowIndexAdded = new List<DragPanel>();
            rowIndexAdded.Add(target);
            addFollowPanelRowIndex(target, rowSpanAdd);

            if (source.ColumnSpan > 1)
            {
                var spanSrc = getColSpanPanels(target);
                foreach (var p in spanSrc)
                {
                    addFollowPanelRowIndex(p, rowSpanAdd);
                }
            }



            if (direction)
            {
                target.RowIndex += rowSpanAdd;
                source.RowIndex = oldTargetRowIndex;
            }
            else
            {
                source.RowIndex = oldTargetRowIndex + target.RowSpan;
            }

            source.ColumnIndex = oldTargetColIndex;
                      
        }

        /// <summary>
        /// Appends copies of the widths of the columns the panel covers now, then moves it to row 0
        /// of the first new column. For example, with 4 columns and a panel at column 1 with span
        /// 2, widths[1] and widths[2] are appended and the panel moves to column 4. The panel's
        /// column range must lie within _columnsWidth.
        /// </summary>
        public void placePanelInNewColumn(DragPanel panel)
        {
            if (panel == null)
            {
                return;
            }

            // The count is read before columns are added, so it is the index of the first appended
            // column.
            int newColIndex = _grid.ColumnCount;
            for (int i = 0; i < panel.ColumnSpan; i++)
            {
                double w = _columnsWidth[panel.ColumnIndex + i];
                addOneColumn(w);
            }

            panel.RowIndex = 0;
            panel.ColumnIndex = newColIndex;
        }

        /// <summary>
        /// Row version of placePanelInNewColumn. It copies the heights of the rows the panel covers
        /// and moves it to column 0 of the first new row.
        /// </summary>
        public void placePanelInNewRow(DragPanel panel)
        {
            if (panel == null)
            {
                return;
            }

            int newRowIndex = _grid.RowCount;
            for (int i = 0; i < panel.RowSpan; i++)
            {
                double h = _rowsHeight[panel.RowIndex + i];
                addOneRow(h);
            }

            panel.ColumnIndex = 0;
            panel.RowIndex = newRowIndex;
        }

        private DragPanel getLastDummyPanel()
        {
            return null;
        }

        /// <summary>
        /// If the grid reports no Dummy cell in its last row, a row is appended and, when
        /// resetColumnPosition is true, the panel goes to column 0 of that row. Otherwise the panel
        /// takes the Dummy cell's position. The panel is added to the list in both cases, but the
        /// grid is not rebuilt.
        /// </summary>
        public void addPanel(DragPanel panel, bool resetColumnPosition)
        {
            DragPanel lastBlankPanel = _grid.getLastRowDummyPanel();

            if (lastBlankPanel == null)
            {
                addOneRow();
                int newRowIndex = _rowsHeight.Count - 1;
                if (newRowIndex < 0)
                {
                    newRowIndex = 0;
                }

                if (resetColumnPosition)
                {
                    panel.RowIndex = newRowIndex;
                    panel.ColumnIndex = 0;
                }

            }
            else 
            {
                if (resetColumnPosition)
                {
                    panel.RowIndex = lastBlankPanel.RowIndex;
                    panel.ColumnIndex = lastBlankPanel.ColumnIndex;
                }
            }
            
            _panels.Add(panel);
        }

        /// <summary>
        /// Removes the panel from the list only, leaving the size lists and _grid as they are. It
        /// returns false if the panel was not in the list.
        /// </summary>
        public bool delPanel(DragPanel panel)
        {
            if (_panels.Contains(panel))
            {
                _panels.Remove(panel);
                return true;
            }

            return false;

        }

        /// <summary>
        /// Panel data comes from the current _grid snapshot, while the sizes come from this
        /// object's lists. GridLayoutInfo.DoExport then turns them into a string.
        /// </summary>
        public string saveInfo()
        {
            GridLayoutInfo gridInfo = new GridLayoutInfo();
            List<DragPanelInfo> pInfos = new List<DragPanelInfo>();

            foreach (DragPanel p in _grid.ExplictPanels)
            {
                pInfos.Add(p.prpareSaveInfo());
            }
            gridInfo.panelInfos = pInfos;
            gridInfo.RowsHeight = _rowsHeight;
            gridInfo.ColumnsWidth = _columnsWidth;

            return gridInfo.DoExport();
        }

        /// <summary>
        /// Does nothing on a null or empty string, or if GridLayoutInfo cannot parse it. Otherwise
        /// it takes the saved size lists. It keeps only the saved panels whose UID matches an
        /// existing panel, each restored from its saved data. Current panels with no saved entry
        /// are left out of the new list. _grid is not rebuilt.
        /// </summary>
        public void loadInfo(string infoString)
        {
            if (string.IsNullOrEmpty(infoString))
            {
                return;
            }

            GridLayoutInfo gridInfo = GridLayoutInfo.LoadInfo(infoString);
            if (gridInfo == null)
            {
                return;
            }

            _columnsWidth = gridInfo.ColumnsWidth;
            _rowsHeight = gridInfo.RowsHeight;

            //create a list, don't modify head node for that reference life cycle.
            List<DragPanel> panels = new List<DragPanel>();

            foreach (DragPanelInfo pInfo in gridInfo.panelInfos)
            {
                DragPanel p = matchUIDPanel(pInfo.UID);
                if (p != null)
                {
                    p.LoadInfo(pInfo);
                    panels.Add(p);
                }
            }

            _panels = panels;
            

        }

        /// <summary>
        /// Returns the first panel whose UID matches under an ordinal case-insensitive comparison,
        /// so "Panel1" matches "PANEL1". It returns null if none match.
        /// </summary>
        public DragPanel matchUIDPanel(string UID)
        {
            foreach (var p in _panels)
            {
                if(string.Compare(p.UID,UID,StringComparison.OrdinalIgnoreCase)==0)
                {
                    return p;
                }
            }
            return null;
        }
    }

}
