/*
 * Lays out an ordinary grid row as a horizontal sequence of cells, one per visible column. Frozen
 * columns stay pinned from the left edge while the others move with the horizontal offset. Measure
 * first applies each cell's style and selection color, then decides which cells are in view,
 * measures them, and may grow row height and column desired width. Arrange places the cells with
 * the same running edges, clips scrolling cells that slide under the frozen area, and puts the
 * filler cell after the last column.
 */
using System;
using System.Windows; 
using System.Windows.Media;
using ELRIVEL.Controls.Primitives;

namespace ELRIVEL.Controls
{
    /// <summary>
    /// Cells layout for ordinary rows: cells sit side by side in column order.
    /// </summary>
    internal class TendGridCellsSequenceLayout : ICellsLayout
    {
        public TendGridRow OwningRow { get; set; }
        public TendGridCellsPresenter OwningCellsPresenter { get; set; }

        /// <summary>
        /// Null while the layout has no owning row.
        /// </summary>
        private TendGrid OwningGrid{
            get{
                if (OwningRow != null){
                    return OwningRow.OwningGrid;
                }

                return null;
            }
        }
        /// <summary>
        /// Picks one style per cell by the priority listed below; found data source styles are
        /// stored back so later lookups stop at an earlier step. Total summary rows are never
        /// restyled.
        /// </summary>
        private static void EnsureCellStyle(TendGridCell cell, TendGridColumn column)
        {
            if (cell.OwningRow.IsTotalSummaryRow)
            {
                return;
            }

            // Apply the style for that row item.
            // This will overwrite the general settings of the column
            #region Style definition. priority is:
            // 1. Cell-style defined for specific row & column.
            // 2. Cell-style DataSource defined for specific row & column.
            // 3. Cell-style defined for specific column.
            // 4. Cell-style defined at common grid level.
            // 5. Cell-style DataSource defined for the column.
            
            var rowIndex = cell.OwningGrid.RowIndexFromSlot(cell.OwningRow.Slot);

            // dataRow can be null, and then the per-cell step is skipped.
            TendGridRowItem dataRow = cell.OwningGrid.Rows.GetRowItem(rowIndex);

            // 1. there is user specific defined style( style for specific cell)
            if (dataRow != null)
            {
                Cell specificCell = dataRow.GetCell(column.key);
                if (specificCell != null && specificCell.CellStyle != null)
                {
                    cell.SetStyle(specificCell.CellStyle);
                    return;
                }
            }

            // 2. 
            Style cellStyle = null;
            // try to receive a re-usable style from the DataSource so that we aren't creating a new style for every cell.
            if (cell.OwningGrid.DataConnection.DataSourceProvide != null)
            {
                // The row index is clamped to the last data source row: with 5 rows, rowIndex 7
                // asks for row 4. An empty source gives 0.
                int rowCount = Math.Max(0, cell.OwningGrid.DataConnection.DataSourceProvide.GetCount() - 1);
                cellStyle = cell.OwningGrid.DataConnection.DataSourceProvide.GetCellStyle(
                    Math.Min(rowIndex, rowCount), column.BindingPath, cell.OwningGrid.BandLevel);
            }

            if (cellStyle != null)
            {
                cell.SetStyle(cellStyle);
                // The style is stored on the row's cell entry, so the next call returns at step 1
                // without asking the data source.
                cell.OwningGrid.Rows[rowIndex][column.key].CellStyle = cellStyle;
                return;
            }

            Style style = null;
            if (cell.OwningColumn != null)
            {
                style = cell.OwningColumn.CellStyle;
            }

            // Grid style is used only when the column has none; the data source's column style is
            // asked for only when both are null.
            if (style == null && cell.OwningGrid != null)
            {
                style = cell.OwningGrid.CellStyle;

                if (style == null && cell.OwningGrid.DataConnection.DataSourceProvide != null)
                {
                    cellStyle = cell.OwningGrid.DataConnection.DataSourceProvide
                    .GetColumnStyle(column.BindingPath, cell.OwningGrid.BandLevel);

                    if (cellStyle != null)
                    {
                        cell.SetStyle(cellStyle);
                        style = cellStyle;
                        // Stored on the column so later cells take it at step 3.
                        column.CellStyle = cellStyle;
                    }
                }
            }

            // Avoids reassigning an unchanged style; a null result clears the cell's style.
            if (cell.Style != style)
            {
                cell.SetStyle(style);
            }

            #endregion
        }

