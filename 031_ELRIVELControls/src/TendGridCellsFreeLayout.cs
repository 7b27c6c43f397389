/*
 * Hosts the cells of row slot 0 inside a draggable grid of panels (GridLayout). Other rows measure
 * to zero and are left unarranged. Measure must run before Arrange: it records the grid's row
 * layout, moves each visible cell out of the cells presenter into its own DragPanel, and builds
 * the GridLayout with the grid's cell size. Panels are placed either in automatic rows of
 * ColumnsCount, or at the Row/Column/span values attached to each column. When the GridLayout
 * reports a new area, the row-0 height and the recorded layout width are written back to the grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ELRIVEL.Controls.Primitives;

namespace ELRIVEL.Controls
{
    /// <summary>
    /// Cells layout that places each cell of the first row in its own DragPanel within one
    /// GridLayout.
    /// </summary>
    public class TendGridCellsFreeLayout : ICellsLayout
    {
        /// <summary>
        /// Attached to each cell and pointing to the DragPanel that wraps it, so code holding only
        /// the cell can reach its panel.
        /// </summary>
        internal static readonly DependencyProperty OwnerDragPanelProperty = DependencyProperty.RegisterAttached(
          "OwnerDragPanel", 
          typeof(DragPanel),
          typeof(TendGridCellsFreeLayout),
          null);
        /// <summary>
        /// Built on the first measure and kept until Clear; null means panels must be rebuilt.
        /// </summary>
        private GridLayout _layout;
        /// <summary>
        /// Row layout settings of the grid, set in Measure before MeasureLayout runs, because
        /// CreateNewPanel reads its header and border defaults.
        /// </summary>
        private TendGridRowLayout _rowlayout;
        public TendGridCellsFreeLayout()
        {
            
        }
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
        /// Only slot 0 is laid out here; every other row reports a zero size and so takes no space.
        /// </summary>
        public Size Measure(Size availableSize)
        {
            if (OwningRow.Slot == 0)
            {
                // Must be set before MeasureLayout, which can create panels that read _rowlayout.
                _rowlayout = OwningGrid.RowLayout;
                this.MeasureLayout(OwningGrid.RowLayout.CellWidth, OwningGrid.RowLayout.CellHeight);
                _layout.Measure(availableSize);
                // Publishes the layout width on the row layout; _layout_GridAreaChangeEvent later
                // overwrites it when the user resizes areas.
                OwningGrid.RowLayout.layoutActualWidth = _layout.GetTotalSize().Width;
                // Free layout does not use frozen columns, so the frozen separator is hidden.
                OwningGrid.FrozenColumnsSeparator.Visibility = System.Windows.Visibility.Collapsed;

                var totalWidth = OwningGrid.RowLayout.layoutActualWidth;
                var maxHeight = _layout.GetTotalSize().Height;
                // Height never shrinks below what the presenter already wants; width is clamped to
                // at least 0.
                return new Size(Math.Max(totalWidth, 0), (Math.Max(OwningCellsPresenter.DesiredHeight, maxHeight)));
            }

            return new Size(0,0);
        }

        public void ApplyStyle()
        {

        }

        /// <summary>
        /// After this, the next MeasureLayout creates a fresh GridLayout and new panels for every
        /// cell.
        /// </summary>
        public void Clear()
        {
            if (_layout != null)
            {
                _layout.Clear();
                // Removes the GridLayout from the presenter along with any cells still in it.
                OwningCellsPresenter.Children.Clear();
                _layout = null;
            }
        }

        /// <summary>
        /// Moves cells from the presenter into panels and creates the GridLayout on first use,
        /// sizing its tracks and adding a panel for each visible column.
        /// </summary>
        private void MeasureLayout(double itemWidth, double itemHeight)
        {
            bool IsAddChildren = false;
            // Need to touch each cell incase they're not connected
            if (OwningGrid.RowLayout.Redrawing)
            {
               
                // A redraw request discards the existing GridLayout so every panel is rebuilt from
                // the current column settings; the flag is cleared so this runs once per request.
                this.Clear();
                OwningGrid.RowLayout.Redrawing = false;
            }
          
            foreach (var visibleColumn in OwningGrid.ColumnsInternal.GetVisibleColumns())
            {
                TendGridCell cell = OwningRow.Cells[visibleColumn.Index];

                // A cell still parented by the presenter has not yet been moved into a panel; it
                // is detached so it can be given a new parent.
                if (cell.Parent is TendGridCellsPresenter)
                {
                    this.OwningCellsPresenter.Children.Remove(cell);
                    
                    // With an existing layout, only the newly detached cell gets a panel here; on
                    // a fresh layout LayoutPanel creates panels for all columns below.
                    if (_layout != null)
                    {
                        var panel = CreateNewPanel(cell,visibleColumn);
                       
                        // In automatic mode the GridLayout chooses the spot itself, so no row or
                        // column is set.
                        if (!(OwningGrid.RowLayout.AutoLayout))
                        {
                            this.SetPanelLocation(panel, visibleColumn);
                        }
                        
                        bool auto = OwningGrid.RowLayout.AutoLayout;
                        _layout.AddPanel(panel, auto);
                    }
                }
                // Visibility still follows the column, and the current cell is clipped rather than
                // collapsed.
                TendGridCellsSequenceLayout.EnsureCellDisplay(cell, visibleColumn.Visibility == System.Windows.Visibility.Visible);
                cell.EnsureHorizontalGridLine(null);
                cell.EnsureVerticalGridLine(null);
            }

            // First measure, or first after Clear: the GridLayout is created, registered on the
            // row layout, and made editable unless the row layout is Locked.
            if (_layout == null)
            {
                _layout = new GridLayout();
                OwningGrid.RowLayout.layout = _layout;
                _layout.EditState = !OwningGrid.RowLayout.Locked;
                _layout.AutoChangeHeaderWidth = _rowlayout.AutoChangeHeaderWidth;
                _layout.GridAreaChangeEvent += new EventHandler<GridAreaChangeEventArgs>(_layout_GridAreaChangeEvent);
                OwningCellsPresenter.Children.Add(_layout);
                IsAddChildren = true;
            }

            // Track sizes and panels are set up only when the layout was just created, so later
            // measures keep user changes.
            if (IsAddChildren)
            {
                this.InitLayoutWidthAndHeight(itemWidth, itemHeight);
                LayoutPanel();
            }  
        } 
  
        /// <summary>
        /// Fills the column widths and row heights of the GridLayout. In automatic mode each panel
        /// spans two equal columns, ColumnsCount per row.
        /// </summary>
        private void InitLayoutWidthAndHeight(double itemWidth, double itemHeight){
            var lisitem=new List<double>();
            var list = new List<double>();
            int itemCount = 2;
            int rowCount = 1;
           
            if (OwningGrid.RowLayout.AutoLayout)
            {
               itemCount = OwningGrid.RowLayout.ColumnsCount * 2;

               // Rows are rounded up: with 7 visible columns and ColumnsCount 3, 7 / 3 + 1 = 3
               // rows and 3 * 2 = 6 width entries.
               if (OwningGrid.Columns.VisibleColumnCount % OwningGrid.RowLayout.ColumnsCount == 0)
               {
                   rowCount = OwningGrid.Columns.VisibleColumnCount / OwningGrid.RowLayout.ColumnsCount;
               }
               else
               {
                   rowCount = OwningGrid.Columns.VisibleColumnCount / OwningGrid.RowLayout.ColumnsCount + 1;
               }
              
               for (var i = 0; i < itemCount; i++)
               {
                   lisitem.Add(itemWidth);
               }

               
               for (var i = 0; i < rowCount; i++)
               {
                   list.Add(itemHeight);
               }
               
               _layout.InitGridWidthAndHeight(lisitem,list);
               return;
            }
            
            // With no visible columns the GridLayout keeps its default tracks.
            var visibleColumns = OwningGrid.ColumnsInternal.GetVisibleColumns();
            if (visibleColumns.Count() == 0)
            {
                return;
            }
            // Columns are grouped by their attached Row value, one group per layout row.
            var parentColumns = visibleColumns.GroupBy(o => o.GetValue(GridRowLayout.RowProperty));
            // Row count is the highest Row index plus one, so an unused row index still gets a
            // track.
            rowCount = visibleColumns.Max(column => Convert.ToInt32(column.GetValue(GridRowLayout.RowProperty))) + 1;
            // Widest row, measured by the sum of ColumnSpan values in it.
            var maxColumnCount = parentColumns.Max(columns => columns.Sum(column => Convert.ToDecimal(column.GetValue(GridRowLayout.ColumnSpanProperty))));
            // Among rows tied for widest, the one with the most columns sets the widths.
            var maxColumn = parentColumns.Where(columns => columns.Sum(column => Convert.ToDecimal(column.GetValue(GridRowLayout.ColumnSpanProperty))) == maxColumnCount).OrderByDescending(columns => columns.Count()).First();

            // Each column gives two tracks, a header track of itemWidth and a cell track. For
            // columns Auto and 80 the result is [w, w, w, 80], then two more w below.
            foreach (var column in maxColumn)
            {
                lisitem.Add(itemWidth);
                if (column.Width.IsAuto)
                {
                    lisitem.Add(itemWidth);
                }
                else
                {
                    lisitem.Add(column.Width.Value);
                }               
            }

            // Two extra tracks of itemWidth follow the widest row.
            lisitem.Add(itemWidth);
            lisitem.Add(itemWidth);

            // Every row gets the same height, itemHeight.
            for (var i = 0; i < rowCount; i++)
            {
                list.Add(itemHeight);
            }

            _layout.InitGridWidthAndHeight(lisitem, list);      
        }

        /// <summary>
        /// Builds the panel for one cell. Grid-wide defaults from the row layout are applied first,
        /// then the column's RowLayout settings override them.
        /// </summary>
        private DragPanel CreateNewPanel(TendGridCell cell, TendGridColumn column)
        {
            var panel = new DragPanel();
            // The panel is identified by the column key.
            panel.UID = column.key;
            if (_rowlayout.AllHeaderTextStyle != null)
            {
                panel.HeaderTextStyle = _rowlayout.AllHeaderTextStyle;
            }
            if (_rowlayout.AllHeaderBorderStyle != null)
            {
                panel.HeaderBorderStyle = _rowlayout.AllHeaderBorderStyle;
            }
            // A header width of 0 or less keeps the panel's own splitter width.
            if (_rowlayout.AllHeaderWidth > 0)
            {
                panel.VertSplitterWidth = new GridLength(_rowlayout.AllHeaderWidth);
            }
            if (_rowlayout.AllCellBorderStyle != null)
            {
                panel.CellBorderStyle = _rowlayout.AllCellBorderStyle;
            }
            panel.TitlePos = _rowlayout.AllHeaderPosition;
            panel.cellElement = cell;
            // Links both ways: the panel holds the cell, and the cell carries its panel in
            // OwnerDragPanelProperty.
            cell.SetValue(TendGridCellsFreeLayout.OwnerDragPanelProperty, panel);
            if (cell.OwningColumn != null)
            {
                var cellEditProvider = cell.OwningColumn;
                if (cellEditProvider.RowLayoutHeaderTextStyle != null)
                {
                    panel.HeaderTextStyle = cellEditProvider.RowLayoutHeaderTextStyle;
                }
                if (cellEditProvider.RowLayoutHeaderBorderStyle != null && 
                    cellEditProvider.RowLayoutHeaderBorderStyle != panel.HeaderBorderStyle)
                {
                    panel.HeaderBorderStyle = cellEditProvider.RowLayoutHeaderBorderStyle;
                }
                if (cellEditProvider.RowLayoutHeaderTextStyle != null &&
                    cellEditProvider.RowLayoutHeaderTextStyle != panel.HeaderTextStyle)
                {
                    panel.HeaderTextStyle = cellEditProvider.RowLayoutHeaderTextStyle; 
                }
                if (cellEditProvider.RowLayoutCellBorderStyle != null &&
                    cellEditProvider.RowLayoutCellBorderStyle != panel.CellBorderStyle)
                {
                    panel.CellBorderStyle = cellEditProvider.RowLayoutCellBorderStyle;  
                }
                // A column header position of Default keeps the row layout's AllHeaderPosition.
                if (panel.TitlePos != cellEditProvider.RowLayoutHeaderPos &&
                    cellEditProvider.RowLayoutHeaderPos != TitlePosition.Default)
                {
                    panel.TitlePos = cellEditProvider.RowLayoutHeaderPos;
                }
            }
            // A null header shows empty text; any other header shows its ToString text.
            if (cell.OwningColumn.Header != null){
                panel.HeaderTextContent = cell.OwningColumn.Header.ToString();    
            }
            else{
                panel.HeaderTextContent = "";
            }
           
            return panel;
        }
        
        /// <summary>
        /// Adds a panel for every visible column. In automatic mode panels fill rows left to right,
        /// each taking two grid columns.
        /// </summary>
        private void LayoutPanel()
        {
           var rowIndex=0;
           var colIndex=0;
           
           foreach (var visibleColumn in OwningGrid.ColumnsInternal.GetVisibleColumns())
            {
                TendGridCell cell = OwningRow.Cells[visibleColumn.Index];
                
                var panel = CreateNewPanel(cell,visibleColumn);
             
                // rowIndex counts panels within the current row and colIndex counts rows from 1.
                // With ColumnsCount 3, the fourth column resets rowIndex to 0 and raises colIndex
                // to 2, so it lands at RowIndex 1, ColumnIndex 0.
                if (rowIndex % OwningGrid.RowLayout.ColumnsCount == 0)
                {
                    colIndex++;
                    rowIndex = 0;
                }
                
                if (!(OwningGrid.RowLayout.AutoLayout))
                {
                    this.SetPanelLocation(panel, visibleColumn);
                }
                else{
                   // The 1-based counter is turned into a 0-based row index; ColumnIndex doubles
                   // because each panel spans two tracks.
                   panel.RowIndex = colIndex-1;
                   panel.ColumnIndex = rowIndex * 2;
                   panel.ColumnSpan = 2;
                }
                _layout.Items.Add(panel);
                rowIndex++;

            }     
        }

        /// <summary>
        /// Copies the column's attached grid position onto the panel; spans of 1 or less become 1.
        /// </summary>
        private void SetPanelLocation(DragPanel panel, TendGridColumn column)
        {      
            panel.RowIndex= (int)(column.GetValue(GridRowLayout.RowProperty));
            panel.ColumnIndex= (int)(column.GetValue(GridRowLayout.ColumnProperty));
            if ((int)(column.GetValue(GridRowLayout.RowSpanProperty)) > 1)
            {
                panel.RowSpan = (int)(column.GetValue(GridRowLayout.RowSpanProperty));
            }
            else
            {
                panel.RowSpan = 1;
            }
            if ((int)(column.GetValue(GridRowLayout.ColumnSpanProperty)) > 1)
            {
                panel.ColumnSpan = (int)(column.GetValue(GridRowLayout.ColumnSpanProperty));
            }
            else
            {
                panel.ColumnSpan = 1;
            }   
        }

        /// <summary>
        /// Keeps the grid in step with resizing inside the GridLayout: row 0 takes the new height
        /// and the recorded layout width takes the new width.
        /// </summary>
        void _layout_GridAreaChangeEvent(object sender, GridAreaChangeEventArgs e)
        {
            this.OwningGrid.Rows[0].Height = e.Height;
            this.OwningGrid.RowLayout.layoutActualWidth = e.Width;
        }

        /// <summary>
        /// Arrange assumes Measure has already created _layout for slot 0.
        /// </summary>
        public Size Arrange(Size finalSize)
        {
            if (OwningRow.Slot == 0)
            {
                // The layout is shifted left by the horizontal scroll offset; when the horizontal
                // scroll bar is collapsed it stays at 0.
                double offsetX = -OwningGrid.HorizontalOffset;
                if (OwningGrid.HorizontalScrollBar.Visibility == System.Windows.Visibility.Collapsed)
                {
                    offsetX = 0d;
                }
                _layout.Arrange(new Rect(offsetX, 0, finalSize.Width, finalSize.Height));
                RectangleGeometry clip = new RectangleGeometry();
                // The clip starts at the scroll offset, cancelling the shift, so the visible
                // window stays in place. The extra 100 in height leaves room below the final
                // height.
                clip.Rect = new Rect(0-offsetX, 0, finalSize.Width, finalSize.Height + 100);
                _layout.Clip = clip;
            }
            return finalSize;
        }

    }
}
