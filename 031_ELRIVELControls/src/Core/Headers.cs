/*
 * Column headers show hover states and turn a left press into a drag once the pointer moves past
 * DragThreshold. While dragged over the group board they light its indicator, and on release over
 * the visible board they ask the grid to group by their column. A right click records the column
 * on the grid. Row headers pass a left click to the grid's row selection, except on the total
 * summary row.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ELRIVEL.Controls.Primitives
{
    /// <summary>
    /// The header of one column. Dragging it onto the group board groups the grid by the column.
    /// </summary>
    [TemplateVisualState(Name = "Normal", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "MouseOver", GroupName = "CommonStates")]
    public class TendGridColumnHeader : ContentControl
    {
        public static readonly DependencyProperty SeparatorVisibilityProperty =
            DependencyProperty.Register("SeparatorVisibility", typeof(Visibility), typeof(TendGridColumnHeader), new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty SeparatorBrushProperty =
            DependencyProperty.Register("SeparatorBrush", typeof(Brush), typeof(TendGridColumnHeader), new PropertyMetadata(null));

        /// <summary>
        /// Measured per axis in the header's coordinates: moving 3 right and 3 down stays a click,
        /// while moving 5 right starts a drag.
        /// </summary>
        private const double DragThreshold = 4d;
        /// <summary>
        /// Non-null only between a handled press and its release; move and release ignore the mouse
        /// while it is null.
        /// </summary>
        private Point? _pressedAt;
        private bool _dragging;

        public TendGridColumnHeader()
        {
            DefaultStyleKey = typeof(TendGridColumnHeader);
        }

        internal TendGridColumn OwningColumn { get; set; }

        internal TendGrid OwningGrid
        {
            get { return this.OwningColumn != null ? this.OwningColumn.OwningGrid : null; }
        }

        /// <summary>Left edge in the headers presenter, after frozen columns.</summary>
        internal double LeftEdge { get; set; }

        /// <summary>The part of the width not hidden under the frozen columns.</summary>
        internal double RealWidth { get; set; }

        /// <summary>The highest multi-header row this header reaches up into, or null.</summary>
        internal TendGridMultiHeader TopMultiHeader { get; set; }

        public Visibility SeparatorVisibility
        {
            get { return (Visibility)GetValue(SeparatorVisibilityProperty); }
            set { SetValue(SeparatorVisibilityProperty, value); }
        }

        public Brush SeparatorBrush
        {
            get { return (Brush)GetValue(SeparatorBrushProperty); }
            set { SetValue(SeparatorBrushProperty, value); }
        }

        /// <summary>
        /// The separator line shows right of every column but the last, unless the filler column
        /// follows it.
        /// </summary>
        internal void UpdateSeparatorVisibility(TendGridColumn lastVisibleColumn)
        {
            TendGrid grid = this.OwningGrid;
            // Example: the last visible column shows its separator only while the filler column is
            // active; with no grid, only the last-column check applies.
            bool visible = this.OwningColumn != lastVisibleColumn
                           || (grid != null && grid.ColumnsInternal.FillerColumn.IsActive);
            this.SeparatorVisibility = visible ? Visibility.Visible : Visibility.Collapsed;
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            VisualStateManager.GoToState(this, "MouseOver", false);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            VisualStateManager.GoToState(this, "Normal", false);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Detached headers and the filler column's header never start a drag and leave the
            // event unhandled.
            if (this.OwningGrid == null || this.OwningColumn is TendGridFillerColumn)
                return;
            _pressedAt = e.GetPosition(this);
            _dragging = false;
            // Capture keeps move and release events coming to this header after the pointer leaves
            // it for the group board.
            CaptureMouse();
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_pressedAt == null)
                return;
            Point p = e.GetPosition(this);
            if (!_dragging && (Math.Abs(p.X - _pressedAt.Value.X) > DragThreshold || Math.Abs(p.Y - _pressedAt.Value.Y) > DragThreshold))
                _dragging = true;
            // Once set, dragging stays on until release, even if the pointer comes back near the
            // press point.
            if (_dragging)
            {
                TendGridGroupBoardPresenter board = this.OwningGrid.GroupBoardPresenter;
                if (board != null && board.Visibility == Visibility.Visible)
                    board.IndicatorVisibility = IsOver(board, e);
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (_pressedAt == null)
                return;
            // Read before the state is reset, so the drop check below still knows whether this was
            // a drag.
            bool dragged = _dragging;
            _pressedAt = null;
            _dragging = false;
            ReleaseMouseCapture();
            TendGrid grid = this.OwningGrid;
            if (grid == null)
                return;
            TendGridGroupBoardPresenter board = grid.GroupBoardPresenter;
            // The indicator is hidden on every release that gets this far, whether dropped or not.
            if (board != null)
                board.IndicatorVisibility = false;
            // A plain click never groups: the pointer must have passed the threshold and be
            // released inside the visible board.
            if (dragged && board != null && board.Visibility == Visibility.Visible && IsOver(board, e))
                grid.OnColumnHeaderDroppedOnGroupBoard(this.OwningColumn);
        }

        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            TendGrid grid = this.OwningGrid;
            if (grid != null)
            {
                // Tells the grid that this right-button release came from a header and which
                // column it hit; both are set before base handling.
                grid.rightButtonUpEventHandledOnColumnHeaderOrCell = true;
                grid.RightButtonClickedColumn = this.OwningColumn;
            }
            base.OnMouseRightButtonUp(e);
        }

        private static bool IsOver(FrameworkElement element, MouseEventArgs e)
        {
            Point p = e.GetPosition(element);
            // Bounds are inclusive, so a point exactly on the right or bottom edge counts as over.
            return p.X >= 0 && p.Y >= 0 && p.X <= element.ActualWidth && p.Y <= element.ActualHeight;
        }
    }

    /// <summary>
    /// The header left of a row: the row number when the grid shows it, or the total summary
    /// row's caption.
    /// </summary>
    public class TendGridRowHeader : ContentControl
    {
        public TendGridRowHeader()
        {
            DefaultStyleKey = typeof(TendGridRowHeader);
        }

        internal TendGridRow OwningRow { get; set; }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            TendGridRow row = this.OwningRow;
            // Handled takes the grid's result, so a false result leaves the event unhandled;
            // summary rows and rows without a grid are ignored.
            if (row != null && row.OwningGrid != null && !row.IsTotalSummaryRow)
                e.Handled = row.OwningGrid.SelectRowFromHeader(row);
        }
    }
}