        /// <summary>
        /// Merged cells get the grid's merge background and skip column selection highlighting;
        /// total summary rows are left alone.
        /// </summary>
        private static void EnsureCellBackColor(TendGridCell cell, TendGridColumn column)
        {
            if (!cell.OwningRow.IsTotalSummaryRow)
            {
                if (cell.isMerged == true)
                {
                    cell.Background = cell.OwningGrid.MergeCellBackground;
                    return;
                }
                // Only cells of the grid's current column are shown as column-selected.
                if (column == cell.OwningGrid.CurrentColumn)
                {
                    cell.EnsureColumnSelected(true);
                }
                else
                {
                    cell.EnsureColumnSelected(false);
                }
            }
        }

        /// <summary>
        /// Cuts off the left part of a scrolling cell that has slid under the frozen columns. Width
        /// 100, frozen edge 150 and cell edge 90 give offset 60, so only the right 40 stays
        /// visible.
        /// </summary>
        private static void EnsureCellClip(TendGridCell cell, double width, double height, double frozenLeftEdge, double cellLeftEdge)
        {

            // Frozen cells and cells right of the frozen edge are shown whole.
            if (!cell.OwningColumn.IsFrozen && frozenLeftEdge > cellLeftEdge)
            {
                RectangleGeometry clip = new RectangleGeometry();
                // The offset is capped at the cell width, so a fully covered cell gets a
                // zero-width clip.
                double offset = Math.Round(Math.Min(width, frozenLeftEdge - cellLeftEdge));
                clip.Rect = new Rect(offset, 0d, Math.Max(0d, width - offset), Math.Max(0d, height));
                cell.Clip = clip;
            }
            else
            {
                cell.Clip = null;
            }
        }

