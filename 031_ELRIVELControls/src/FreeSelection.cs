/*
 * Draws a free rectangular cell selection over a TendGrid while the left mouse button is dragged,
 * copies it to the clipboard as tab-separated text, and shows the sum of a single selected column
 * in a tooltip. A mouse-down on a cell captures the mouse on a canvas hosted in a popup and
 * records the origin cell. Mouse moves then widen the range to the hovered cell, and a timer
 * scrolls the grid while the pointer is above or below the rows. Each range change recomputes the
 * border from the displayed cells. Losing capture ends the drag and triggers the tooltip sum.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Shapes;
using ELRIVEL.Controls.Primitives;
using System.Windows.Threading;

namespace ELRIVEL.Controls
{
    /// <summary>
    /// Holds the selection state for one owner grid: origin cell, current range, scroll direction
    /// and the overlay popup, all shared by the mouse handlers and the border drawing.
    /// </summary>
    public class FreeSelection : DependencyObject
    {
        /// <summary>
        /// Tells which way the rows should auto-scroll, based on where the pointer sits relative to
        /// the rows presenter during a drag.
        /// </summary>
        internal enum RowsScrollDirection
        {
            None,
            Up,
            Down
        }
        /// <summary>
        /// Raised on mouse-down once the mouse is captured, with the row index of the clicked cell,
        /// or -1 if that cell is not displayed.
        /// </summary>
        public event EventHandler<TendGridClickEventArgs> Click;
        /// <summary>
        /// 自动滚行计时器
        /// </summary>
        DispatcherTimer _scrollTimer = new DispatcherTimer();
        /// <summary>
        /// 所有者网格
        /// </summary>
        internal TendGrid Owner { get; private set; }
        /// <summary>
        /// 弹出框
        /// </summary>
        Popup _popup;
        /// <summary>
        /// 提示框
        /// </summary>
        ToolTip _tip;
        /// <summary>
        /// 画布
        /// </summary>
        Canvas canvas;
        /// <summary>
        /// 选择框
        /// </summary>
        Rectangle selectionBorder;
        /// <summary>
        /// 是否开启自由框选
        /// </summary>
        private bool _allowSelect;
        /// <summary>
        /// 开启或关闭自由框选
        /// </summary>
        public bool AllowSelect
        {
            get
            {
                return _allowSelect;
            }
            set
            {
                if (value != _allowSelect)
                {
                    _allowSelect = value;
                    // Turning selection off hides the overlay and stops any auto-scroll in
                    // progress; turning it on shows nothing until the next mouse-down.
                    if (value == false)
                    {
                        this._popup.IsOpen = false;
                        this._scrollTimer.Stop();
                    }
                }
            }
        }
        /// <summary>
        /// 获取是否有鼠标静捕获
        /// </summary>
        private bool _captureMouse = false;
        /// <summary>
        /// 鼠标点击位置的单元格坐标
        /// </summary>
        private Tuple<int, int> _originCellLocation = null;
        /// <summary>
        /// 当前的单元格
        /// </summary>
        private TendGridCell _currentCell = null;
        /// <summary>
        /// 行显示器
        /// </summary>
        private TendGridRowsPresenter _rowsPresenter = null;
        /// <summary>
        /// 滚动方向
        /// </summary>
        private RowsScrollDirection _scrollDirection;
        /// <summary>
        /// 选中区域
        /// </summary>
        private FreeSelectionRange _range;
        /// <summary>
        /// 获取选择的区域
        /// </summary>
        public FreeSelectionRange Range
        {
            get
            {
                return _range;
            }
            internal set
            {
                // The border is redrawn from the new value before it is stored, so the overlay
                // matches the range as soon as it is assigned.
                UpdateBorder(value);
                _range = value;
            }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public FreeSelection(TendGrid owner)
        {
            this.Owner = owner;
            // The tooltip is kept for the object's lifetime and reused for every sum display.
            this._tip = new ToolTip() { Background = new SolidColorBrush(Colors.LightGray) };
            _tip.LostFocus += new RoutedEventHandler(_tip_LostFocus);
            _tip.LostMouseCapture += new MouseEventHandler(_tip_LostMouseCapture);
            // Each tick scrolls by a fixed step, so auto-scroll speed depends on this 150 ms
            // interval.
            this._scrollTimer.Interval = TimeSpan.FromMilliseconds(150);
            this._scrollTimer.Tick += new EventHandler(_scrollTimer_Tick);
            // This popup is a default host; ProcessMouseLeftButtonDown can replace it with a popup
            // supplied by the grid.
            _popup = new Popup() { IsOpen = false };
            canvas = new Canvas()
            {
                 Background=null
            };
            // The border ignores hit testing so mouse events over it reach the canvas and the
            // cells beneath.
            selectionBorder = new Rectangle()
            {
                Fill = new SolidColorBrush(System.Windows.Media.Color.FromArgb(20, 0, 0, 100)),
                Stroke = new SolidColorBrush(Colors.Black),
                StrokeThickness = 2,
                IsHitTestVisible = false
            };
            // The canvas is the element that captures the mouse, so it must stay the popup's child
            // for the drag handlers to run.
            _popup.Child = canvas;
            canvas.Children.Add(selectionBorder);
        }

        void _tip_LostMouseCapture(object sender, MouseEventArgs e)
        {
        }

        void _tip_LostFocus(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// 复制选择区的数据到剪贴板中
        /// </summary>
        public bool Copy()
        {
            // Builds one text line per row from UpperSlot to LowerSlot, with cells from
            // LeftColumnIndex to RightColumnIndex joined by tabs. For columns 1 to 2 and rows 0 to
            // 1 this gives "a\tb\r\nc\td\r\n". Returns false when selection is off or the range
            // falls outside the columns or items.
            if (Owner == null || !AllowSelect)
            {
                return false;
            }
            int columnCount = Owner.Columns.Count;
            if (this.Range.LeftColumnIndex < 0
                || this.Range.RightColumnIndex > columnCount - 1)
            {
                return false;
            }

            int RowUpperIndex, RowLowerIndex;
            int count;
            try
            {
                // Slots are converted to item indexes because the range stores display slots,
                // while the data connection is indexed by item.
                RowUpperIndex = Owner.RowIndexFromSlot(this.Range.UpperSlot);
                RowLowerIndex = Owner.RowIndexFromSlot(this.Range.LowerSlot);
                count = Owner.DataConnection.Count;
                // A range must lie within the items: 0 to Count - 1.
                if (RowUpperIndex < 0
                    || RowLowerIndex >= count)
                {
                    return false;
                }
                StringBuilder builder = new StringBuilder();
                for (int rowIndex = RowUpperIndex; rowIndex <= RowLowerIndex; rowIndex++)
                {
                    RowData rowData = Owner.DataConnection.GetDataItem(rowIndex);
                    if (rowData != null)
                    {
                        for (int colIndex = this.Range.LeftColumnIndex; colIndex <= this.Range.RightColumnIndex; colIndex++)
                        {

                            // Only bound columns yield a value; any other column adds an empty
                            // field but still gets its tab, so the columns stay aligned.
                            TendGridBoundColumn col = Owner.Columns[colIndex] as TendGridBoundColumn;
                            if (col != null)
                            {
                                String keyStr = col.key;
                                Object v = rowData[keyStr];
                                builder.Append(v == null ? "" : v.ToString());
                            }
                            if (colIndex < this.Range.RightColumnIndex)
                            {
                                builder.Append("\t");
                            }
                        }
                    }
                    // The line break is added even when the row's data is null, so the output
                    // keeps one line per selected row.
                    builder.Append("\r\n");
                }
                Clipboard.SetText(builder.ToString());
                return true;
            }//此处需要捕获一个安全异常
            catch (System.Security.SecurityException ex)
            {
                MessageBox.Show("不允许访问剪贴板");
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show("复制错误");
                return false;
            }

        }
        /// <summary>
        /// 处理鼠标左键
        /// </summary>
        internal bool ProcessMouseLeftButtonDown(int colIndex, int slot,
            bool beginEdit, TendGridRowsPresenter rowsPresenter,
            Popup popup)
        {
            // A popup passed in takes over from the current one, and the canvas moves into it so
            // the border is drawn in the new host.
            if (popup != null)
            {
                if (this._popup != null)
                {
                    this._popup.IsOpen = false;
                    this._popup.Child = null;
                    this._popup = null;
                }
                this._popup = popup;
                this._popup.Child = this.canvas;
            }
            // Editing, row layout or disabled selection cancel the drag and clear the origin, so
            // later mouse moves do nothing.
            if (!AllowSelect || beginEdit || Owner.IsRowLayout)
            {
                if (this._popup.IsOpen)
                {
                    this._popup.IsOpen = false;
                }
                this._originCellLocation = null;
                this._currentCell = null;
                return false;
            }
            this._rowsPresenter = rowsPresenter;
            // Dragging only starts if the canvas gets mouse capture; the return value tells the
            // caller whether the click was taken.
            this._captureMouse = this.canvas.CaptureMouse();
            if (this._captureMouse)
            {
                this._popup.IsOpen = true;
                this._originCellLocation = new Tuple<int, int>(colIndex, slot);
                this._currentCell = this.GetCell(colIndex, slot);
                // A new drag begins with a range of just the clicked cell.
                this.Range = new FreeSelectionRange(colIndex, colIndex, slot, slot);
                // Handlers are removed before being added so repeated mouse-downs do not attach
                // them more than once.
                this.canvas.MouseMove -= canvas_MouseMove;
                this.canvas.MouseMove += new MouseEventHandler(canvas_MouseMove);
                this.canvas.LostMouseCapture -= canvas_LostMouseCapture;
                this.canvas.LostMouseCapture += new MouseEventHandler(canvas_LostMouseCapture);
            }
            if (this._captureMouse && this.Click != null)
            {
                int rowIndex = -1;
                if (this._currentCell != null && this._currentCell.OwningRow != null)
                {
                    rowIndex = this._currentCell.OwningRow.Index;
                }
                Click(Owner, new TendGridClickEventArgs() { RowIndex = rowIndex });
            }
            return this._captureMouse;
        }
        /// <summary>
        /// 更新选择边框
        /// </summary>
        internal void UpdateBorder()
        {
            // Outside of auto-scroll this only redraws the stored range, and only when it spans
            // more than one slot. While scrolling, the range is stretched from the origin slot to
            // the first or last scrolling slot now shown. For example, origin slot 20 scrolling up
            // with first scrolling slot 12 gives slots 12 to 20.
            if (_captureMouse == false || this._scrollDirection == RowsScrollDirection.None)
            {
                if (this._range.LowerSlot != this._range.UpperSlot)
                {
                    this.UpdateBorder(this._range);
                }
                return;
            }
            int slot = 0;
            if (this._scrollDirection == RowsScrollDirection.Up)
            {
                slot = this.Owner.DisplayData.FirstScrollingSlot;
            }
            else if (this._scrollDirection == RowsScrollDirection.Down)
            {
                slot = this.Owner.DisplayData.LastScrollingSlot;
            }

            // The columns come from the current range, so only the rows change while the grid
            // scrolls.
            FreeSelectionRange range = new FreeSelectionRange(
                this._range.LeftColumnIndex, this._range.RightColumnIndex,
                slot, this._originCellLocation.Item2);
            if (range.LowerSlot != range.UpperSlot)
            {
                this.UpdateBorder(range);
                this._range = range;
            }
        }
        #region private methods
        /// <summary>
        /// 滚动计时器
        /// </summary>
        void _scrollTimer_Tick(object sender, EventArgs e)
        {
            // Each tick moves the vertical scroll bar by 30 in the drag direction and then has the
            // grid process the scroll.
            if (!AllowSelect || this.Owner == null)
            {
                this._scrollTimer.Stop();
                return;
            }
            if (this._scrollDirection == RowsScrollDirection.None)
            {
                return;
            }
            if (this._scrollDirection == RowsScrollDirection.Up)
            {
                this.Owner.VerticalScrollBar.Value -= 30;
            }
            else if (this._scrollDirection == RowsScrollDirection.Down)
            {
                this.Owner.VerticalScrollBar.Value += 30;
            }
            this.Owner.ProcessVerticalScroll(ScrollEventType.SmallIncrement);
        }
        /// <summary>
        /// 鼠标移动
        /// </summary>
        void canvas_MouseMove(object sender, MouseEventArgs e)
        {
            // Finds the first TendGridCell under the pointer, sets the scroll direction from the
            // pointer's height relative to the rows presenter, and stretches the range from the
            // origin cell to the hovered cell.
            if (Owner == null || Owner.Columns == null)
            {
                return;
            }
            Point p = e.GetPosition(Owner);
            TendGridCell overCell = null;
            var elementsInHostCoordinates = Owner.FindElementsAt(p);
            foreach (UIElement uiElement in elementsInHostCoordinates)
            {
                if (uiElement is TendGridCell)
                {
                    overCell = uiElement as TendGridCell;
                    break;
                }
            }
            if (this._rowsPresenter != null)
            {
                Point pos = e.GetPosition(this._rowsPresenter);
                // Above the presenter means scroll up, below its desired height means scroll down,
                // and inside means no scrolling.
                if (pos.Y < 0)
                {
                    this._scrollDirection = RowsScrollDirection.Up;
                }
                else if (pos.Y > this._rowsPresenter.DesiredSize.Height)
                {
                    this._scrollDirection = RowsScrollDirection.Down;
                }
                else
                {
                    this._scrollDirection = RowsScrollDirection.None;
                }
            }
            else
            {
                this._scrollDirection = RowsScrollDirection.None;
            }
            if (this._scrollDirection == RowsScrollDirection.None)
            {
                this._scrollTimer.Stop();
            }
            else
            {
                this._scrollTimer.Start();
            }
            // The range is rebuilt only when the pointer enters a different real cell; the filler
            // column and cells without a column are skipped.
            if (overCell != null && this._currentCell != overCell && overCell.OwningColumn != null
                 && overCell.OwningColumn != Owner.Columns.FillerColumn)
            {
                this._currentCell = overCell;

                // FreeSelectionRange orders the corners itself, so dragging left or upward from
                // the origin works too.
                FreeSelectionRange range = new FreeSelectionRange(
                    this._originCellLocation.Item1, overCell.ColumnIndex,
                    this._originCellLocation.Item2, overCell.OwningRow.Slot);
                this.UpdateBorder(range);
                this._range = range;
            }
        }
        /// <summary>
        /// 丢失鼠标静捕获，重置数据
        /// </summary>
        void canvas_LostMouseCapture(object sender, MouseEventArgs e)
        {
            // Ends the drag: stops tracking moves and auto-scroll, then shows the column sum when
            // ShowToolTip succeeds and hides the tip otherwise.
            this._captureMouse = false;
            this.canvas.MouseMove -= canvas_MouseMove;
            this._scrollTimer.Stop();
            double plusCount = 0;
            // This format stays in use only if ShowToolTip returns before it reads the column's
            // own format string.
            string formatStr = "#,##0.00";
            if (this.ShowToolTip(ref plusCount, ref formatStr))
            {
                if (this._tip != null)
                {
                    _tip.Placement = PlacementMode.Top;
                    // The tooltip content is laid out right to left.
                    _tip.FlowDirection = FlowDirection.RightToLeft;
                    _tip.Content = plusCount.ToString(formatStr);
                    _tip.Visibility = Visibility.Visible;
                    _tip.IsOpen = true;
                }
            }
            else if (this._tip != null)
            {
                _tip.Content = string.Empty;
                _tip.IsOpen = false;
            }
        }
        /// <summary>
        /// 更新工具提示
        /// </summary>
        internal void UpdateToolTip()
        {
            // Closes an open sum tooltip and replaces the range with one at column 0, slot 0.
            if (this._tip != null && this._tip.IsOpen)
            {
                _tip.Content = string.Empty;
                _tip.IsOpen = false;
            }
            if (!this._range.Equals(null))
            {
                this._range = new FreeSelectionRange(0, 0, 0, 0);
            }
        }
        /// <summary>
        /// 更新弹出框
        /// </summary>
        internal void UpdatePopup()
        {
            // Hides the selection overlay without changing the stored range.
            if (this._popup != null && this._popup.IsOpen)
            {
                this._popup.IsOpen = false;
            }
        }
        /// <summary>
        /// 显示提示
        /// </summary>
        private bool ShowToolTip(ref double plusCount, ref string formatStr)
        {
            // Sums one column over a range of more than one row, writing the total and the
            // column's format string to the ref arguments. A single-cell range, a multi-column
            // range, a non-numeric value or any exception gives false. For example, values 1.5, 2
            // and 3 give 6.5.
            if (Owner == null || !AllowSelect)
            {
                return false;
            }
            int colCount = Owner.Columns.Count;
            if (this.Range.LeftColumnIndex < 0 || this.Range.RightColumnIndex > colCount - 1)
            {
                return false;
            }
            if (this.Range.LeftColumnIndex != this.Range.RightColumnIndex)
            {//暂时不进行输入多列的计算
                return false;
            }

            int upper, lower;
            int count;
            try
            {
                upper = Owner.RowIndexFromSlot(this.Range.UpperSlot);
                lower = Owner.RowIndexFromSlot(this.Range.LowerSlot);
                count = Owner.DataConnection.Count;
                if (upper < 0 || lower > count)
                {
                    return false;
                }
                // With only one row there is nothing to add up, so no tooltip is shown.
                if (upper == lower)
                {
                    return false;
                }
                plusCount = 0;
                TendGridBoundColumn col = Owner.Columns[this.Range.LeftColumnIndex] as TendGridBoundColumn;
                formatStr = col.FormatString;
                if (col != null)
                {
                    for (int rowIndex = upper; rowIndex <= lower; rowIndex++)
                    {
                        RowData rowData = Owner.DataConnection.GetDataItem(rowIndex);
                        if (rowData != null)
                        {
                            String keyStr = col.key;
                            Double myValue;
                            var v = rowData[keyStr].ToString();
                            // One non-numeric value cancels the sum for the whole range.
                            if (double.TryParse(v, out myValue))
                            {
                                plusCount += myValue;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {

            }
            return false;
        }



        /// <summary>
        /// 获取指定索引下的单元格
        /// </summary>
        private TendGridCell GetCell(int colIndex, int slot)
        {
            // Only rows currently displayed hold cells, so slots that are scrolled away or have no
            // TendGridRow give null.
            TendGridRow row = null;
            if (Owner.IsSlotVisible(slot))
            {
                row = Owner.DisplayData.GetDisplayedElement(slot) as TendGridRow;
            }
            if (row == null)
            {
                return null;
            }

            TendGridCell cell = null;
            int colCount = row.Cells.Count;
            if (colIndex >= 0 && colIndex < colCount)
            {
                cell = row.Cells[colIndex];
            }
            return cell;

        }
        /// <summary>
        /// 设置边框矩形
        /// </summary>
        private void SetBorderRect(Rect rect)
        {
            // Nothing is drawn without a rows presenter. The rectangle is in rows-presenter
            // coordinates, and with both popup offsets at zero it is placed on the canvas as is.
            if (_rowsPresenter == null)
            {
                return;
            }
            if (this._popup != null)
            {
                this._popup.HorizontalOffset = 0;
                this._popup.VerticalOffset = 0;
                // Moving back by 1 and growing by 1 places the 2-pixel stroke over the cell edges.
                Canvas.SetLeft(this.selectionBorder, rect.Left - 1);
                Canvas.SetTop(this.selectionBorder, rect.Top - 1);
            }
            if (this.selectionBorder != null)
            {
                this.selectionBorder.Width = rect.Width + 1;
                this.selectionBorder.Height = rect.Height + 1;
            }
        }
        /// <summary>
        /// 更新选择边框
        /// </summary>
        private void UpdateBorder(FreeSelectionRange range)
        {
            // The range is clamped to the scrolling slots now shown before the corner cells are
            // looked up. For example, range slots 5 to 30 with slots 10 to 25 shown uses the cells
            // at slots 10 and 25.
            if (!AllowSelect || Owner == null || Owner.IsRowLayout)
            {
                return;
            }
            int upperSlot = Math.Max(range.UpperSlot, Owner.DisplayData.FirstScrollingSlot);
            int lowerSlot = Math.Min(range.LowerSlot, Owner.DisplayData.LastScrollingSlot);
            if (upperSlot > lowerSlot)
            {
                // A zero-size clip hides the border when the range is scrolled fully out of view,
                // without closing the popup.
                this.canvas.Clip = new RectangleGeometry() { Rect = new Rect(0, 0, 0, 0) };
                return;
            }
            var cell1 = GetCell(range.LeftColumnIndex, upperSlot);
            var cell2 = GetCell(range.RightColumnIndex, lowerSlot);
            UpdateBorder(cell1, cell2);
            if (this._rowsPresenter != null)
            {
                // Clipping to the presenter's size keeps the border inside the rows area.
                this.canvas.Clip = new RectangleGeometry()
                {
                    Rect = new Rect(0, 0, this._rowsPresenter.DesiredSize.Width, this._rowsPresenter.DesiredSize.Height)
                };
            }
        }
        /// <summary>
        /// 更新选择边框
        /// </summary>
        private void UpdateBorder(TendGridCell cell1, TendGridCell cell2)
        {
            // The border is the bounding box of both corner cells, from the smaller top-left point
            // to the larger bottom-right point. If either cell is missing or a transform throws,
            // the border keeps its last position.
            bool visible = false;
            if (cell1 != null && cell2 != null)
            {
                try
                {
                    // The popup is opened here so that a range set from code also shows its
                    // border.
                    if (!this._popup.IsOpen)
                    {
                        this._popup.IsOpen = true;
                    }
                    Point p1 = cell1.TransformToVisual(this._rowsPresenter).Transform(new Point(0, 0));
                    Point p2 = cell2.TransformToVisual(this._rowsPresenter).Transform(new Point(0, 0));
                    Point p = new Point(Math.Min(p1.X, p2.X), Math.Min(p1.Y, p2.Y));
                    Point p3 = new Point(Math.Max(p1.X + cell1.ActualWidth, p2.X + cell2.ActualWidth),
                        Math.Max(p1.Y + cell1.ActualHeight, p2.Y + cell2.ActualHeight));
                    Size size = new Size(p3.X - p.X, p3.Y - p.Y);
                    SetBorderRect(new Rect(p, size));
                    visible = true;
                }
                catch
                {
                    visible = false;
                }
            }

        }
        /// <summary>
        /// 安全的变换
        /// </summary>
        private Point SafeTransform(UIElement ele1, UIElement ele2, Point p)
        {
            // Converts a point between two elements and returns the origin if the transform
            // throws.
            try
            {
                return ele1.TransformToVisual(ele2).Transform(p);
            }
            catch
            {
                return new Point(0, 0);
            }
        }
        #endregion
    }

    /// <summary>
    /// 自由选择框选择区域结构
    /// </summary>
    public struct FreeSelectionRange
    {
        /// <summary>
        /// 左侧列的索引
        /// </summary>
        public int LeftColumnIndex { get; private set; }
        /// <summary>
        /// 右侧列的索引
        /// </summary>
        public int RightColumnIndex { get; private set; }
        /// <summary>
        /// 上侧插槽索引
        /// </summary>
        public int UpperSlot { get; private set; }
        /// <summary>
        /// 下侧插槽索引
        /// </summary>
        public int LowerSlot { get; private set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        public FreeSelectionRange(int colIndex1, int colIndex2, int slot1, int slot2)
            : this()
        {
            // The corners are stored sorted, so Left is at most Right and Upper is at most Lower.
            // For example, (3, 1, 10, 4) gives columns 1 to 3 and slots 4 to 10.
            LeftColumnIndex = Math.Min(colIndex1, colIndex2);
            RightColumnIndex = Math.Max(colIndex1, colIndex2);
            UpperSlot = Math.Min(slot1, slot2);
            LowerSlot = Math.Max(slot1, slot2);

        }
    }
}
