using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Data;
using System.Windows.Media;
using ELRIVEL.Controls.Primitives;
using System.ComponentModel;

namespace ELRIVEL.Controls
{
    /// <summary>
    /// Specifies the display and editing of the cells in a TendGridColumn that 
    /// are bound to values in the TendGridDataSource.
    /// </summary>
    [StyleTypedPropertyAttribute(Property = "ElementStyle", StyleTargetType = typeof(TextBlock))]
    [StyleTypedPropertyAttribute(Property = "EditingElementStyle", StyleTargetType = typeof(System.Windows.Controls.Primitives.Popup))]
    public class TendGridCustomButtonColumn : TendGridBoundColumn
    {
        #region constructor

        /// <summary>
        /// Create a new instance of the TendGridCustomButtonColumn class.
        /// </summary>
        public TendGridCustomButtonColumn()
        {
            // Cells of this column carry a hidden value alongside the displayed text, so the grid
            // keeps that hidden data for every row.
            WithHiddenData = true;
        }

        #endregion // constructor

        #region public API property

        private TendGridCustomButton _customButtonBox = null;
        /// <summary>
        /// Single editor instance shared by every cell of this column; it stays null until the
        /// first edit.
        /// </summary>
        public TendGridCustomButton CustomButtonBox
        {
            get { return _customButtonBox; }
        }

        /// <summary>
        /// Gets or sets the font family for the font to be used for displaying 
        /// the cell text and for editing in the TextBox control, if an edit style 
        /// is used.
        /// </summary>
        public System.Windows.Media.FontFamily FontFamily
        {
            get
            {
                return (System.Windows.Media.FontFamily)GetValue(FontFamilyProperty);
            }
            set
            {
                SetValue(FontFamilyProperty, value);
            }
        }

        private static void OnFontFamilyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TendGridCustomButtonColumn column = (TendGridCustomButtonColumn)d;
            column.NotifyPropertyChanged(TendGridTEXTCOLUMN_fontFamilyName);
        }

        private double? _fontSize;
        /// <summary>
        /// Gets or sets the font size for the text.
        /// </summary>
        [DefaultValue(double.NaN)]
        public double FontSize
        {
            get
            {
                // NaN stands for "not set"; SetTextFontSize then clears the local value so the
                // inherited size applies.
                return _fontSize ?? double.NaN;
            }
            set
            {
                // The HasValue test makes the first assignment always notify, even when the value
                // equals the NaN default.
                if (_fontSize != value || !_fontSize.HasValue)
                {
                    _fontSize = value;
                    NotifyPropertyChanged(TendGridTEXTCOLUMN_fontSizeName);
                }
            }
        }

        private FontStyle? _fontStyle;
        /// <summary>
        /// Gets or sets a value that specifies whether the font for the text is 
        /// a system default font or a custom font.
        /// </summary>
        public FontStyle FontStyle
        {
            get
            {
                return _fontStyle ?? FontStyles.Normal;
            }
            set
            {
                // The first assignment always raises a notification, even if it equals
                // FontStyles.Normal, because no value was stored yet.
                if (!_fontStyle.HasValue || (_fontStyle ?? default(FontStyle)) != value)
                {
                    _fontStyle = value;
                    NotifyPropertyChanged(TendGridTEXTCOLUMN_fontStyleName);
                }
            }
        }

        private FontWeight? _fontWeight;
        /// <summary>
        /// Gets or sets the font weight for the text in a cell.
        /// </summary>
        public FontWeight FontWeight
        {
            get
            {
                return _fontWeight ?? FontWeights.Normal;
            }
            set
            {
                // As with FontStyle, the first assignment always notifies, even when it is
                // FontWeights.Normal.
                if (!_fontWeight.HasValue || (_fontWeight ?? default(FontWeight)) != value)
                {
                    _fontWeight = value;
                    NotifyPropertyChanged(TendGridTEXTCOLUMN_fontWeightName);
                }
            }
        }

        Brush _foreground;
        /// <summary>
        /// Gets or sets the brush for column text, edit text, and handle 
        /// color.
        /// </summary>
        public Brush Foreground
        {
            get
            {
                return _foreground;
            }
            set
            {
                if (_foreground != value)
                {
                    _foreground = value;
                    NotifyPropertyChanged(TendGridTEXTCOLUMN_foregroundName);
                }
            }
        }
        #endregion //public API property

