/*
 * Gives the grid its template part names, default constants and shared state fields, and
 * implements the draggable frozen-columns separator and the total-summary row. A drag runs across
 * three handlers. Mouse down captures the mouse, records the visible column area width and copies
 * FrozenColumnCount into _frozenCount. Mouse move snaps _frozenCount to the nearest column
 * boundary and shows a translucent indicator popup at that boundary. Mouse up releases capture and
 * writes _frozenCount back to FrozenColumnCount. TotalSummaryLayout fills each visible column's
 * summary text, then builds or reuses one cached TendGridRow and adds it to the summary presenter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Media;
using SysPoint = System.Windows.Point;
using SysRect = System.Windows.Rect;
using ValidationResult = System.ComponentModel.DataAnnotations.ValidationResult;
using ELRIVEL.Controls;
using ELRIVEL.Controls.Primitives;


namespace ELRIVEL.Controls {
    // The template parts and visual states a control template is expected to supply; the part
    // names come from the string constants declared below.
    [TemplatePart(Name = TendGrid_elementRowsPresenterName, Type = typeof(TendGridRowsPresenter))]
    [TemplatePart(Name = TendGrid_elementFrozenColumnScrollBarSpacerName, Type = typeof(FrameworkElement))]
    [TemplatePart(Name = TendGrid_elementHorizontalScrollbarName, Type = typeof(ScrollBar))]
    [TemplatePart(Name = TendGrid_elementValidationSummary, Type = typeof(ValidationSummary))]
    [TemplatePart(Name = TendGrid_elementVerticalScrollbarName, Type = typeof(ScrollBar))]
    [TemplateVisualState(Name = "Disabled", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Normal", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Invalid", GroupName = "ValidationStates")]
    [TemplateVisualState(Name = "Valid", GroupName = "ValidationStates")]
    [StyleTypedProperty(Property = "CellStyle", StyleTargetType = typeof(TendGridCell))]
    [StyleTypedProperty(Property = "ColumnHeaderStyle", StyleTargetType = typeof(TendGridColumnHeader))]
    [StyleTypedProperty(Property = "DragIndicatorStyle", StyleTargetType = typeof(ContentControl))]
    [StyleTypedProperty(Property = "DropLocationIndicatorStyle", StyleTargetType = typeof(ContentControl))]
    [StyleTypedProperty(Property = "RowStyle", StyleTargetType = typeof(TendGridRow))]
    [StyleTypedProperty(Property = "RowHeaderStyle", StyleTargetType = typeof(TendGridRowHeader))]
    [TemplatePart(Name = TendGrid_elementColumnHeadersPresenterName, Type = typeof(TendGridColumnHeadersPresenter))]
    public partial class TendGrid : Control {
        // Names of the template's named parts, as advertised by the TemplatePart attributes on the
        // class.
        private const string TendGrid_elementRowsPresenterName = "RowsPresenter";
        private const string TendGrid_elementColumnHeadersPresenterName = "ColumnHeadersPresenter";
        private const string TendGrid_elementTotalSummaryPresenterName = "TotalSummaryPresenter";
        private const string TendGrid_elementFrozenColumnScrollBarSpacerName = "FrozenColumnScrollBarSpacer";
        private const string TendGrid_elementHorizontalScrollbarName = "HorizontalScrollbar";
        private const string TendGrid_elementRowHeadersPresenterName = "RowHeadersPresenter";
        private const string TendGrid_elementTopLeftCornerHeaderName = "TopLeftCornerHeader";
        private const string TendGrid_elementTopRightCornerHeaderName = "TopRightCornerHeader";
        private const string TendGrid_elementValidationSummary = "ValidationSummary";
        private const string TendGrid_elementVerticalScrollbarName = "VerticalScrollbar";
        private const string TendGrid_elementColumnHeadersAndRowsSeparator = "ColumnHeadersAndRowsSeparator";
        private const bool TendGrid_defaultAutoGenerateColumns = true;
        internal const bool TendGrid_defaultCanUserReorderColumns = true;
        internal const bool TendGrid_defaultCanUserResizeColumns = true;
        internal const bool TendGrid_defaultCanUserSortColumns = true;
        private const TendGridRowDetailsVisibilityMode TendGrid_defaultRowDetailsVisibility = TendGridRowDetailsVisibilityMode.VisibleWhenSelected;
        private const TendGridSelectionMode TendGrid_defaultSelectionMode = TendGridSelectionMode.Extended;
        private const int TendGrid_defaultColumnDisplayOrder = 10000;
        private const double TendGrid_horizontalGridLinesThickness = 1d;
        private const double TendGrid_minimumRowHeaderWidth = 4d;
        private const double TendGrid_minimumColumnHeaderHeight = 4d;
        private const double TendGrid_maxHeadersThickness = 32768d;
        private const double TendGrid_defaultRowHeight = 25d;
        internal const double TendGrid_defaultRowGroupSublevelIndent = 20d;
        private const double TendGrid_defaultMinColumnWidth = 20d;
        private const double TendGrid_defaultMinRowHeight = 25d;
        private const double TendGrid_defaultColumnHeaderHeight = 22d;
        // An infinite default maximum leaves column widths with no upper limit.
        private const double TendGrid_defaultMaxColumnWidth = double.PositiveInfinity;

        // Created on the first read of DevelopHook; later reads return the same instance.
        private PublicDevelopHook _developHook;
        private Popup _frozenColumnsSeparatorPopup;
        private FrameworkElement _frozenColumnsSeparator;
        // Popup holding a 5-unit-wide black rectangle at 0.2 opacity, built in
        // InitializeFrozenColumnsSeparator and shown only while the separator is being dragged.
        private Popup _separatorDropIndicatorPopup;
        private Rectangle _separatorDropIndicator;
        // True from mouse down to mouse up on the separator; MouseMove does nothing while this is
        // false.
        private bool _dragging;
        // Height applied to the frozen-columns separator whenever the column headers change size.
        private double _rowsTotalHeight;
        private InternalTestHook _testHook;
        private TendGridColumnHeadersPresenter _columnHeadersPresenter;
        private TendGridTotalSummaryPresenter _TendGridtotalsummarypresenter;
        private ScrollBar _hScrollBar;
        private TendGridRowsPresenter _rowsPresenter;
        private ValidationSummary _validationSummary;
        private ScrollBar _vScrollBar;
        private byte _autoGeneratingColumnOperationCount;
        private bool _bindingValidationError;
        private IndexToValueTable<Visibility> _collapsedSlotsTable;
        private Popup _columnDropLocationIndicatorPopup;
        private Control _columnDropLocationIndicator;
        private UIElement _clickedElement;
        private TendGridCellCoordinates _currentCellCoordinates;
        private int _desiredCurrentColumnIndex;
        private int _editingColumnIndex;
        private RoutedEventArgs _editingEventArgs;
        private bool _flushCurrentCellChanged;
        private bool _focusEditingControl;
        private TendGridRow _focusedRow;
        private FrameworkElement _frozenColumnScrollBarSpacer;
        private double _horizontalOffset;
        private byte _horizontalScrollChangesIgnored;
        private bool _ignoreNextScrollBarsLayout;
        private int _lastEstimatedRow;
        private List<TendGridRow> _loadedRows;
        private bool _makeFirstDisplayedCellCurrentCellPending;
        private bool _measured;
        private int? _mouseOverRowIndex;
        private double _negHorizontalOffset;
        private int _noCurrentCellChangeCount;
        private int _noSelectionChangeCount;
        private TendGridColumn _previousCurrentColumn;
        private object _previousCurrentItem;
        private double _rowHeaderDesiredWidth;
        private bool _scrollingByHeight;
        private TendGridSelectedItemsCollection _selectedItems;
        private ValidationSummaryItem _selectedValidationSummaryItem;
        private IndexToValueTable<Visibility> _showDetailsTable;
        private bool _successfullyUpdatedSelection;
        private bool _temporarilyResetCurrentCell;
        private ContentControl _topLeftCornerHeader;
        private ContentControl _topRightCornerHeader;
        private object _uneditedValue;
        private List<ValidationResult> _validationResults;
        private byte _verticalScrollChangesIgnored;
        private int _totalsummaryheight;
        private bool _showtotalsummaryrow;
        private DataSourceTypeMode _datasourcetype;
        private RowData _totalsummaryitemsource;
        private TendGridBands _bands;
        private TendGridRowLayout _rowlayout;
        private int _slotcount;
        internal bool _beginupdate;
        private Popup _freeSelectionPopup;
        internal bool rightButtonUpEventHandledOnColumnHeaderOrCell;
        private double _verticalOffset;
        private bool _showgroupboard;
        private bool _showfrozencolumnsseparator;
        private bool _autoHidePlusSign;
        private object _totalsummaryrowheader;
        private Style _totalSummaryRowStyle;
        private EditingModel _editingmodel;

        private double[] _rowGroupHeightsByLevel;
        private ObservableCollection<Style> _rowGroupHeaderStyles;
        private List<Style> _rowGroupHeaderStylesOld;
        private bool _showSubGrid = false;
        private bool _showRowIndex = false;

        private Haha _ha;

        // The hook is created with this grid as its owner on first access and cached.
        public PublicDevelopHook DevelopHook {
            get {
                if (this._developHook == null)
                    this._developHook = new PublicDevelopHook(this);
                return this._developHook;
            }
        }
        private Popup _demoPopup;


        internal double RowsTotalHeight { get { return this._rowsTotalHeight; } set { _rowsTotalHeight = value; } }
        internal FrameworkElement FrozenColumnsSeparator { get { return _frozenColumnsSeparator; } }
        // Does nothing when the template supplied no separator.
        internal void SetFrozenColumnSeparaterHeight(double rowsHeight) {
            if (_frozenColumnsSeparator != null)
                _frozenColumnsSeparator.Height = rowsHeight;
        }
        // The separator part must be a Rectangle named "FrozenColumnSeparator"; otherwise no drag
        // handlers or indicator popup are set up. ColumnHeaders is dereferenced outside that
        // check, so it must already be available when this runs.
        void InitializeFrozenColumnsSeparator() {
            _frozenColumnsSeparator = this.GetTemplateChild("FrozenColumnSeparator") as Rectangle;
            if (_frozenColumnsSeparator != null) {
                _frozenColumnsSeparator.Cursor = Cursors.SizeWE;
                _frozenColumnsSeparator.MouseLeftButtonDown += _frozenColumnsSeparator_MouseLeftButtonDown;
                _frozenColumnsSeparator.MouseLeftButtonUp += _frozenColumnsSeparator_MouseLeftButtonUp;
                _frozenColumnsSeparator.MouseMove += _frozenColumnsSeparator_MouseMove;
                // A fixed initial height stays in place until ColumnHeaders_SizeChanged applies
                // RowsTotalHeight.
                _frozenColumnsSeparator.Height = 10000;
                // The popup starts closed; MouseMove opens it during a drag and mouse up closes
                // it.
                _separatorDropIndicatorPopup = new Popup();
                _separatorDropIndicatorPopup.IsOpen = false;
                _separatorDropIndicator = new Rectangle();
                _separatorDropIndicator.Fill = new SolidColorBrush(Colors.Black);
                _separatorDropIndicator.Opacity = 0.2;
                _separatorDropIndicator.Width = 5;
                _separatorDropIndicatorPopup.Child = _separatorDropIndicator;
                double h = this.ColumnHeaders.ActualHeight;
                // Initial visibility follows ShowFrozenColumnsSeparator; that property's setter
                // applies later changes.
                _frozenColumnsSeparator.Visibility = ShowFrozenColumnsSeparator ? Visibility.Visible : Visibility.Collapsed;
            }
            ColumnHeaders.SizeChanged += ColumnHeaders_SizeChanged;
        }

        // Each header size change reapplies RowsTotalHeight, so the separator height follows the
        // rows' total height.
        void ColumnHeaders_SizeChanged(object sender, SizeChangedEventArgs e) {
            this.SetFrozenColumnSeparaterHeight(this.RowsTotalHeight);
        }
        // Walks the visible columns left to right, keeping a running left edge, and stops at the
        // first column whose midpoint lies right of the cursor. The stop also happens when that
        // column's right edge would pass _visibleColumnsWidth. Example with widths 100, 80 and
        // 120, visible width 400 and cursorX 150: the first column gives count 1 and edge 100; the
        // second gives 150 < 140 false, so count 2 and edge 180; the third gives 150 < 240, so the
        // loop stops with offset 180 and count 2.
        void _frozenColumnsSeparator_MouseMove(object sender, MouseEventArgs e) {
            if (_dragging) {
                // The position is taken relative to ColumnHeaders, so X shares its origin with the
                // summed column widths.
                System.Windows.Point cursorLocation = e.GetPosition(this.ColumnHeaders);
                double offset=0d;
                double cursorX = cursorLocation.X;
                double lastSeparatorX=0;
                int lastDisplayIndex=0;
                double lastColumnWidth=0;
                foreach (var col in this.ColumnsInternal.GetDisplayedColumns()) {
                    // Collapsed columns take no width and are skipped entirely.
                    if (col.Visibility == Visibility.Visible) {
                        lastColumnWidth = col.ActualWidth;
                        lastDisplayIndex = col.DisplayIndex;
                        // Columns with a negative DisplayIndex still add their width to the
                        // running edge, but they never become the snap boundary.
                        if (lastDisplayIndex >= 0) {
                            // By default the boundary sits after this column; the test below moves
                            // it to the column's left edge and stops the walk.
                            offset = lastSeparatorX + lastColumnWidth;
                            this._frozenCount = lastDisplayIndex + 1;
                            if (cursorX < lastSeparatorX + lastColumnWidth / 2 || lastSeparatorX > this._visibleColumnsWidth - lastColumnWidth) {
                                offset = lastSeparatorX;
                                this._frozenCount = lastDisplayIndex;
                                break;
                            }

                        }
                        // Moves the running edge to this column's right edge for the next
                        // iteration.
                        lastSeparatorX += lastColumnWidth;
                    }
                }
                {
                    // Popup offsets are in root-visual coordinates, so the header's origin is
                    // translated and added to the column offset; the -1 shifts the indicator one
                    // unit left of the boundary.
                    var leftTop = this.ColumnHeaders.TransformToVisual(this.GetRootVisual()).Transform(new Point());
                    this._separatorDropIndicatorPopup.HorizontalOffset = offset+leftTop.X-1;
                    var sepatorleftTop = this._frozenColumnsSeparator.TransformToVisual(this.GetRootVisual()).Transform(new Point());
                    // Vertically the indicator starts at the separator's top, and its height was
                    // copied from the separator at mouse down.
                    this._separatorDropIndicatorPopup.VerticalOffset = sepatorleftTop.Y;

                    this._separatorDropIndicatorPopup.IsOpen = true;

                }
            }



        }

        // Commits the last snapped count from MouseMove. If the mouse never moved, _frozenCount
        // still holds the value copied at mouse down, so FrozenColumnCount is set to its own
        // current value.
        void _frozenColumnsSeparator_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            this._frozenColumnsSeparator.ReleaseMouseCapture();
            this._dragging = false;
            this.FrozenColumnCount = _frozenCount;
            this._separatorDropIndicatorPopup.IsOpen = false;
        }

        // Reads the width of column 1 of the template's "Root" grid as the visible column area
        // used by MouseMove's second stop test. Capturing the mouse keeps move and release events
        // coming to the separator even when the pointer leaves it.
        void _frozenColumnsSeparator_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            Grid element = this.GetTemplateChild("Root") as Grid;
            _visibleColumnsWidth = element.ColumnDefinitions[1].ActualWidth;
            this._frozenColumnsSeparator.CaptureMouse();
            this._frozenCount = this.FrozenColumnCount;
            this._dragging = true;
            this._separatorDropIndicator.Height = _frozenColumnsSeparator.Height;
        }

        // Candidate frozen column count during a drag; it becomes FrozenColumnCount only on mouse
        // up.
        private int _frozenCount;
        // Visible column area width recorded at drag start.
        private double _visibleColumnsWidth;

        // Only one summary row exists; it is cached in TotalSummaryRow. Slot, data context, styles
        // and header are applied only when the row is first created, and later calls return the
        // cached row without applying slot or dataContext. CompleteCellsCollection runs on every
        // call, for new and reused rows alike.
        private TendGridRow GenerateTotalSummaryRow(int slot,object dataContext) {
            TendGridRow row = this.TotalSummaryRow;
            if (row == null) {
                row = new TendGridRow();
                Grid element = this.GetTemplateChild("Root") as Grid;
                if (element != null) {
                    // Header and row styles come from resources of the template's "Root" grid and
                    // are applied only when the entry is a Style; otherwise the row keeps its
                    // default styles.
                    Style owngirdrowstyle = element.Resources["TotalSummaryRowHeaderStyle"] as Style;
                    if (owngirdrowstyle != null)
                        row.HeaderStyle = owngirdrowstyle;
                    Style owngridrowstyle = element.Resources["TotalSummaryRowStyle"] as Style;
                    if (owngridrowstyle != null) {
                        row.Style = owngridrowstyle;
                    }
                }
                row.IsTotalSummaryRow = true;
                row.Index = 0;
                row.Slot = slot;
                row.OwningGrid = this;
                row.DataContext = dataContext;
                this.TotalSummaryRow = row;
                row.Header = this.TotalSummaryRowHeader;
            }

            CompleteCellsCollection(row);
            return row;
        }

        // Setting null first guarantees a real change even when the same object is assigned again,
        // because a dependency property does not report a change when it is set to its current
        // value.
        internal void ResetTotalSummaryRowdataContext(object dataContext) {
            var row = this.TotalSummaryRow;
            if (row != null) {
                row.DataContext = null;
                row.DataContext = dataContext;
            }
        }

        // Summary texts are recomputed even when the presenter is hidden or absent; the row is
        // generated and inserted only when the presenter part exists and is Visible.
        internal void TotalSummaryLayout() {
            AutoGeneralTotalSummaryText();
            if (this._TendGridtotalsummarypresenter != null
                && this._TendGridtotalsummarypresenter.Visibility==Visibility.Visible) {
                TendGridRow row = GenerateTotalSummaryRow(0, this.TotalSummaryItemSource);
                InsertToTotalSummaryPresenter(0, row, true, true);
            }
        }

        // Mode None asks the data source provider for a text by binding path and keeps the
        // existing text when that returns null. Sum, Max, Min and Avg compute from DataConnection
        // by the column key. Any other mode leaves the text as it was.
        internal void AutoGeneralTotalSummaryText() {
            foreach (var col in this.ColumnsInternal.GetVisibleColumns()) {
                switch (col.AutoGeneralTotalSummary) {
                    case TotalSummaryMode.None:
                        if (DataConnection.DataSourceProvide != null) {
                            var s = DataConnection.DataSourceProvide.GetSummary(col.BindingPath, 0);
                            if (s != null) {
                                col.TotalSummaryText = s;
                            }
                        }
                        break;
                    case TotalSummaryMode.Sum:
                        col.TotalSummaryText = this.DataConnection.GetSum(col.key);
                        break;
                    case TotalSummaryMode.Max:
                        col.TotalSummaryText = this.DataConnection.GetMax(col.key);
                        break;
                    case TotalSummaryMode.Min:
                        col.TotalSummaryText = this.DataConnection.GetMin(col.key);
                        break;
                    case TotalSummaryMode.Avg:
                        col.TotalSummaryText = this.DataConnection.GetAvg(col.key);
                        break;
                }
            }
        }

        // A recyclable row is added to the presenter's children only when it is not recycled and
        // has no parent, so repeated layouts do not add it twice. A non-recyclable row only has
        // its clip cleared. Either way the row is measured with unlimited width and the summary
        // height.
        private void InsertToTotalSummaryPresenter(int slot, TendGridRow row, bool wasNewlyAdded, bool updateSlotInformation) {
            if (this.TotalSummaryPresenter != null && row != null) {
                if (IsRowRecyclable(row)) {
                    if (!row.IsRecycled && row.Parent == null) {
                        this.TotalSummaryPresenter.Children.Add(row);
                    }
                }
                else {
                    row.Clip = null;
                }
                row.Measure(new Size(double.PositiveInfinity, this.TotalSummaryHeight));
            }
        }

        private ColumnDataMetas _columndataMetas;

        // Created with this grid as owner on first access and reused afterwards.
        internal InternalTestHook TestHook {
            get {
                if (this._testHook == null)
                    this._testHook = new InternalTestHook(this);
                return this._testHook;
            }
        }

        public bool MeasureAndArrange {
            get { return this._measureAndArrange; }
            set { this._measureAndArrange = value; }
        }

        public bool EventFromMouse { get; set; }

        // Groups are owned by the data connection; the grid only exposes them.
        public TendGridGroups Groups {
            get { return this.DataConnection.Groups; }
        }

        // The flag is stored even when the template has no group board; when the board exists, its
        // visibility is updated at once.
        public bool ShowGroupBoard {
            get { return this._showgroupboard; }
            set {
                this._showgroupboard = value;
                TendGridGroupBoardPresenter groupBoard = this.GroupBoardPresenter;
                if (groupBoard != null)
                    groupBoard.Visibility = this._showgroupboard ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public bool ShowFrozenColumnsSeparator {
            get { return this._showfrozencolumnsseparator; }
            set {
                this._showfrozencolumnsseparator = value;
                if (this._frozenColumnsSeparator != null)
                    this._frozenColumnsSeparator.Visibility = this._showfrozencolumnsseparator ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        // The part is looked up on every access, and OwnerGrid is set each time; before the
        // template is applied this returns null.
        internal TendGridGroupBoardPresenter GroupBoardPresenter {
            get {
                TendGridGroupBoardPresenter groupBoard = this.GetTemplateChild("GroupBoard") as TendGridGroupBoardPresenter;
                if (groupBoard != null)
                    groupBoard.OwnerGrid = this;
                return groupBoard;
            }
        }

        public bool AutoHidePlusSign {
            get { return this._autoHidePlusSign; }
            set { this._autoHidePlusSign = value; }
        }

        // A row created later picks up the stored header in GenerateTotalSummaryRow.
        public object TotalSummaryRowHeader {
            get { return this._totalsummaryrowheader; }
            set {
                this._totalsummaryrowheader = value;
                if (this.TotalSummaryRow != null)
                    this.TotalSummaryRow.Header = value;
            }
        }

        // When a summary row exists, each cell is restyled only if the new style differs from the
        // stored one, while the filler cell is always restyled. The field is updated last so that
        // comparison still sees the old style. Without a row the style is only stored.
        public Style TotalSummaryRowStyle {
            get { return this._totalSummaryRowStyle; }
            set {
                if (this.TotalSummaryRow != null) {
                    foreach (TendGridCell cell in this.TotalSummaryRow.Cells) {
                        if (this._totalSummaryRowStyle != value)
                            Extensions.SetStyleWithType(cell, value);
                    }
                    Extensions.SetStyleWithType(this.TotalSummaryRow.FillerCell, value);
                }
                this._totalSummaryRowStyle = value;
            }
        }

        public bool CanColumnReorderOutOfGroup {
            get { return this._canColumnReorderOutOfGroup; }
            set { this._canColumnReorderOutOfGroup = value; }
        }

        // Created on first access with defaults: editing does not begin automatically, Enter moves
        // down and Tab moves right.
        public EditingModel EditingModel {
            get {
                if (this._editingmodel == null) {
                    this._editingmodel = new TendGridEditingModel(this);
                    this._editingmodel.AutoBeginEditing = false;
                    this._editingmodel.EnterKeyDirection = NavigateDerection.Down;
                    this._editingmodel.TabKeyDirection = NavigateDerection.Right;
                }
                return this._editingmodel;
            }
        }

        // Only this class can assign the selection object.
        public FreeSelection FreeSelection { get; private set; }

        public event EventHandler<TendGridDraggingColumnHeaderEventArgs> DraggingColumnHeaderToGroup;
        public event EventHandler<TendGridAutoGeneratingColumnEventArgs> AutoGeneratingColumn;
        public event EventHandler<TendGridBeginningEditEventArgs> BeginningEdit;
        public event EventHandler<TendGridCellEditEndedEventArgs> CellEditEnded;
        public event EventHandler<TendGridCellEditEndingEventArgs> CellEditEnding;
    }
}
