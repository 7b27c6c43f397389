using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ELRIVEL.Controls.Primitives;

namespace ELRIVEL.Controls
{
    /// <summary>
    /// One column of a TendGrid: its key into the rows, header, width, styles, and the virtuals
    /// that build a cell's display and editing elements.
    /// </summary>
    public class TendGridColumn : DependencyObject
    {
        internal const double DefaultMinWidth = 20d;

        public static readonly DependencyProperty TotalSummaryTextProperty =
            DependencyProperty.Register("TotalSummaryText", typeof(object), typeof(TendGridColumn), new PropertyMetadata(null));

        private object _header;
        private TendGridColumnHeader _headerCell;
        private Visibility _visibility = Visibility.Visible;
        private TendGridLength _width = TendGridLength.Auto;
        private double _desiredWidth;
        private Style _cellStyle;
        private string _bindingPath;
        private List<string> _bindingPaths = new List<string>();
        private Binding _noneTextBinding;

        public TendGridColumn()
        {
            this.Index = -1;
            this.DisplayIndex = -1;
            this.UTUButtonStyle = UTUButtonStyleEnum.NONE;
            this.RowLayoutHeaderPos = TitlePosition.Default;
        }

        /// <summary>Position in the grid's Columns; -1 while the column is in no grid.</summary>
        public int Index { get; internal set; }

        public int DisplayIndex { get; set; }

        /// <summary>The key of the column's values in each RowData.</summary>
        public string key { get; set; }

        public object Header
        {
            get { return _header; }
            set
            {
                _header = value;
                if (_headerCell != null)
                    _headerCell.Content = value;
            }
        }

        internal TendGridColumnHeader HeaderCell
        {
            get
            {
                if (_headerCell == null)
                {
                    _headerCell = CreateHeader();
                }
                return _headerCell;
            }
        }

        internal virtual TendGridColumnHeader CreateHeader()
        {
            TendGridColumnHeader header = new TendGridColumnHeader();
            header.OwningColumn = this;
            header.Content = this.Header;
            return header;
        }

        public TendGrid OwningGrid { get; internal set; }

        public Visibility Visibility
        {
            get { return _visibility; }
            set
            {
                if (_visibility != value)
                {
                    _visibility = value;
                    if (_headerCell != null)
                        _headerCell.Visibility = value;
                    if (this.OwningGrid != null)
                    {
                        foreach (TendGridCell cell in this.OwningGrid.GetCellsOfColumn(this))
                            cell.Visibility = value;
                        this.OwningGrid.OnColumnLayoutChanged();
                    }
                }
            }
        }

        /// <summary>Columns before the grid's FrozenColumnCount stay put when it scrolls sideways.</summary>
        public bool IsFrozen
        {
            get { return this.OwningGrid != null && this.DisplayIndex >= 0 && this.DisplayIndex < this.OwningGrid.FrozenColumnCount; }
        }

        public TendGridLength Width
        {
            get { return _width; }
            set
            {
                _width = value;
                if (this.OwningGrid != null)
                    this.OwningGrid.OnColumnLayoutChanged();
            }
        }

        public TendGridLength EffectiveWidth
        {
            get { return _width; }
        }

        public double MinWidth { get; set; }

        public double MaxWidth { get; set; } = double.PositiveInfinity;

        /// <summary>
        /// The width the cells and header asked for when the column sizes to its content. A
        /// larger value makes the grid lay out again.
        /// </summary>
        public double DesiredWidth
        {
            get { return _desiredWidth; }
            set
            {
                if (_desiredWidth != value)
                {
                    _desiredWidth = value;
                    if (!_width.IsAbsolute && this.OwningGrid != null)
                        this.OwningGrid.OnColumnLayoutChanged();
                }
            }
        }

        public double ActualWidth
        {
            get
            {
                double min = Math.Max(this.MinWidth, DefaultMinWidth);
                double w = _width.IsAbsolute ? _width.Value : Math.Max(_desiredWidth, min);
                return Math.Min(w, this.ActualMaxWidth);
            }
        }

        public double ActualMaxWidth
        {
            get { return this.MaxWidth; }
        }