        // Sets the cell visibility to Visible or Collapsed. The current cell is never collapsed;
        // when its column is not displayed it is clipped out completely instead.
        internal static void EnsureCellDisplay(TendGridCell cell, bool displayColumn)
        {
            if (cell.IsCurrent)
            {
                if (displayColumn)
                {
                    cell.Visibility = Visibility.Visible;
                    cell.Clip = null;
                }
                else
                {
                    // Ensure the current cell is REALLY hidden.
                    RectangleGeometry clip = new RectangleGeometry();
                    // An empty clip draws nothing while Visibility is left unchanged.
                    clip.Rect = Rect.Empty;
                    cell.Clip = clip;
                }
            }
            else
            {
                cell.Visibility = displayColumn ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// A cell is shown only if its column is visible, its right edge is past 0 and past the
        /// frozen edge, and its left edge is not beyond CellsWidth. Frozen columns use the frozen
        /// edge, others the scrolled edge.
        /// </summary>
        private bool ShouldDisplayCell(TendGridColumn column, double frozenLeftEdge, double scrollingLeftEdge)
        {
            if (column.Visibility != Visibility.Visible)
            {
                return false;
            }

            double cellLeftEdge = column.IsFrozen ? frozenLeftEdge : scrollingLeftEdge;
            double cellRightEdge = cellLeftEdge + column.ActualWidth;

            return DoubleUtil.GreaterThan(cellRightEdge, 0d) &&
                   DoubleUtil.LessThanOrClose(cellLeftEdge, OwningGrid.CellsWidth) &&
                   DoubleUtil.GreaterThan(cellRightEdge, frozenLeftEdge);
        }

        /// <summary>
        /// No per-row state is kept, so there is nothing to clear.
        /// </summary>
        public void Clear()
        {
        }

        /// <summary>
        /// Same style and back color pass that starts Measure, for callers that need styling
        /// without measuring.
        /// </summary>
        public void ApplyStyle()
        {
            foreach (var visibleColumn in OwningGrid.ColumnsInternal.GetVisibleColumns())
            {
                TendGridCell cell = OwningRow.Cells[visibleColumn.Index];
                TendGridCellsSequenceLayout.EnsureCellStyle(cell, visibleColumn);
                TendGridCellsSequenceLayout.EnsureCellBackColor(cell, visibleColumn);
            }
        }

        /// <summary>
        /// Measures in two passes over the visible columns: first styling, then visibility and
        /// size. Returns the visible columns' total width and the presenter's DesiredHeight.
        /// </summary>
        public Size Measure(Size availableSize)
        {
            if (OwningGrid != null && OwningRow != null)
                DBG.DbgTrace("【" + OwningGrid.GetHashCode() +"】" + "TendGridCellsPresenter.MeasureOverride Begin! " + OwningRow.Slot);

            // 1. Apply style for every cell in cache from the datasource (based on data template of the grid)
            // 2. Adjust column color if it is Selected, Current, or Highlighted
           
            foreach (var visibleColumn in OwningGrid.ColumnsInternal.GetVisibleColumns())
            {
                TendGridCell styledCell = OwningRow.Cells[visibleColumn.Index];
                TendGridCellsSequenceLayout.EnsureCellStyle(styledCell, visibleColumn);
                TendGridCellsSequenceLayout.EnsureCellBackColor(styledCell, visibleColumn);
            }

            double desiredHeight = 0;
            Boolean growToContent;

            // With AutoRowHeight, cells get unlimited height and the row grows to its tallest
            // cell; otherwise the presenter's current height bounds every cell.
            if (OwningGrid.AutoRowHeight)
            {
                growToContent = true;
                desiredHeight = double.PositiveInfinity;
            }
            else
            {
                desiredHeight = OwningCellsPresenter.DesiredHeight;
                growToContent = false;
            }

            TendGridColumn lastVisibleColumn = OwningGrid.ColumnsInternal.LastVisibleColumn;
            // Returned width covers all visible columns, whatever is scrolled into view.
            double maxWidth = OwningGrid.ColumnsInternal.VisibleEdgedColumnsWidth;

            // Used for frozen cells when scrolling.
            double frozenLeftEdge = 0;

            // Used determing whether or not we'll measure the non-frozen columns. We need to know this, because if
            // every column is frozen and visible, then we'll measure beyond the end of our width.
            double scrollingLeftEdge = -OwningGrid.HorizontalOffset;
            TendGridCell cell;
            bool shouldDisplayCell;
            TendGridLength width;
            double cellAvailWidth;
            bool ShouldMeasureWidth;

            foreach (var visibleColumn in OwningGrid.ColumnsInternal.GetVisibleColumns())
            {
                cell = OwningRow.Cells[visibleColumn.Index];
                // Row index 0 shows every cell, even ones scrolled out of view.
                shouldDisplayCell = ShouldDisplayCell(visibleColumn, frozenLeftEdge, scrollingLeftEdge) || OwningRow.Index == 0;
                TendGridCellsSequenceLayout.EnsureCellDisplay(cell, shouldDisplayCell);

                if (shouldDisplayCell)
                {
                    width = visibleColumn.EffectiveWidth;
                    // Fixed-width columns measure at their actual width; other widths may use up
                    // to the column's maximum.
                    cellAvailWidth = width.IsAbsolute ? visibleColumn.ActualWidth : visibleColumn.ActualMaxWidth;
                    ShouldMeasureWidth = width.IsSizeToCells || width.IsAuto;
                    cell.Measure(new Size(cellAvailWidth, desiredHeight));

                    if (visibleColumn != lastVisibleColumn)
                    {
                        // The last visible column is passed to EnsureVerticalGridLine; the last
                        // column itself is skipped here.
                        cell.EnsureVerticalGridLine(lastVisibleColumn);
                    }

                    if (growToContent)
                    {
                        OwningCellsPresenter.DesiredHeight = Math.Max(OwningCellsPresenter.DesiredHeight, cell.DesiredSize.Height);
                    }

                    // For Auto and SizeToCells columns, DesiredWidth only ever grows to the widest
                    // cell measured.
                    if (ShouldMeasureWidth)
                    {
                        Size cellSize = cell.DesiredSize;
                        if (cellSize.Width > visibleColumn.DesiredWidth)
                        {
                            visibleColumn.DesiredWidth = cell.DesiredSize.Width;    
                        }
                    }
                }

                // Only frozen columns push the frozen edge, but every column advances the
                // scrolling edge, including the frozen ones.
                if (visibleColumn.IsFrozen)
                {
                    frozenLeftEdge += visibleColumn.ActualWidth;
                }

                scrollingLeftEdge += visibleColumn.ActualWidth;
            }

            // The filler takes any width and the final row height.
            OwningRow.FillerCell.Measure(new Size(double.PositiveInfinity, OwningCellsPresenter.DesiredHeight));

            if (OwningGrid != null && OwningRow != null)
                DBG.DbgTrace("【" + OwningGrid.GetHashCode() + "】" + "TendGridCellsPresenter.MeasureOverride End " + OwningRow.Slot);

            // DesiredHeight holds the grown value when AutoRowHeight is on.
            return new Size(maxWidth, OwningCellsPresenter.DesiredHeight);
        }

        /// <summary>
        /// Places the cells with the same running edges as Measure. Only cells left Visible by
        /// Measure are arranged and clipped.
        /// </summary>
        public Size Arrange(Size finalSize)
        {
            double frozenLeftEdge = 0;

            // We can only determine how to clip cells by knowing how wide the frozen portion is before hand, in
            // addition to how far we've scrolled over horizontally.
            double scrollingLeftEdge = -OwningGrid.HorizontalOffset;

            double cellLeftEdge = 0;
            TendGridCell cell;
            
            foreach (var visibleColumn in OwningGrid.ColumnsInternal.GetVisibleColumns())
            {
                cell = OwningRow.Cells[visibleColumn.Index];
                if (visibleColumn.IsFrozen)
                {
                    // The frozen edge moves past this column before clipping, so clipping compares
                    // against the edge that includes every frozen column so far.
                    cellLeftEdge = frozenLeftEdge;
                    frozenLeftEdge += visibleColumn.ActualWidth;
                }
                else
                {
                    cellLeftEdge = scrollingLeftEdge;
                }

                if (cell.Visibility == Visibility.Visible)
                {
                    cell.Arrange(new Rect(cellLeftEdge,
                                          0,
                                          visibleColumn.ActualWidth,
                                          finalSize.Height));

                    // scrollingLeftEdge is passed as the cell edge; frozen cells ignore it because
                    // EnsureCellClip never clips them.
                    TendGridCellsSequenceLayout.EnsureCellClip(cell, visibleColumn.ActualWidth, finalSize.Height, frozenLeftEdge, scrollingLeftEdge);
                }

                scrollingLeftEdge += visibleColumn.ActualWidth;
            }

            // The filler starts right after the last column, or at 0 if the columns are scrolled
            // fully off to the left; the edge is stored on the presenter.
            OwningCellsPresenter._fillerLeftEdge = Math.Max(0d, scrollingLeftEdge);
            OwningRow.FillerCell.Arrange(new Rect(OwningCellsPresenter._fillerLeftEdge,
                                                      0,
                                                      OwningGrid.ColumnsInternal.FillerColumn.KeepScrollFillerWidth,
                                                      finalSize.Height));

            return finalSize;
        }
    }
}
