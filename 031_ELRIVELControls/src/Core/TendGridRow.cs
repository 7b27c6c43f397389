using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ELRIVEL.Controls.Primitives;

namespace ELRIVEL.Controls
{
    /// <summary>
    /// One row of the grid: a header and the cells of the columns, laid out by its cells
    /// presenter. Its DataContext is the RowData of the data row it shows.
    /// </summary>
    [TemplatePart(Name = TendGridRow_elementCellsPresenter, Type = typeof(TendGridCellsPresenter))]
    [TemplatePart(Name = TendGridRow_elementRowHeader, Type = typeof(TendGridRowHeader))]
    [TemplateVisualState(Name = "Normal", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Selected", GroupName = "CommonStates")]
    public class TendGridRow : Control
    {
        internal const string TendGridRow_elementCellsPresenter = "CellsPresenter";
        internal const string TendGridRow_elementRowHeader = "RowHeader";

        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(object), typeof(TendGridRow), new PropertyMetadata(null, OnHeaderPropertyChanged));

        private TendGridCellsPresenter _cellsPresenter;
        private TendGridRowHeader _headerElement;
        private TendGridCell _fillerCell;
        private Style _headerStyle;
        private bool _isSelected;
        private int? _mouseOverColumnIndex;

        public TendGridRow()
        {
            DefaultStyleKey = typeof(TendGridRow);
            this.Cells = new TendGridCellCollection(this);
            // -1 means no slot or data row has been assigned yet.
            this.Slot = -1;
            this.Index = -1;
        }

        public TendGrid OwningGrid { get; internal set; }

        /// <summary>Index of the data row shown.</summary>
        public int Index { get; internal set; }

        /// <summary>Position of the row in the grid's display order.</summary>
        public int Slot { get; internal set; }

        public TendGridCellCollection Cells { get; private set; }

        internal TendGridCell FillerCell
        {
            get
            {
                // The filler is created on first use. If the presenter does not exist yet,
                // OnApplyTemplate adds the filler later; its column is set only if the grid is
                // already known.
                if (_fillerCell == null)
                {
                    _fillerCell = new TendGridCell();
                    _fillerCell.OwningRow = this;
                    if (this.OwningGrid != null)
                        _fillerCell.OwningColumn = this.OwningGrid.ColumnsInternal.FillerColumn;
                    _fillerCell.Visibility = Visibility.Collapsed;
                    _fillerCell.IsTabStop = false;
                    if (_cellsPresenter != null)
                        _cellsPresenter.Children.Add(_fillerCell);
                }
                return _fillerCell;
            }
        }

        internal TendGridCellsPresenter CellsPresenter
        {
            get { return _cellsPresenter; }
        }

        /// <summary>The header element; a blank one until the template gives the real part.</summary>
        internal TendGridRowHeader HeaderCell
        {
            get
            {
                // Until the template part arrives, Header and HeaderStyle live on the row, and
                // OnApplyTemplate copies them onto the real part.
                if (_headerElement == null)
                {
                    _headerElement = new TendGridRowHeader();
                    _headerElement.OwningRow = this;
                }
                return _headerElement;
            }
        }

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        private static void OnHeaderPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TendGridRow row = (TendGridRow)d;
            if (row._headerElement != null)
                row._headerElement.Content = e.NewValue;
        }

        public Style HeaderStyle
        {
            get { return _headerStyle; }
            set
            {
                _headerStyle = value;
                if (_headerElement != null)
                    _headerElement.SetStyleWithType(value);
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            internal set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    ApplyState();
                }
            }
        }

        /// <summary>Rows are not recycled in this grid: each data row has its own.</summary>
        public bool IsRecycled
        {
            get { return false; }
        }

        public bool IsTotalSummaryRow { get; internal set; }

        internal int? MouseOverColumnIndex
        {
            get { return _mouseOverColumnIndex; }
            set
            {
                if (_mouseOverColumnIndex != value)
                {
                    int? old = _mouseOverColumnIndex;
                    _mouseOverColumnIndex = value;
                    // Both the old and the new cell are reapplied so the hover state moves.
                    // Indexes outside Cells, such as -1 or an index left over after removals, are
                    // ignored.
                    if (old != null && old.Value >= 0 && old.Value < this.Cells.Count)
                        this.Cells[old.Value].ApplyCellState(true);
                    if (value != null && value.Value >= 0 && value.Value < this.Cells.Count)
                        this.Cells[value.Value].ApplyCellState(true);
                }
            }
        }

