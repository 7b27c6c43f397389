/*
 * Implements one cell of a TendGrid as a templated WPF content control that finds its grid through
 * its row first and its column second, and turns grid, row and column state into visual states.
 * OnApplyTemplate sets the floating-button flags from the column's UTU button style. It then
 * applies the cell state, looks up the right and bottom grid-line rectangles and the two floating
 * buttons, and wires the button clicks to the grid. Left-button presses go to the grid's state
 * update, and a DoubleClickHelper turns presses into click or double-click notifications carrying
 * the row index. Mouse enter and leave show and hide the floating buttons and update the row's
 * shared mouse-over column. The grid must set OwningRow and OwningColumn before most members do
 * anything.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using ELRIVEL.Controls;

namespace ELRIVEL.Controls
{
	/// <summary>
	/// These are the state names that ApplyCellState requests, one per group, and RightGridLine is
	/// the rectangle OnApplyTemplate looks up; CellBottomGridLine and the two floating buttons are
	/// also looked up by name but are not declared here.
	/// </summary>
	[TemplateVisualStateAttribute(Name="Unselected", GroupName="SelectionStates")]
	[TemplateVisualStateAttribute(Name="Current", GroupName="CurrentStates")]
	[TemplatePartAttribute(Name="RightGridLine", Type=typeof(Rectangle))]
	[TemplateVisualStateAttribute(Name="MouseOver", GroupName="CommonStates")]
	[TemplateVisualStateAttribute(Name="Disabled", GroupName="CommonStates")]
	[TemplateVisualStateAttribute(Name="Selected", GroupName="SelectionStates")]
	[TemplateVisualStateAttribute(Name="Unfocused", GroupName="FocusStates")]
	[TemplateVisualStateAttribute(Name="Focused", GroupName="FocusStates")]
	[TemplateVisualStateAttribute(Name="Regular", GroupName="CurrentStates")]
	[TemplateVisualStateAttribute(Name="Normal", GroupName="CommonStates")]
	[TemplateVisualStateAttribute(Name="Display", GroupName="InteractionStates")]
	[TemplateVisualStateAttribute(Name="Editing", GroupName="InteractionStates")]
	[TemplateVisualStateAttribute(Name="Invalid", GroupName="ValidationStates")]
	[TemplateVisualStateAttribute(Name="Valid", GroupName="ValidationStates")]
	public sealed class TendGridCell : ContentControl
	{
		/// <summary>
		/// Defaults to true; the change callback rejects any write made while handlers are not
		/// suspended, so in practice only the internal setter changes it.
		/// </summary>
		public static readonly DependencyProperty IsValidProperty = DependencyProperty.Register("IsValid", typeof(bool), typeof(TendGridCell), new PropertyMetadata(true, OnIsValidPropertyChanged));

		/// <summary>
		/// default(Visibility) is Visible, so both UTU flags read as Visible until OnApplyTemplate
		/// sets them from the column's UTUButtonStyle.
		/// </summary>
		public static DependencyProperty UTUDiscussBtnVisibleProperty = DependencyProperty.Register("UTUDiscussBtnVisible", typeof(Visibility), typeof(TendGridCell), new PropertyMetadata(default(Visibility)));

		public static DependencyProperty UTUNoticeBtnVisibleProperty = DependencyProperty.Register("UTUNoticeBtnVisible", typeof(Visibility), typeof(TendGridCell), new PropertyMetadata(default(Visibility)));

		/// <summary>
		/// Shares OnBackgroundPropertyChanged with CellBackground, so a write to either property
		/// updates both, as well as OldBackground through the Background setter.
		/// </summary>
		public static DependencyProperty BackgroundProperty = DependencyProperty.Register("Background", typeof(Brush), typeof(TendGridCell), new PropertyMetadata(OnBackgroundPropertyChanged));

		/// <summary>
		/// The callback writes the same brush back into CellBackground; because the value is then
		/// unchanged, the callback does not run a second time.
		/// </summary>
		public static DependencyProperty CellBackgroundProperty = DependencyProperty.Register("CellBackground", typeof(Brush), typeof(TendGridCell), new PropertyMetadata(new PropertyChangedCallback(OnBackgroundPropertyChanged)));

		/// <summary>
		/// Defaults to Left; each change pushes the alignment into TextBlock or TextBox content
		/// through EnsureTextAlinment.
		/// </summary>
		public static DependencyProperty TextAlignmentProperty = DependencyProperty.Register("TextAlignment", typeof(TextAlignment), typeof(TendGridCell), new PropertyMetadata(TextAlignment.Left, OnTextAlignmentPropertyChanged));

		private static readonly DependencyProperty FloatButtonVisibilityProperty = DependencyProperty.Register("FloatButtonVisibility", typeof(Visibility), typeof(TendGridCell), new PropertyMetadata(Visibility.Collapsed));

		#region Public Members
		/// <summary>
		/// Gives outside code access to the owning column, row and grid and to the vertical
		/// grid-line refresh, all of which are internal on the cell.
		/// </summary>
		public class PublicDevelopHook
		{
			private TendGridCell _cell;

			public PublicDevelopHook(TendGridCell cell)
			{
				_cell = cell;
			}

			public void EnsureVerticalGridLine(TendGridColumn lastVisibleColumn)
			{
				_cell.EnsureVerticalGridLine(lastVisibleColumn);
			}

			public TendGridColumn OwningColumn
			{
				get
				{
					return _cell.OwningColumn;
				}
			}

			public TendGridRow OwningRow
			{
				get
				{
					return _cell.OwningRow;
				}
			}

			public TendGrid OwningGrid
			{
				get
				{
					return _cell.OwningGrid;
				}
			}
		}

		/// <summary>
		/// Created on first access and cached in _developHook.
		/// </summary>
		public TendGridCell.PublicDevelopHook DevelopHook
		{
			get
			{
				if (_developHook == null)
				{
					_developHook = new PublicDevelopHook(this);
				}
				return _developHook;
			}
		}

		#endregion Public Members

		#region Private Members


		/// <summary>
		/// Template part names that OnApplyTemplate looks up with GetTemplateChild.
		/// </summary>
		private const string TendGridCELL_elementRightGridLine = "RightGridLine";

		private const string TendGridCELL_elementCellButtomGridLine = "CellBottomGridLine";

		private TendGridCell.PublicDevelopHook _developHook;

		private TendGridCell.InternalTestHook _testHook;

		private Rectangle _rightGridLine;

		private Rectangle _cellBottomGridLine;

		/// <summary>
		/// Remembered so that EnsureHorizontalGridLine keeps the bottom line empty when the grid's
		/// brush is applied again.
		/// </summary>
		private bool _hiddenbottomLine;

		/// <summary>
		/// Remembered so that EnsureVerticalGridLine keeps the right line empty when the grid's
		/// brush is applied again.
		/// </summary>
		private bool _hiddenRightLine;

		private Button _floatButtonNotice;

		private Button _floatButtonDiscuss;

		/// <summary>
		/// Set on every left-button press and cleared by the next MouseMove, so only the first move
		/// after a press starts a free selection.
		/// </summary>
		private bool bMouseDown = false;

		#endregion Private Members

		#region ctor

		public TendGridCell()
		{
			// Passing true for handledEventsToo lets the cell see presses that child content
			// already marked handled; the handler then reads e.Handled to decide whether to focus
			// the grid.
			AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(TendGridCell_MouseLeftButtonDown), true);
			MouseEnter += new MouseEventHandler(TendGridCell_MouseEnter);
			MouseLeave += new MouseEventHandler(TendGridCell_MouseLeave);
			MouseMove += new MouseEventHandler(TendGridCell_MouseMove);
			// Runs before any template exists, so this only sets the flags; the rectangles are not
			// found yet.
			HiddenRightLine = false;
			HiddenBottomLine = false;
			isMerged = false;			

			// Click and DoubleClick both reach the grid's OnClick with the row index, and the bool
			// tells the grid which one happened.
			DoubleClickHelper h = new DoubleClickHelper(this);
			h.Click += new EventHandler<MouseButtonEventArgs>(helper_Click);
			h.DoubleClick += new EventHandler<MouseButtonEventArgs>(helper_DoubleClick);		

			DefaultStyleKey = typeof(TendGridCell);
		}

		void helper_DoubleClick(object sender, MouseButtonEventArgs e)
		{
			// Nothing is raised while the cell is not attached to a row and a grid.
			if (OwningGrid != null && OwningRow != null)
			{
				int iRowIndex = OwningRow.Index;
				TendGridClickEventArgs r = new TendGridClickEventArgs();
				r.RowIndex = iRowIndex;
				OwningGrid.OnClick(r, true);
			}
		}

		void helper_Click(object sender, MouseButtonEventArgs e)
		{
			if (OwningGrid != null && OwningRow != null)
			{
				int iRowIndex = OwningRow.Index;
				TendGridClickEventArgs r = new TendGridClickEventArgs();
				r.RowIndex = iRowIndex;
				OwningGrid.OnClick(r, false);
			}
		}

		#endregion ctor

		#region IsValid

		public bool IsValid
		{
			get
			{
				return (bool)GetValue(IsValidProperty);
			}
			internal set
			{
				// Writes through SetValueNoCallback, which lets the callback see handlers as
				// suspended and accept the value.
				this.SetValueNoCallback(IsValidProperty, value);
			}
		}

		private static void OnIsValidPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var instance = (TendGridCell)d;

			// Validate write
			if (!instance.AreHandlersSuspended())
			{
				// Restores the old value before throwing, so a rejected write such as SetValue
				// from outside leaves IsValid unchanged.
				instance.SetValueNoCallback(IsValidProperty, e.OldValue);
				throw TendGridError.TendGrid.UnderlyingPropertyIsReadOnly("IsValid");
			}
		}

		#endregion IsValid

		#region UTUDiscussBtnVisible

		public Visibility UTUDiscussBtnVisible
		{
			get
			{
				return (Visibility)GetValue(UTUDiscussBtnVisibleProperty);
			}
			set
			{
				SetValue(UTUDiscussBtnVisibleProperty, value);
			}
		}
		#endregion

		#region UTUNoticeBtnVisible
		public Visibility UTUNoticeBtnVisible
		{
			get
			{
				return (Visibility)GetValue(UTUNoticeBtnVisibleProperty);
			}
			set
			{
				SetValue(UTUNoticeBtnVisibleProperty, value);
			}
		}
		#endregion

		#region Background
		/// <summary>
		/// Hides Control.Background; every write through this setter also records OldBackground,
		/// which EnsureColumnSelected restores. Writes to base.Background do not touch
		/// OldBackground.
		/// </summary>
		public new Brush Background
		{
			get
			{
				return base.Background;
			}
			set
			{
				OldBackground = value;
				base.Background = value;
			}
		}

		public Brush CellBackground
		{
			get
			{
				return GetValue(CellBackgroundProperty) as Brush;
			}
			set
			{
				SetValue(CellBackgroundProperty, value);
			}
		}

		/// <summary>
		/// Sets the new Background setter (base brush plus OldBackground) and then CellBackground
		/// to the same brush, whichever of the two properties changed.
		/// </summary>
		private static void OnBackgroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var instance = (TendGridCell)d;

			instance.Background = e.NewValue as Brush;
			instance.CellBackground = e.NewValue as Brush;
		}
		#endregion Background

		#region TextAlignment

		public TextAlignment TextAlignment
		{
			get
			{
				return (TextAlignment)GetValue(TextAlignmentProperty);
			}
			set
			{
				SetValue(TextAlignmentProperty, value);
			}
		}

		private static void OnTextAlignmentPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var instance = (TendGridCell)d;
			instance.EnsureTextAlinment();
		}

		#endregion TextAlignment

		#region FloatButtonVisibility

		public Visibility FloatButtonVisibility
		{
			get
			{
				return (Visibility)GetValue(FloatButtonVisibilityProperty);
			}
			set
			{
				SetValue(FloatButtonVisibilityProperty, value);
			}
		}
		#endregion FloatButtonVisibility

		/// <summary>
		/// Returns 0 until the template supplies a RightGridLine rectangle.
		/// </summary>
		internal double ActualRightGridLineWidth
		{
			get
			{
				if (_rightGridLine != null)
				{
					return _rightGridLine.ActualWidth;
				}
				return 0;
			}
		}

		/// <summary>
		/// Returns -1 while the cell has no column, which the grid calls also use as the column
		/// argument.
		/// </summary>
		internal int ColumnIndex
		{
			get
			{
				if (OwningColumn == null)
				{
					return -1;
				}
				return OwningColumn.Index;
			}
		}

		internal bool IsCurrent
		{
			get
			{
				// Needs grid, column and row all set; ApplyCellState checks them before it reads
				// this.
				return OwningGrid.CurrentColumnIndex == OwningColumn.Index && OwningGrid.CurrentSlot == OwningRow.Slot;
			}
		}

		#region CellGridLines
		/// <summary>
		/// Setting true clears the fill at once if the rectangle exists; setting false only changes
		/// the flag, and the grid's brush comes back the next time EnsureVerticalGridLine sees that
		/// the fill differs from it.
		/// </summary>
		public bool HiddenRightLine
		{
			get
			{
				return _hiddenRightLine;
			}
			set
			{
				if (value && _rightGridLine != null)
				{
					_rightGridLine.Fill = null;
				}
				_hiddenRightLine = value;

			}
		}

		/// <summary>
		/// Set to false in the constructor.
		/// </summary>
		internal bool isMerged
		{
			get;
			set;
		}

		internal System.Windows.Data.Binding RealTextBinding
		{
			get;
			set;
		}

		internal bool HiddenBottomLine
		{
			get
			{
				return _hiddenbottomLine;
			}
			set
			{
				// Acts only when the flag actually changes: hiding clears the fill, and showing
				// restores the grid's HorizontalGridLinesBrush, which needs OwningGrid to be set
				// once the template part exists.
				if (value && _cellBottomGridLine != null && _hiddenbottomLine != value)
				{

					_cellBottomGridLine.Fill = null;
				}
				else if (!value && _cellBottomGridLine != null && _hiddenbottomLine != value)
				{

					_cellBottomGridLine.Fill = OwningGrid.HorizontalGridLinesBrush;
				}

				_hiddenbottomLine = value;
			}
		}
		#endregion CellGridLines

		internal TendGridColumn OwningColumn
		{
			get;
			set;
		}

		internal TendGrid OwningGrid
		{
			// Prefers the row's grid and falls back to the column's; returns null when neither is
			// attached.
			get
			{
				if (OwningRow != null && OwningRow.OwningGrid != null)
				{
					return OwningRow.OwningGrid;
				}
				if (OwningColumn != null)
				{
					return OwningColumn.OwningGrid;
				}
				return null;
			}
		}

		internal TendGridRow OwningRow
		{
			get;
			set;
		}

		internal int RowIndex
		{
			get
			{
				if (OwningRow == null)
				{
					return -1;
				}
				return OwningRow.Index;
			}
		}

		private bool IsEdited
		{
			get
			{
				// True only when the grid's editing row is this row and its editing column index
				// equals this cell's column index.
				return OwningGrid.EditingRow == OwningRow && OwningGrid.EditingColumnIndex == ColumnIndex;
			}
		}

		private bool IsMouseOver
		{
			get
			{
				// The row keeps a single MouseOverColumnIndex shared by all its cells, so this is
				// true only for the cell whose column index is stored there.
				if (OwningRow != null)
				{
					return OwningRow.MouseOverColumnIndex == ColumnIndex && OwningRow.MouseOverColumnIndex != null;
				}
				return false;
			}
			set
			{
				// Clearing happens only while the index still points at this cell, so a
				// neighbour's enter is never undone, whichever order the leave and enter events
				// arrive in. Setting it requires OwningRow, which both callers check first.
				if (value != IsMouseOver)
				{
					if (value)
					{

						OwningRow.MouseOverColumnIndex = ColumnIndex;
					}
					else
					{
						OwningRow.MouseOverColumnIndex = null;
					}
				}
			}
		}

		#region Template Overrides

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// UTU主題訊息按鈕和討論區按鈕-20150501 是否顯示出來
			if (OwningColumn != null)
			{
				// Each case sets both flags; a value outside these four cases leaves them at their
				// current values, which start out Visible.
				switch (OwningColumn.UTUButtonStyle)
				{
					case UTUButtonStyleEnum.DISCUSS:
						UTUDiscussBtnVisible = Visibility.Visible;
						UTUNoticeBtnVisible = Visibility.Collapsed;
						break;
					case UTUButtonStyleEnum.NOTICE:
						UTUNoticeBtnVisible = Visibility.Visible;
						UTUDiscussBtnVisible = Visibility.Collapsed;
						break;
					case UTUButtonStyleEnum.DISCUSSANDNOTICE:
						UTUDiscussBtnVisible = Visibility.Visible;
						UTUNoticeBtnVisible = Visibility.Visible;
						break;
					case UTUButtonStyleEnum.NONE:
						UTUNoticeBtnVisible = Visibility.Collapsed;
						UTUDiscussBtnVisible = Visibility.Collapsed;
						break;
				}
			}
			// 修正有加Style的時候Enabled屬性會失去的問題 -20140402
			ApplyCellState(false);

			// A cell without a column hides its right line; otherwise EnsureVerticalGridLine(null)
			// runs. With a null last column, every cell that has a column counts as not last, so
			// the line follows only the grid's line settings.
			_rightGridLine = GetTemplateChild(TendGridCELL_elementRightGridLine) as Rectangle;

			if (_rightGridLine != null && OwningColumn == null)
			{
				_rightGridLine.Visibility = Visibility.Collapsed;
			}
			else
			{
				EnsureVerticalGridLine(null);
			}

			// 直線
			_cellBottomGridLine = GetTemplateChild(TendGridCELL_elementCellButtomGridLine) as Rectangle;
			// Applies the grid's horizontal line brush and visibility as soon as the bottom
			// rectangle is known.
			EnsureHorizontalGridLine(null);

			// 置頂圖案
			_floatButtonNotice = GetTemplateChild("_floatButtonNotice") as Button;
			// Both buttons are optional; each click handler is wired only if its button exists in
			// the template.
			_floatButtonDiscuss = GetTemplateChild("_floatButtonDiscuss") as Button;


			if (_floatButtonNotice != null)
			{
				_floatButtonNotice.Click += (sender, e) =>
				{
					if (OwningGrid != null && OwningColumn != null && OwningRow != null)
					{
						CellFloatingButtonClickEventArgs ee = new CellFloatingButtonClickEventArgs();
						// The notice button reports UTUStyle 0. CellData is filled only when
						// DataContext is a RowData, by indexing it with the column key; otherwise
						// it stays unset.
						ee.ColumnKey = OwningColumn.key;
						ee.RowIndex = RowIndex;
						RowData rd = this.DataContext as RowData;
						ee.UTUStyle = 0;
						if (rd != null)
						{
							ee.CellData = rd[OwningColumn.key];
						}

						OwningGrid.OnCellFloatingButtonClick(ee);
					}
				};

			}
			if (_floatButtonDiscuss != null)
			{
				_floatButtonDiscuss.Click += (sender, e) =>
				{
					if (OwningGrid != null && OwningColumn != null && OwningRow != null)
					{
						CellFloatingButtonClickEventArgs dd = new CellFloatingButtonClickEventArgs();
						dd.ColumnKey = OwningColumn.key;
						dd.RowIndex = RowIndex;
						// The discuss button reports UTUStyle 1 and otherwise sends the same
						// column key, row index and cell data as the notice button.
						dd.UTUStyle = 1;

						RowData rd = this.DataContext as RowData;
						if (rd != null)
						{
							dd.CellData = rd[OwningColumn.key];
						}

						OwningGrid.OnCellFloatingButtonClick(dd);
					}
				};
			}

		}
		#endregion Template Overrides

		#region Automation Peer
		/// <summary>
		/// Invoked when the <see cref="CreateAutomationPeer" /> method is called.
		/// </summary>
		/// <returns>
		/// The automation peer for the <see cref="TendGridCell" />
		/// </returns>
		protected override AutomationPeer OnCreateAutomationPeer()
		{
			// The grid's filler column and detached cells get the base peer instead of a
			// TendGridCellAutomationPeer.
			if (OwningGrid != null && OwningColumn != null &&
				OwningColumn != OwningGrid.ColumnsInternal.FillerColumn)
			{
				return new System.Windows.Automation.Peers.TendGridCellAutomationPeer(this);
			}
			return base.OnCreateAutomationPeer();
		}
		#endregion Automation Peer

		#region Content Overrides

		protected override void OnContentChanged(object oldContent, object newContent)
		{
			// Reads Content, which already holds the new value at this point, so the alignment
			// reaches the new TextBlock or TextBox before base handling runs.
			EnsureTextAlinment();
			base.OnContentChanged(oldContent, newContent);
		}

		#endregion Content Overrides

		#region Privates
		/// <summary>
		/// Gets or sets a value indicating if a cell is the total summary cell 
		/// </summary>

		public bool IsTotalSummaryCell
		{
			// Set from outside; the cell itself reads only the row's IsTotalSummaryRow.
			get;
			set;
		}

		internal void ApplyCellState(bool animate)
		{
			// Summary-row cells keep whatever visual states they already have.
			if (OwningRow != null && OwningRow.IsTotalSummaryRow == true)
			{
				return;
			}
			// Detached cells, collapsed rows and rows with slot -1 are skipped as well, which also
			// keeps IsCurrent and IsEdited from reading null owners.
			if (OwningGrid == null || OwningColumn == null || OwningRow == null ||
				OwningRow.Visibility == Visibility.Collapsed || OwningRow.Slot == -1)
			{
				return;
			}
			// Determine state up the chain: Common, Focus, Validation, Current and Selection
			if (IsMouseOver)
			{
				// The CommonStates group is set from mouse-over here and then set again from
				// IsEnabled below, so a disabled cell ends in Disabled even when the pointer is
				// over it.
				VisualStates.GoToState(this, animate, VisualStates.StateMouseOver, VisualStates.StateNormal);
			}
			else
			{
				VisualStates.GoToState(this, animate, VisualStates.StateNormal);
			}
			if (IsEnabled)
			{
				VisualStates.GoToState(this, animate, IsMouseOver ? VisualStates.StateMouseOver : VisualStates.StateNormal, VisualStates.StateNormal);
			}
			else
			{
				VisualStates.GoToState(this, animate, VisualStates.StateDisabled, VisualStates.StateNormal);
			}
			// 重新改為Selected
			if (OwningRow.IsSelected == true)
			{
				VisualStates.GoToState(this, animate, VisualStates.StateSelected, VisualStates.StateUnselected);
			}
			else
			{
				VisualStates.GoToState(this, animate, VisualStates.StateUnselected);
			}
			// Focus follows the whole grid, not this cell: every applied cell shows Focused while
			// the grid contains focus.
			if (OwningGrid.ContainsFocus)
			{
				VisualStates.GoToState(this, animate, VisualStates.StateFocused, VisualStates.StateUnfocused);
			}
			else
			{
				VisualStates.GoToState(this, animate, VisualStates.StateUnfocused);
			}
			if (IsCurrent)
			{
				VisualStates.GoToState(this, animate, VisualStates.StateCurrent, VisualStates.StateRegular);
			}
			else
			{
				VisualStates.GoToState(this, animate, VisualStates.StateRegular);
			}
			if (IsEdited)
			{
				VisualStates.GoToState(this, animate, VisualStates.StateEditing, VisualStates.StateDisplay);
			}
			else
			{
				VisualStates.GoToState(this, animate, VisualStates.StateDisplay);
			}
			// Invalid is requested with Valid as its second name, while Valid is requested alone.
			if (IsValid)
			{
				VisualStates.GoToState(this, animate, VisualStates.StateValid);
			}
			else
			{
				VisualStates.GoToState(this, animate, VisualStates.StateInvalid, VisualStates.StateValid);
			}
		}

		/// <summary>
		/// Keeps a style set directly on the cell unless it is the column's CellStyle, the grid's
		/// CellStyle or previousStyle. Otherwise it applies the column's CellStyle, falling back to
		/// the grid's, and this may be null. Example: Style equals previousStyle, so it is replaced
		/// by the column or grid style.
		/// </summary>
		internal void EnsureStyle(Style previousStyle)
		{
			if (Style != null)
			{
				if (OwningColumn == null || Style != OwningColumn.CellStyle)
				{
					if (OwningGrid == null || Style != OwningGrid.CellStyle)
					{
						if (Style != previousStyle)
						{
							return;
						}
					}
				}
			}
			Style style = null;
			if (style == null)
			{
				if (OwningColumn != null)
				{
					style = OwningColumn.CellStyle;
				}
			}
			if (style == null)
			{
				if (OwningGrid != null)
				{
					style = OwningGrid.CellStyle;
				}
			}
			SetStyle(style);
		}

		internal void SetStyle(Style style)
		{
			// After the style is applied, the cell state is applied again with animation so the
			// visual states match the new template.
			this.SetStyleWithType(style);
			// 修正有加Style的時候Enabled屬性會失去的問題 -20130704
			ApplyCellState(true);
		}


		internal void EnsureVerticalGridLine(TendGridColumn lastVisibleColumn)
		{
			if (OwningGrid != null)
			{
				if (_rightGridLine != null)
				{
					// The fill is reassigned only when the grid brush is non-null and differs from
					// the current fill; while the line is hidden it is set to null.
					if (OwningGrid.VerticalGridLinesBrush != null
					&& OwningGrid.VerticalGridLinesBrush != _rightGridLine.Fill)
					{
						if (_hiddenRightLine)
						{
							_rightGridLine.Fill = null;
						}
						else
						{
							_rightGridLine.Fill = OwningGrid.VerticalGridLinesBrush;
						}
					}
					// The line shows for Vertical or All, unless this is the last visible column
					// and no filler column is active. Example: All, inactive filler, OwningColumn
					// equal to lastVisibleColumn gives Collapsed.
					Visibility v = (OwningGrid.GridLinesVisibility == TendGridGridLinesVisibility.Vertical || OwningGrid.GridLinesVisibility == TendGridGridLinesVisibility.All)
					&& (OwningGrid.ColumnsInternal.FillerColumn.IsActive || OwningColumn != lastVisibleColumn) ? Visibility.Visible : Visibility.Collapsed;
					// For DataRow in Column Layout
					if (OwningGrid.IsRowLayout)
					{
						// Row layout always collapses the line, whatever GridLinesVisibility says.
						v = Visibility.Collapsed;
					}
					if (v != _rightGridLine.Visibility)
					{
						_rightGridLine.Visibility = v;
					}
				}
			}
		}

		/// <summary>
		/// The brush last written through the public Background setter or the background callbacks;
		/// EnsureColumnSelected restores it.
		/// </summary>
		internal Brush OldBackground
		{
			get;
			set;
		}

		/// <summary>
		/// Uses the same brush rule as the vertical line; visibility depends only on Horizontal or
		/// All and on row layout, not on the column argument.
		/// </summary>
		internal void EnsureHorizontalGridLine(TendGridColumn lastVisibleColumn)
		{
			if (OwningGrid != null)
			{
				if (_cellBottomGridLine != null)
				{
					if (OwningGrid.HorizontalGridLinesBrush != null
					&& OwningGrid.HorizontalGridLinesBrush != _cellBottomGridLine.Fill)
					{
						if (_hiddenbottomLine)
						{
							_cellBottomGridLine.Fill = null;
						}
						else
						{
							_cellBottomGridLine.Fill = OwningGrid.HorizontalGridLinesBrush;
						}

					}
					Visibility v = (OwningGrid.GridLinesVisibility == TendGridGridLinesVisibility.Horizontal || OwningGrid.GridLinesVisibility == TendGridGridLinesVisibility.All) ? Visibility.Visible : Visibility.Collapsed;
					// For DataRow in Column Layout
					if (OwningGrid.IsRowLayout)
					{
						v = Visibility.Collapsed;
					}
					if (v != _cellBottomGridLine.Visibility)
					{
						_cellBottomGridLine.Visibility = v;
					}
				}
			}
		}

		/// <summary>
		/// Only ColumnSelect mode paints the selection brush. It writes base.Background so that
		/// OldBackground keeps the unselected brush. Deselecting restores OldBackground and shows
		/// the bottom line again, and any other mode always restores OldBackground.
		/// </summary>
		internal void EnsureColumnSelected(bool Selected)
		{
			if (OwningGrid.SelectionMode == TendGridSelectionMode.ColumnSelect)
			{
				if (Selected)
				{
					base.Background = OwningGrid.SelectionBackground;
					return;
				}
				// 這樣才會把顏色蓋過去啊~
				base.Background = OldBackground;
				this.HiddenBottomLine = false;
			}
			else
			{
				base.Background = OldBackground;
			}
		}


		#region Event Handlers

		private void TendGridCell_MouseEnter(object sender, MouseEventArgs e)
		{
			if (OwningRow != null)
			{
				// Takes the row's shared mouse-over index for this cell.
				IsMouseOver = true;
			}
		}

		private void TendGridCell_MouseLeave(object sender, MouseEventArgs e)
		{
			if (OwningRow != null)
			{
				IsMouseOver = false;
			}
		}

		private void TendGridCell_MouseMove(object sender, MouseEventArgs e)
		{
			if (bMouseDown)
			{
				// Passes this cell's column index and row slot to the grid; it assumes a grid and
				// row are attached whenever a press was recorded.
				OwningGrid.ProcessFreeSelction(ColumnIndex, OwningRow.Slot, false);
			}
			bMouseDown = false;
		}


		private void TendGridCell_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Recorded before any checks, so a press on an unattached cell still arms the next
			// MouseMove.
			bMouseDown = true;

			// Updates current state to this cell
			if (OwningGrid != null)
			{
				// The grid is focused only when the press is still unhandled and the grid is a tab
				// stop.
				if (e.Handled == false && OwningGrid.IsTabStop)
				{
					OwningGrid.Focus();
				}
				if (OwningRow != null)
				{
					if (OwningRow.IsTotalSummaryRow == true)
					{
						// Presses on summary rows go no further than focusing the grid.
						return;
					}
					// Passes whether the press was still unhandled, and stores the grid's answer
					// as the event's Handled flag. The grid's UpdatedStateOnMouseLeftButtonDown is
					// then set to true.
					e.Handled = OwningGrid.UpdateStateOnMouseLeftButtonDown(e, ColumnIndex, OwningRow.Slot, !e.Handled);
					OwningGrid.UpdatedStateOnMouseLeftButtonDown = true;
				}
			}
		}

		#endregion Event Handlers

		private void EnsureTextAlinment()
		{
			var textBlock = Content as TextBlock;
			var textAlignment = TextAlignment;
			// Justify is shown as Left in cell content; content that is neither a TextBlock nor a
			// TextBox keeps its own alignment.
			if (textAlignment == TextAlignment.Justify)
			{
				textAlignment = TextAlignment.Left;
			}
			if (textBlock != null)
			{
				textBlock.TextAlignment = textAlignment;
			}
			var textBox = Content as TextBox;
			if (textBox != null)
			{
				textBox.TextAlignment = textAlignment;
			}
		}
		/// <summary>
		/// Lets internal callers reach the template's right grid-line rectangle; it is null until
		/// OnApplyTemplate finds it.
		/// </summary>
		internal class InternalTestHook
		{
			private TendGridCell _cell;

			internal InternalTestHook(TendGridCell cell)
			{
				_cell = cell;
			}

			internal Rectangle RightGridLine
			{
				get
				{
					return _cell._rightGridLine;
				}
			}
		}

		/// <summary>
		/// Created on first access and cached in _testHook.
		/// </summary>
		internal TendGridCell.InternalTestHook TestHook
		{
			get
			{
				if (_testHook == null)
				{
					_testHook = new InternalTestHook(this);
				}
				return _testHook;
			}
		}

		protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
		{
			if (OwningGrid != null)
			{
				// Tells the grid that a cell handled the right-button release and which column it
				// was in, before the base method raises the event.
				OwningGrid.rightButtonUpEventHandledOnColumnHeaderOrCell = true;
				OwningGrid.RightButtonClickedColumn = OwningColumn;
			}
			base.OnMouseRightButtonUp(e);
		}

		protected override void OnMouseEnter(MouseEventArgs e)
		{
			base.OnMouseEnter(e);

			// 置頂功能的樣式和顯示 -20150429
			if (_floatButtonNotice != null && OwningColumn != null && OwningColumn.CellFloatingButtonStyle != null)
			{
				// Each button is styled from the column on every enter and shown only if content
				// is a TextBlock with non-empty text and its matching UTU flag is Visible; every
				// other case collapses it.
				_floatButtonNotice.Style = OwningColumn.CellFloatingButtonStyle;

				if (Content != null)
				{
					TextBlock t = Content as TextBlock;
					if (t != null)
					{
						if (!string.IsNullOrEmpty(t.Text))
						{
							if (UTUNoticeBtnVisible == Visibility.Visible)
							{
								_floatButtonNotice.Visibility = Visibility.Visible;
							}
							else
							{
								_floatButtonNotice.Visibility = Visibility.Collapsed;
							}
						}
						else
						{
							_floatButtonNotice.Visibility = Visibility.Collapsed;
						}
					}
					else
					{
						_floatButtonNotice.Visibility = Visibility.Collapsed;
					}
				}
				else
				{
					_floatButtonNotice.Visibility = Visibility.Collapsed;
				}
			}

			// 討論區 -20150429
			if (_floatButtonDiscuss != null && OwningColumn != null && OwningColumn.CellFloatingButtonStyle != null)
			{
				// Same rule as the notice button, checked against UTUDiscussBtnVisible.
				_floatButtonDiscuss.Style = OwningColumn.CellFloatingButtonStyle;
				if (Content != null)
				{
					TextBlock t = Content as TextBlock;
					if (t != null)
					{
						if (!string.IsNullOrEmpty(t.Text))
						{
							if (UTUDiscussBtnVisible == Visibility.Visible)
							{
								_floatButtonDiscuss.Visibility = Visibility.Visible;
							}
							else
							{
								_floatButtonDiscuss.Visibility = Visibility.Collapsed;
							}
						}
						else
						{
							_floatButtonDiscuss.Visibility = Visibility.Collapsed;
						}
					}
					else
					{
						_floatButtonDiscuss.Visibility = Visibility.Collapsed;
					}
				}
				else
				{
					_floatButtonDiscuss.Visibility = Visibility.Collapsed;
				}
			}
		}


		protected override void OnMouseLeave(MouseEventArgs e)
		{
			base.OnMouseLeave(e);

			// Both buttons are collapsed on leave whatever their state, so they appear only while
			// the pointer is over the cell.
			if (_floatButtonNotice != null)
			{
				_floatButtonNotice.Visibility = Visibility.Collapsed;
			}

			if (_floatButtonDiscuss != null)
			{
				_floatButtonDiscuss.Visibility = Visibility.Collapsed;
			}
		}


		#endregion Privates
	}
}