        #region TendGrid cell event handling
        /// <summary>
        /// Returns the current contents in a form suitable for storage in the 
        /// binding source.
        /// </summary>
        /// <param name="editedElement">
        /// Element that the column has generated for editing.
        /// </param>
        /// <returns>
        /// The current text of the custom button editor, or the empty string 
        /// if it is null or empty.
        /// </returns>
        protected override object EnsureCellEdit(FrameworkElement editedElement)
        {
            // Reads the shared editor, not editedElement, so it relies on GenerateEditingElement
            // having run first.
            if (!string.IsNullOrEmpty(_currentCustomButton.Text))
            {
                return _currentCustomButton.Text;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Handles updates to the binding source.  
        /// </summary>
        /// <param name="editingElement">
        /// The editing element to be updated in some manner.
        /// </param>
        /// <param name="uneditedValue">
        /// The previous value to restore.
        /// </param>
        protected override void CancelCellEdit(FrameworkElement editingElement, object uneditedValue)
        {
            // The editing element built by this column is a TendGridCustomButton, not a TextBox,
            // so this branch is reached only for a TextBox passed in from elsewhere.
            TextBox textBox = editingElement as TextBox;
            if (textBox != null)
            {
                string uneditedString = uneditedValue as string;
                textBox.Text = uneditedString ?? string.Empty;
            }
        }
        #endregion // TendGrid cell event handling


        /// <summary>
        /// Writes into the shared editor; a null value becomes the empty string so the text box
        /// never holds null.
        /// </summary>
        public void SetCurrentCellValue(object value)
        {
            if (value != null)
            {
                _currentCustomButton.Text = value.ToString();
            }
            else
            {
                _currentCustomButton.Text = "";
            }
        }


        /// <summary>
        /// Moves focus back to the grid after the popup closes so keyboard input reaches the grid
        /// again.
        /// </summary>
        public virtual void ClosePopup()
        {
            _currentCustomButton.ClosePopup();
            OwningGrid.Focus();
        }

        /// <summary>
        /// Popup content that a derived class assigns in setInnerControl before the editor takes it
        /// over.
        /// </summary>
        public FrameworkElement innerPopupControl { get; set; }

        private Shape _buttonGraph = null;
        public Shape ButtonGraph
        {
            get { return _buttonGraph; }
            set
            {
                _buttonGraph = value;
            }
        }

        public object cellContent { get; set; }

        protected override FrameworkElement GenerateEditingElement(TendGridCell cell, object dataItem)
        {

            // Converts the row's slot to the data row index that GetString and GetData take.
            int slot = cell.OwningGrid.RowIndexFromSlot(cell.OwningRow.Slot);
            int columnIndex = cell.OwningColumn.Index;
            string currentContent = cell.OwningGrid.GetString(slot, columnIndex);
            cellContent = cell.OwningGrid.GetData(slot, columnIndex);
            // Remembered so that the button-click handler can find the row being edited.
            _currentCell = cell;

            // The editor is built and wired only once; later edits reuse it and refresh only its
            // text, so the handlers are not attached twice.
            if (_customButtonBox == null)
            {
                TendGridCustomButton editingElement = new TendGridCustomButton();
                editingElement.VerticalAlignment = VerticalAlignment.Stretch;
                editingElement.Text = currentContent;
                editingElement.cellHeight = cell.ActualHeight;
                this._currentCustomButton = editingElement;
                if (_buttonGraph != null)
                {
                    _currentCustomButton.ButtonGraph = _buttonGraph;
                }

                // The derived class's hook must run before InnerControl is assigned, or the popup
                // would get the old or a null control.
                setInnerControl();
                _currentCustomButton.InnerControl = innerPopupControl;
                this._currentCustomButton.PopupClosed += new EventHandler<EventArgs>(_currentCustomButton_PopupClosed);
                this._currentCustomButton.MouseClickEvent += new EventHandler(_currentCustomButton_mouseClickEvent);
                _currentCustomButton.TextboxLostFocus += delegate(object sender, EventArgs e) {
                };
                _customButtonBox = editingElement;
            }
            else
            {
                _customButtonBox.Text = currentContent;
            }

            return _customButtonBox;
        }

        private void _currentCustomButton_PopupClosed(object sender, EventArgs e)
        {
            ClosePopup();
        }



        /// <summary>
        /// Override to build innerPopupControl; the base version leaves it unchanged.
        /// </summary>
        protected virtual void setInnerControl()
        {
        }

        void _currentCustomButton_mouseClickEvent(object sender, EventArgs e)
        {
            // Looks up the value of this column in the row currently being edited, using this
            // column's Index.
            int slot = _currentCell.OwningGrid.RowIndexFromSlot(_currentCell.OwningRow.Slot);
            object rowContent = _currentCell.OwningGrid.GetData(slot, this.Index);
            RaiseDropingColumnEvent(rowContent, slot);
        }

        /// <summary>
        /// Event data for a button click: the row's value for this column and its row index. A handler
        /// may set Content to replace the editor text.
        /// </summary>
        public class DropColumnArgs : EventArgs
        {
            private object _rowContent;
            private int _rowIndex;

            public DropColumnArgs(object content, int rowIndex)
            {
                this._rowContent = content;
                this._rowIndex = rowIndex;
            }

            public object RowContent
            {
                get { return _rowContent; }
                set { _rowContent = value; }
            }

            public int RowIndex
            {
                get { return _rowIndex; }
                set { _rowIndex = value; }
            }

            public object Content { get; set; }


        }

        public event EventHandler<DropColumnArgs> DropingColumnEvent;
        /// <summary>
        /// Raises the event, then copies any Content a handler supplied into the editor. A null
        /// Content leaves the text unchanged.
        /// </summary>
        public void RaiseDropingColumnEvent(object content, int rowIndex)
        {
            EventHandler<DropColumnArgs> handler = this.DropingColumnEvent;

            if (handler != null)
            {
                DropColumnArgs args = new DropColumnArgs(content, rowIndex);
                handler(this, args);

                if (args.Content != null)
                {
                    _currentCustomButton.Text = args.Content.ToString();
                }
            }
        }



        /// <summary>
        /// Generates the element that is displayed within the display mode of 
        /// a TendGridCell (in a read-only state, as opposed to in an editable 
        /// state).
        /// </summary>
        /// <param name="cell">
        /// A TendGridCell that must display the desired content.  This method 
        /// generally does not attach the element to the TendGridCell.
        /// </param>
        /// <param name="dataItem">
        /// Data item representing the row.  This parameter is generally only 
        /// used if your class requires it for initializing the element.
        /// </param>
        /// <returns>
        /// Element that is bound to the relevant data from the selected item's 
        /// corresponding entry of the ItemsSource property.
        /// </returns>
        protected override FrameworkElement GenerateElement(TendGridCell cell, object dataItem)
        {
            TextBlock textBlock = new TextBlock();
            textBlock.Margin = new Thickness(4);
            textBlock.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            if (_fontSize.HasValue)
            {
                textBlock.FontSize = _fontSize.Value;
            }
            if (_fontStyle.HasValue)
            {
                textBlock.FontStyle = _fontStyle.Value;
            }
            if (_fontWeight.HasValue)
            {
                textBlock.FontWeight = _fontWeight.Value;
            }
            if (_foreground != null)
            {
                textBlock.Foreground = _foreground;
            }

            // The binding is applied whenever the control is not in a design tool, even if Binding
            // is null, and in a design tool only when a binding exists.
            if (Binding != null || !DesignerProperties.IsInDesignTool)
            {
                textBlock.SetBinding(TextBlock.TextProperty, Binding);
                // Keeps the binding on the cell so the cell can reach the real text binding later.
                cell.RealTextBinding = Binding;
            }

            return textBlock;
        }

        /// <summary>
        /// Resets an editing element in preparation for inline edits.
        /// </summary>
        /// <param name="editingElement">
        /// The element created previously by GenerateEditingElement, and the 
        /// element that currently serves as the cell's in-place editor.
        /// </param>
        /// <param name="editingEventArgs">
        /// The event that originally triggered the cell edit, which might be a 
        /// double-click for example.  The editing event data might affect the 
        /// way the edit is prepared.
        /// </param>
        /// <returns>
        /// Unedited value, which needed for cancellation.
        /// </returns>
        protected override object PrepareCellForEdit(FrameworkElement editingElement, RoutedEventArgs editingEventArgs)
        {
            TendGridCustomButton editingElementButton = editingElement as TendGridCustomButton;
            string currentText = string.Empty;
            if (editingElementButton != null)
            {
                TextBox editingElementText = editingElementButton.InputTextBox;
                currentText = editingElementText.Text;
                // Caret positions for selection: F2 puts the caret at the end, other triggers
                // select the whole range 0..length.
                int textLength = currentText.Length;

                System.Windows.Input.KeyEventArgs keyArgs = editingEventArgs as System.Windows.Input.KeyEventArgs;
                if (keyArgs != null && keyArgs.Key == System.Windows.Input.Key.F2)
                {
                    editingElementText.Select(textLength, textLength);
                }
                else
                {
                    System.Windows.Input.TextCompositionEventArgs textArgs = editingEventArgs as System.Windows.Input.TextCompositionEventArgs;
                    if (textArgs != null)
                    {
                        // Replace any existing content with the text provided.
                        editingElementText.Text = textArgs.Text;
                        editingElementText.SelectionStart = editingElementText.Text.Length;
                    }
                    else
                    {
                        // Select all of the text preexisting text in the cell.
                        editingElementText.Select(0, textLength);
                    }
                }
            }
            // Always returns empty, so cancelling hands an empty string to CancelCellEdit instead
            // of the prior text.
            return string.Empty;
        }

        /// <summary>
        /// Recomputes and sets the cell content to appropriately reflect a 
        /// change in one of the column properties related specifically to the 
        /// cell content, such as the FontSize.
        /// </summary>
        /// <param name="element">
        /// The element whose content is to be refreshed.  This might be an 
        /// editing or a non-editing element.
        /// </param>
        /// <param name="propertyName">
        /// An optional property name.  When implemented, this string can allow 
        /// implementations to refresh only a subset of their properties, based 
        /// on the property that triggered the change.
        /// </param>
        protected internal override void RefreshCellContent(FrameworkElement element, string propertyName)
        {
            // Only a TextBlock (display) or a TextBox (editing) can be refreshed; any other
            // element throws.
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            TextBox textEditingElement = element as TextBox;
            if (textEditingElement == null)
            {
                TextBlock textElement = element as TextBlock;
                if (textElement == null)
                {
                    throw TendGridError.TendGrid.ValueIsNotAnInstanceOfEitherOr("element", typeof(TextBox), typeof(TextBlock));
                }

                // When a single property name matches, only that property is updated. Any other
                // name, including null, reapplies all of them.
                if (propertyName == TendGridTEXTCOLUMN_fontFamilyName)
                {
                    textElement.FontFamily = FontFamily;
                    return;
                }

                if (propertyName == TendGridTEXTCOLUMN_fontSizeName)
                {
                    SetTextFontSize(textElement, TextBlock.FontSizeProperty);
                    return;
                }
                if (propertyName == TendGridTEXTCOLUMN_fontStyleName)
                {
                    textElement.FontStyle = FontStyle;
                    return;
                }
                if (propertyName == TendGridTEXTCOLUMN_fontWeightName)
                {
                    textElement.FontWeight = FontWeight;
                    return;
                }
                if (propertyName == TendGridTEXTCOLUMN_foregroundName)
                {
                    textElement.Foreground = Foreground;
                    return;
                }

                // Apply all editing settings.
                if (FontFamily != null)
                {
                    textElement.FontFamily = FontFamily;
                }
                SetTextFontSize(textElement, TextBlock.FontSizeProperty);

                textElement.FontStyle = FontStyle;
                textElement.FontWeight = FontWeight;

                if (Foreground != null)
                {
                    textElement.Foreground = Foreground;
                }

                return;
            }

            if (propertyName == TendGridTEXTCOLUMN_fontFamilyName)
            {
                textEditingElement.FontFamily = FontFamily;
                return;
            }
            if (propertyName == TendGridTEXTCOLUMN_fontSizeName)
            {
                SetTextFontSize(textEditingElement, TextBox.FontSizeProperty);
                return;
            }
            if (propertyName == TendGridTEXTCOLUMN_fontStyleName)
            {
                textEditingElement.FontStyle = FontStyle;
                return;
            }
            if (propertyName == TendGridTEXTCOLUMN_fontWeightName)
            {
                textEditingElement.FontWeight = FontWeight;
                return;
            }
            if (propertyName == TendGridTEXTCOLUMN_foregroundName)
            {
                textEditingElement.Foreground = Foreground;
                return;
            }

            // Apply all editing settings.
            if (FontFamily != null)
            {
                textEditingElement.FontFamily = FontFamily;
            }
            SetTextFontSize(textEditingElement, TextBox.FontSizeProperty);

            textEditingElement.FontStyle = FontStyle;
            textEditingElement.FontWeight = FontWeight;

            if (Foreground != null)
            {
                textEditingElement.Foreground = Foreground;
            }
        }

        /// <summary>
        /// A NaN FontSize clears the local value instead of setting it; setting NaN would not be a
        /// valid font size.
        /// </summary>
        private void SetTextFontSize(DependencyObject textElement, DependencyProperty fontSizeProperty)
        {
            double fontSize = FontSize;
            if (double.IsNaN(fontSize))
            {
                textElement.ClearValue(fontSizeProperty);
            }
            else
            {
                textElement.SetValue(fontSizeProperty, fontSize);
            }
        }

        /// <summary>
        /// These names must match the property names that are passed to NotifyPropertyChanged and
        /// compared in RefreshCellContent.
        /// </summary>
        private const string TendGridTEXTCOLUMN_fontFamilyName = "FontFamily";
        private const string TendGridTEXTCOLUMN_fontSizeName = "FontSize";
        private const string TendGridTEXTCOLUMN_fontStyleName = "FontStyle";
        private const string TendGridTEXTCOLUMN_fontWeightName = "FontWeight";
        private const string TendGridTEXTCOLUMN_foregroundName = "Foreground";

        /// <summary>
        /// Identifies the FontFamily dependency property.
        /// </summary>
        public static readonly DependencyProperty FontFamilyProperty = DependencyProperty.Register(
            "FontFamily",
            typeof(System.Windows.Media.FontFamily),
            typeof(TendGridCustomButtonColumn),
            new PropertyMetadata(OnFontFamilyPropertyChanged));

        protected TendGridCell _currentCell;
        private TendGridCustomButton _currentCustomButton;






    }
}