        public Style CellStyle
        {
            get { return _cellStyle; }
            set
            {
                Style previous = _cellStyle;
                _cellStyle = value;
                if (this.OwningGrid != null && previous != value)
                {
                    foreach (TendGridCell cell in this.OwningGrid.GetCellsOfColumn(this))
                        cell.EnsureStyle(previous);
                }
            }
        }

        public Style CellFloatingButtonStyle { get; set; }

        public UTUButtonStyleEnum UTUButtonStyle { get; set; }

        /// <summary>Equal neighbouring values of this column are shown as one merged cell.</summary>
        public bool AutoMerge { get; set; }

        /// <summary>The data source's name for the column's values (defaults to the key).</summary>
        public string BindingPath
        {
            get { return string.IsNullOrEmpty(_bindingPath) ? this.key : _bindingPath; }
            set
            {
                _bindingPath = value;
                _bindingPaths.Clear();
                if (!string.IsNullOrEmpty(value))
                    _bindingPaths.Add(value);
            }
        }

        /// <summary>The paths the column reads; empty for a column bound to nothing.</summary>
        public IList<string> BindingPaths
        {
            get
            {
                if (_bindingPaths.Count == 0 && !string.IsNullOrEmpty(this.key) && this is TendGridBoundColumn)
                    _bindingPaths.Add(this.key);
                return _bindingPaths;
            }
        }

        /// <summary>A binding that shows nothing: merged cells below the first use it.</summary>
        public Binding NoneTextBinding
        {
            get
            {
                if (_noneTextBinding == null)
                    _noneTextBinding = new Binding { Source = string.Empty, Mode = BindingMode.OneTime };
                return _noneTextBinding;
            }
        }

        public TotalSummaryMode AutoGeneralTotalSummary { get; set; }

        /// <summary>The text of this column's cell in the total summary row.</summary>
        public object TotalSummaryText
        {
            get { return GetValue(TotalSummaryTextProperty); }
            set { SetValue(TotalSummaryTextProperty, value); }
        }

        public Style RowLayoutHeaderTextStyle { get; set; }
        public Style RowLayoutHeaderBorderStyle { get; set; }
        public Style RowLayoutCellBorderStyle { get; set; }
        public TitlePosition RowLayoutHeaderPos { get; set; }

        public virtual bool IsReadOnly { get; set; }

        /// <summary>A new, empty column of the same type as the one given.</summary>
        public static TendGridColumn AddNewTendGridColumn(TendGridColumn column)
        {
            return (TendGridColumn)Activator.CreateInstance(column.GetType());
        }

        /// <summary>Copies the settings of another column onto this one.</summary>
        public void SetPropertyValue(TendGridColumn source)
        {
            this.key = source.key;
            this.Header = source.Header;
            this.Width = source.Width;
            this.MinWidth = source.MinWidth;
            this.MaxWidth = source.MaxWidth;
            this.Visibility = source.Visibility;
            this.CellStyle = source.CellStyle;
            this.CellFloatingButtonStyle = source.CellFloatingButtonStyle;
            this.UTUButtonStyle = source.UTUButtonStyle;
            this.AutoMerge = source.AutoMerge;
            this._bindingPath = source._bindingPath;
            this._bindingPaths = new List<string>(source._bindingPaths);
            this.AutoGeneralTotalSummary = source.AutoGeneralTotalSummary;
            this.IsReadOnly = source.IsReadOnly;
            this.RowLayoutHeaderTextStyle = source.RowLayoutHeaderTextStyle;
            this.RowLayoutHeaderBorderStyle = source.RowLayoutHeaderBorderStyle;
            this.RowLayoutCellBorderStyle = source.RowLayoutCellBorderStyle;
            this.RowLayoutHeaderPos = source.RowLayoutHeaderPos;
            TendGridBoundColumn bound = this as TendGridBoundColumn;
            TendGridBoundColumn sourceBound = source as TendGridBoundColumn;
            if (bound != null && sourceBound != null)
            {
                bound.FormatString = sourceBound.FormatString;
                bound.TypeString = sourceBound.TypeString;
                bound.WithHiddenData = sourceBound.WithHiddenData;
            }
        }