        /// <summary>The filler cell shows only while there is blank width right of the columns.</summary>
        internal void EnsureFillerVisibility()
        {
            bool show = this.OwningGrid != null && this.OwningGrid.ColumnsInternal.FillerColumn.IsActive;
            this.FillerCell.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }

        internal void ApplyState()
        {
            VisualStates.GoToState(this, false, _isSelected ? VisualStates.StateSelected : VisualStates.StateNormal, VisualStates.StateNormal);
            foreach (TendGridCell cell in this.Cells)
                cell.ApplyCellState(false);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // On a repeated template, the old presenter is emptied so cells do not stay in two
            // panels.
            if (_cellsPresenter != null)
                _cellsPresenter.Children.Clear();
            _cellsPresenter = GetTemplateChild(TendGridRow_elementCellsPresenter) as TendGridCellsPresenter;
            if (_cellsPresenter != null)
            {
                _cellsPresenter.OwningRow = this;
                foreach (TendGridCell cell in this.Cells)
                {
                    // An element can have only one visual parent, so each cell is detached before
                    // it is added.
                    cell.DetachFromParent();
                    _cellsPresenter.Children.Add(cell);
                }
                // The filler is added after the column cells.
                this.FillerCell.DetachFromParent();
                _cellsPresenter.Children.Add(this.FillerCell);
            }
            TendGridRowHeader header = GetTemplateChild(TendGridRow_elementRowHeader) as TendGridRowHeader;
            if (header != null)
            {
                header.OwningRow = this;
                header.Content = this.Header;
                if (_headerStyle != null)
                    header.SetStyleWithType(_headerStyle);
                // The template's header replaces any placeholder made by HeaderCell.
                _headerElement = header;
                if (this.OwningGrid != null)
                    this.OwningGrid.ApplyRowHeaderWidth(this);
            }
            ApplyState();
        }

        /// <summary>
        /// The total summary presenter places its row at minus the horizontal offset (as the
        /// rows of the original grid were); the cells scroll themselves, so the row's content is
        /// put back at the offset and given the full row width.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            TendGrid grid = this.OwningGrid;
            // Only total summary rows with a visual child take this path; every other row is
            // arranged by the base class.
            if (this.IsTotalSummaryRow && grid != null && this.VisualChildrenCount > 0)
            {
                UIElement child = GetVisualChild(0) as UIElement;
                if (child != null)
                {
                    // Example: row headers 40 + visible columns 300 + filler 20 give 360. The
                    // content is never narrower than the arrange width.
                    double width = grid.RowHeadersWidth + grid.ColumnsInternal.VisibleEdgedColumnsWidth
                                   + grid.ColumnsInternal.FillerColumn.KeepScrollFillerWidth;
                    // Placing the child at +HorizontalOffset cancels the presenter's placement at
                    // minus the offset.
                    child.Arrange(new Rect(grid.HorizontalOffset, 0, Math.Max(width, arrangeBounds.Width), arrangeBounds.Height));
                    return arrangeBounds;
                }
            }
            return base.ArrangeOverride(arrangeBounds);
        }

        internal void OnCellInserted(int index, TendGridCell cell)
        {
            // Before the template is applied there is no presenter; OnApplyTemplate adds every
            // cell then.
            if (_cellsPresenter != null)
                _cellsPresenter.Children.Add(cell);
        }

        internal void OnCellRemoved(TendGridCell cell)
        {
            cell.DetachFromParent();
        }
    }

    /// <summary>The cells of a row, in column order.</summary>
    public class TendGridCellCollection : IEnumerable<TendGridCell>
    {
        private readonly List<TendGridCell> _cells = new List<TendGridCell>();
        private readonly TendGridRow _owningRow;

        internal TendGridCellCollection(TendGridRow owningRow)
        {
            _owningRow = owningRow;
        }

        public int Count
        {
            get { return _cells.Count; }
        }

        public TendGridCell this[int index]
        {
            get { return _cells[index]; }
        }

        internal void Insert(int index, TendGridCell cell)
        {
            // The owning row is set before the row is told, so its handlers see an owned cell.
            cell.OwningRow = _owningRow;
            _cells.Insert(index, cell);
            _owningRow.OnCellInserted(index, cell);
        }

        internal void RemoveAt(int index)
        {
            TendGridCell cell = _cells[index];
            _cells.RemoveAt(index);
            _owningRow.OnCellRemoved(cell);
        }

        public IEnumerator<TendGridCell> GetEnumerator()
        {
            return _cells.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _cells.GetEnumerator();
        }
    }
}
