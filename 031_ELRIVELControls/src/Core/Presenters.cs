using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ELRIVEL.Controls.Primitives;

namespace ELRIVEL.Controls
{
    /// <summary>
    /// Lays out the cells of one row: in sequence (TendGridCellsSequenceLayout), or as the
    /// form-style row layout (TendGridCellsFreeLayout).
    /// </summary>
    public interface ICellsLayout
    {
        TendGridRow OwningRow { get; set; }
        TendGridCellsPresenter OwningCellsPresenter { get; set; }
        Size Measure(Size availableSize);
        Size Arrange(Size finalSize);
        void Clear();
        void ApplyStyle();
    }
}

namespace ELRIVEL.Controls.Primitives
{
    /// <summary>
    /// The panel holding a row's cells; the grid's IsRowLayout picks the layout it hands the
    /// measure and arrange to.
    /// </summary>
    public class TendGridCellsPresenter : Panel
    {
        private ICellsLayout _layout;
        private double _desiredHeight = double.NaN;
        internal double _fillerLeftEdge;

        internal TendGridRow OwningRow { get; set; }

        internal TendGrid OwningGrid
        {
            get { return this.OwningRow != null ? this.OwningRow.OwningGrid : null; }
        }

        /// <summary>The row's height: the grid's row height, or taller when rows grow to content.</summary>
        public double DesiredHeight
        {
            get
            {
                if (double.IsNaN(_desiredHeight))
                    return this.OwningGrid != null ? this.OwningGrid.RowHeight : 25d;
                return _desiredHeight;
            }
            set { _desiredHeight = value; }
        }

        internal ICellsLayout Layout
        {
            get
            {
                TendGrid grid = this.OwningGrid;
                bool free = grid != null && grid.IsRowLayout && !this.OwningRow.IsTotalSummaryRow;
                if (_layout == null || (free != (_layout is TendGridCellsFreeLayout)))
                {
                    if (_layout != null)
                        _layout.Clear();
                    _layout = free ? (ICellsLayout)new TendGridCellsFreeLayout() : new TendGridCellsSequenceLayout();
                    _layout.OwningRow = this.OwningRow;
                    _layout.OwningCellsPresenter = this;
                }
                return _layout;
            }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            if (this.OwningGrid == null || this.OwningRow == null)
                return base.MeasureOverride(availableSize);
            if (this.OwningGrid.AutoRowHeight)
                _desiredHeight = this.OwningGrid.RowHeight;
            return this.Layout.Measure(availableSize);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            if (this.OwningGrid == null || this.OwningRow == null)
                return base.ArrangeOverride(finalSize);
            return this.Layout.Arrange(finalSize);
        }
    }

    /// <summary>
    /// Stacks the grid's rows under each other and shows the part the vertical scroll bar
    /// points at. All rows are built; none are virtualised.
    /// </summary>
    public class TendGridRowsPresenter : Panel
    {
        public TendGridRowsPresenter()
        {
            this.ClipToBounds = true;
        }

        internal TendGrid OwningGrid { get; set; }

        protected override Size MeasureOverride(Size availableSize)
        {
            if (this.OwningGrid == null)
                return base.MeasureOverride(availableSize);
            double width = 0, height = 0;
            foreach (UIElement child in this.Children)
            {
                child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                width = Math.Max(width, child.DesiredSize.Width);
                height += child.DesiredSize.Height;
            }
            this.OwningGrid.RowsTotalHeight = height;
            double h = double.IsInfinity(availableSize.Height) ? height : Math.Min(height, availableSize.Height);
            double w = double.IsInfinity(availableSize.Width) ? width : Math.Min(width, availableSize.Width);
            return new Size(w, h);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            TendGrid grid = this.OwningGrid;
            if (grid == null)
                return base.ArrangeOverride(finalSize);
            double top = -grid.VerticalOffset;
            double width = Math.Max(finalSize.Width, grid.ColumnsInternal.VisibleEdgedColumnsWidth + grid.RowHeadersWidth);
            int first = -1, last = -1;
            foreach (UIElement child in this.Children)
            {
                double h = child.DesiredSize.Height;
                TendGridRow row = child as TendGridRow;
                if (row != null)
                {
                    row.EnsureFillerVisibility();
                    if (top + h > 0 && top < finalSize.Height)
                    {
                        if (first < 0)
                            first = row.Slot;
                        last = row.Slot;
                    }
                }
                child.Arrange(new Rect(0, top, width, h));
                top += h;
            }
            grid.DisplayData.FirstScrollingSlot = first;
            grid.DisplayData.LastScrollingSlot = last;
            grid.OnRowsArranged(finalSize);
            return finalSize;
        }
    }
}