        /// <summary>
        /// Tells the column's cells in the loaded rows that a display property changed.
        /// </summary>
        protected void NotifyPropertyChanged(string propertyName)
        {
            if (this.OwningGrid == null)
                return;
            foreach (TendGridCell cell in this.OwningGrid.GetCellsOfColumn(this))
            {
                FrameworkElement element = cell.Content as FrameworkElement;
                if (element != null)
                    RefreshCellContent(element, propertyName);
            }
        }

        #region Cell element virtuals

        protected virtual FrameworkElement GenerateElement(TendGridCell cell, object dataItem)
        {
            return null;
        }

        protected virtual FrameworkElement GenerateEditingElement(TendGridCell cell, object dataItem)
        {
            return null;
        }

        protected virtual object PrepareCellForEdit(FrameworkElement editingElement, RoutedEventArgs editingEventArgs)
        {
            return null;
        }

        protected virtual void CancelCellEdit(FrameworkElement editingElement, object uneditedValue)
        {
        }

        protected virtual object EnsureCellEdit(FrameworkElement editedElement)
        {
            return null;
        }

        protected internal virtual void RefreshCellContent(FrameworkElement element, string propertyName)
        {
        }

        /// <summary>The hidden value an editor holds; by default the old one is kept.</summary>
        protected internal virtual object GetCellHiddenData(FrameworkElement editingElement, object OldHidden)
        {
            return OldHidden;
        }

        internal FrameworkElement GenerateElementInternal(TendGridCell cell, object dataItem)
        {
            return GenerateElement(cell, dataItem);
        }

        internal FrameworkElement GenerateEditingElementInternal(TendGridCell cell, object dataItem)
        {
            return GenerateEditingElement(cell, dataItem);
        }

        internal object PrepareCellForEditInternal(FrameworkElement editingElement, RoutedEventArgs editingEventArgs)
        {
            return PrepareCellForEdit(editingElement, editingEventArgs);
        }

        internal void CancelCellEditInternal(FrameworkElement editingElement, object uneditedValue)
        {
            CancelCellEdit(editingElement, uneditedValue);
        }

        internal object EnsureCellEditInternal(FrameworkElement editedElement)
        {
            return EnsureCellEdit(editedElement);
        }

        #endregion
    }

    /// <summary>
    /// A column whose cells show one value of the row, found by the column's key.
    /// </summary>
    public class TendGridBoundColumn : TendGridColumn
    {
        private Binding _binding;
        private Binding _noFormatBinding;
        private string _formatString;
        private string _typeString;

        public TendGridBoundColumn()
        {
            this.BindingTarget = TextBox.TextProperty;
        }

        /// <summary>
        /// The display binding: the whole row through TendGridRowConverter, which reads the
        /// column's value and applies FormatString. Built from the key unless one is given.
        /// </summary>
        public Binding Binding
        {
            get
            {
                if (_binding == null && !string.IsNullOrEmpty(this.key))
                {
                    _binding = new Binding("Instance");
                    _binding.Mode = BindingMode.OneWay;
                    _binding.Converter = new TendGridRowConverter { OwnerGrid = this.OwningGrid };
                    _binding.ConverterParameter = BindingInfos();
                    // WPF hands a converter's result to a text property only as a string.
                    _binding.StringFormat = "{0}";
                }
                return _binding;
            }
            set { _binding = value; }
        }

        /// <summary>The raw value of the column, for the editors (TendGridRawViewConverter).</summary>
        public BindingBase NoFormatBinding
        {
            get
            {
                if (_noFormatBinding == null && !string.IsNullOrEmpty(this.key))
                {
                    _noFormatBinding = new Binding("Instance");
                    _noFormatBinding.Mode = BindingMode.OneWay;
                    _noFormatBinding.Converter = new TendGridRawViewConverter { OwnerGrid = this.OwningGrid };
                    _noFormatBinding.ConverterParameter = BindingInfos();
                    _noFormatBinding.StringFormat = "{0}";
                }
                return _noFormatBinding;
            }
        }

        /// <summary>The editor's property that NoFormatBinding fills.</summary>
        public DependencyProperty BindingTarget { get; set; }

        /// <summary>The column keeps a hidden value under key + "___value" besides its text.</summary>
        public bool WithHiddenData { get; set; }

        public string FormatString
        {
            get { return _formatString; }
            set { _formatString = value; ResetBindings(); }
        }

        /// <summary>The type the value is converted to before formatting ("Decimal", "DateTime"...).</summary>
        public string TypeString
        {
            get { return _typeString; }
            set { _typeString = value; ResetBindings(); }
        }

        internal void ResetBindings()
        {
            _binding = null;
            _noFormatBinding = null;
        }

        private IDictionary<string, string> BindingInfos()
        {
            Dictionary<string, string> infos = new Dictionary<string, string>();
            infos["BindingPath"] = this.BindingPath ?? string.Empty;
            infos["FormatString"] = this.FormatString ?? string.Empty;
            infos["TypeString"] = this.TypeString ?? string.Empty;
            infos["columnKey"] = this.key ?? string.Empty;
            return infos;
        }

        /// <summary>Wraps the text when the grid grows rows to their content.</summary>
        protected void BindTextWrappintProperty(TextBlock textBlock, DependencyProperty textWrappingProperty)
        {
            bool wrap = this.OwningGrid != null && this.OwningGrid.AutoRowHeight;
            textBlock.SetValue(textWrappingProperty, wrap ? TextWrapping.Wrap : TextWrapping.NoWrap);
        }
    }

    /// <summary>
    /// A column of text: a TextBlock to show, a TextBox to edit.
    /// </summary>
    public class TendGridTextColumn : TendGridBoundColumn
    {
        protected override FrameworkElement GenerateElement(TendGridCell cell, object dataItem)
        {
            TextBlock textBlock = new TextBlock();
            textBlock.Margin = new Thickness(4);
            textBlock.VerticalAlignment = VerticalAlignment.Center;
            if (this.Binding != null)
            {
                textBlock.SetBinding(TextBlock.TextProperty, this.Binding);
                cell.RealTextBinding = this.Binding;
            }
            BindTextWrappintProperty(textBlock, TextBlock.TextWrappingProperty);
            return textBlock;
        }

        protected override FrameworkElement GenerateEditingElement(TendGridCell cell, object dataItem)
        {
            TextBox textBox = new TextBox();
            textBox.VerticalAlignment = VerticalAlignment.Stretch;
            textBox.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            RowData row = dataItem as RowData;
            if (row != null && !string.IsNullOrEmpty(this.key))
            {
                object value = row[this.key];
                textBox.Text = value == null ? string.Empty : value.ToString();
            }
            return textBox;
        }

        protected override object PrepareCellForEdit(FrameworkElement editingElement, RoutedEventArgs editingEventArgs)
        {
            TextBox textBox = editingElement as TextBox;
            if (textBox == null)
                return null;
            string uneditedText = textBox.Text ?? string.Empty;
            textBox.SelectAll();
            return uneditedText;
        }

        protected override void CancelCellEdit(FrameworkElement editingElement, object uneditedValue)
        {
            TextBox textBox = editingElement as TextBox;
            if (textBox != null)
                textBox.Text = uneditedValue as string ?? string.Empty;
        }

        protected override object EnsureCellEdit(FrameworkElement editedElement)
        {
            TextBox textBox = editedElement as TextBox;
            return textBox != null ? textBox.Text : null;
        }
    }

    /// <summary>
    /// The blank column that fills the width right of the last column.
    /// </summary>
    internal class TendGridFillerColumn : TendGridColumn
    {
        public TendGridFillerColumn(TendGrid owningGrid)
        {
            this.OwningGrid = owningGrid;
            this.IsReadOnly = true;
        }

        public double FillerWidth { get; set; }

        /// <summary>Extra width to cover when the columns are scrolled sideways.</summary>
        public double ExtendFillerWidth { get; set; }

        /// <summary>The width the filler cells take, scrolled part included.</summary>
        public double KeepScrollFillerWidth { get; set; }

        /// <summary>The filler's header is in the headers presenter.</summary>
        public bool IsRepresented { get; set; }

        public bool IsActive
        {
            get { return this.FillerWidth > 0; }
        }
    }
}
