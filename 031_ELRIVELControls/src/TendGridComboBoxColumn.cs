/*
 * A grid column that shows each cell's text in a TextBlock and edits it in a ComboBox whose
 * options come from a pipe-separated string. Setting ListStrings fills ListDatas, and each
 * option's value is its position in that string. Each call to GenerateEditingElement builds a new
 * ComboBox from that list. It then preselects the item whose Tag matches the row's hidden value,
 * which the grid's data connection stores under key + "___value". The generate methods,
 * PrepareCellForEdit and EnsureCellEdit pass the display text through the shared selectItemContent
 * field, and EnsureCellEdit needs the _currentCell set during generation. Font and foreground
 * settings live in nullable fields and reach live elements through RefreshCellContent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Data;

namespace ELRIVEL.Controls
{
    [StyleTypedProperty(Property = "ElementStyle", StyleTargetType = typeof(ComboBox))]
    [StyleTypedProperty(Property = "EditingElementStyle", StyleTargetType = typeof(TextBlock))]
    class TendGridComboBoxColumn:TendGridBoundColumn
    {
        /// <summary>
        /// NotifyPropertyChanged receives these names, and RefreshCellContent matches against them
        /// to choose the single setting to reapply, so both sides must use the same strings.
        /// </summary>
        private const string TendGridTEXTCOLUMN_fontFamilyName = "FontFamily";
        private const string TendGridTEXTCOLUMN_fontSizeName = "FontSize";
        private const string TendGridTEXTCOLUMN_fontStyleName = "FontStyle";
        private const string TendGridTEXTCOLUMN_fontWeightName = "FontWeight";
        private const string TendGridTEXTCOLUMN_foregroundName = "Foreground";
        /// <summary>
        /// A null field means the setting was never given, so generated elements keep their
        /// inherited value instead of receiving a default.
        /// </summary>
        private double? _fontSize;
        private FontStyle? _fontStyle;
        private FontWeight? _fontWeight;
        private Brush _foreground;
        /// <summary>
        /// Set in GenerateEditingElement and read in EnsureCellEdit to find the row slot where the
        /// hidden value is written.
        /// </summary>
        private TendGridCell _currentCell;
        private string _listStrings;
        /// <summary>
        /// Display text last read from a row. GenerateElement overwrites it for every row it
        /// generates, so it holds the text of whichever row was generated most recently.
        /// </summary>
        private string selectItemContent = null;
        /// <summary>
        /// Replaced by a new instance on every GenerateEditingElement call, so no selection carries
        /// over between edits.
        /// </summary>
        private ComboBox comboBox = null;
        private ObservableCollection<ListData> _listDatas = new ObservableCollection<ListData>();
        public TendGridComboBoxColumn()
            : base()
        { 
        }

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

        /// <summary>
        /// Sends dependency-property changes down the same NotifyPropertyChanged path that the
        /// plain CLR-backed font properties use.
        /// </summary>
        private static void OnFontFamilyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TendGridComboBoxColumn textColumn = (TendGridComboBoxColumn)d;
            textColumn.NotifyPropertyChanged(TendGridTEXTCOLUMN_fontFamilyName);
        }

        /// <summary>
        /// NaN stands for unset: the getter maps a null field to NaN, and SetTextFontSize clears
        /// the element's local value when it sees NaN.
        /// </summary>
        [DefaultValue(double.NaN)]
        public double FontSize
        {
            get
            {
                return _fontSize ?? double.NaN;
            }
            set
            {
                // A null field compares unequal to any value, so the first assignment always
                // stores the value and notifies.
                if (_fontSize != value || !_fontSize.HasValue)
                {
                    _fontSize = value;
                    NotifyPropertyChanged(TendGridTEXTCOLUMN_fontSizeName);
                }
            }
        }

        public System.Collections.IEnumerable Datas
        {
            get;
            set;
        }

        public FontStyle FontStyle
        {
            get
            {
                return _fontStyle ?? FontStyles.Normal;
            }
            set
            {
                if (!_fontStyle.HasValue || _fontStyle.Value != value)
                {
                    _fontStyle = value;
                    NotifyPropertyChanged(TendGridTEXTCOLUMN_fontStyleName);
                }
            }
        }

        public FontWeight FontWeight
        {
            get
            {
                return _fontWeight ?? FontWeights.Normal;
            }
            set
            {
                if (!_fontWeight.HasValue || _fontWeight.Value != value)
                {
                    _fontWeight = value;
                    NotifyPropertyChanged(TendGridTEXTCOLUMN_fontWeightName);
                }
            }
        }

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

        protected override void CancelCellEdit(FrameworkElement editingElement, object uneditedValue)
        {
            TextBox textBox = editingElement as TextBox;
            if (textBox != null)
            {
                string text = uneditedValue as string;
                textBox.Text = text ?? string.Empty;
            }
        }

        /// <summary>
        /// Applies only the font settings that were explicitly set, then reads the row's display
        /// text and hidden value to decide the initial selection.
        /// </summary>
        protected override FrameworkElement GenerateEditingElement(TendGridCell cell, object dataItem)
        {
             initComboBox();            
            _currentCell = cell;
            comboBox.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            comboBox.Background = new SolidColorBrush(Colors.Transparent);

            if (_fontSize.HasValue)
            {
                comboBox.FontSize = _fontSize.Value;
            }
            if (_fontStyle.HasValue)
            {
                comboBox.FontStyle = _fontStyle.Value;
            }
            if (_fontWeight.HasValue)
            {
                comboBox.FontWeight = _fontWeight.Value;
            }

            if (_foreground != null)
            {
                comboBox.Foreground = _foreground;
            }

            // Outside a designer tool this branch runs even without a Binding; inside one it runs
            // only when a Binding exists.
            if (Binding != null || !DesignerProperties.IsInDesignTool)
            {
                RowData rd = dataItem as RowData;

                String initText = "";

                if (rd[key] != null)
                {
                    initText = rd[key].ToString();
                }
                // The same text goes into the shared field for PrepareCellForEdit and into the
                // ComboBox Tag, which is EnsureCellEdit's fallback when nothing gets selected.
                selectItemContent = initText; 
               
                String initValue = "";
              
                comboBox.Tag = initText;
                // The hidden value is read by row slot under the key plus a suffix; for example,
                // key "Status" reads "Status___value".
                object o = this.OwningGrid.DataConnection.GetData(_currentCell.OwningRow.Slot, key + "___value");

                if(o!=null)
                {
                    initValue = o.ToString();
                }

                // ItemsSource is null when ListDatas was empty, because initComboBox returns
                // before assigning it.
                if (comboBox.ItemsSource != null)
                {
                    foreach (ComboBoxItem item in comboBox.ItemsSource)
                    {
                        // Tags are compared as strings, and the loop does not break, so if several
                        // items share a value the last match stays selected.
                        if ((item.Tag).ToString() == initValue)
                        {
                            comboBox.SelectedItem = item;
                        }
                    }
                }
            }
            return comboBox;
        }

        protected override FrameworkElement GenerateElement(TendGridCell cell, object dataItem)
        {           
            TextBlock textBlock = new TextBlock();
            textBlock.Margin = new Thickness(4);
            textBlock.VerticalAlignment = VerticalAlignment.Center;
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

            // Binds the TextBlock text to the column's Binding, records that binding on the cell,
            // and saves the row's current text into the shared field.
            if (Binding != null || !DesignerProperties.IsInDesignTool)
            {
                textBlock.SetBinding(TextBlock.TextProperty, Binding);
                cell.RealTextBinding = Binding;
                RowData rd = dataItem as RowData;
                if (rd[key] != null)
                {
                    String temp = rd[key].ToString();
                    selectItemContent = temp;
                }
            }

            return textBlock;
        }

        /// <summary>
        /// Looks up a public property named columnKey on the item by reflection and returns its
        /// value, or null when the item is null or has no such property.
        /// </summary>
        public object GetData(object dataItem, string columnKey)
        {
            if (dataItem == null)
            {
                return null;
            }
            Type t = dataItem.GetType();
            PropertyInfo pi = t.GetProperty(columnKey);
            if (pi != null)
            {
                return pi.GetValue(dataItem, null);
            }
            return null;
        }
        /// <summary>
        /// Returns the shared display text as the value the cell held before editing, or an empty
        /// string for any element that is not a ComboBox.
        /// </summary>
        protected override object PrepareCellForEdit(FrameworkElement editingElement, RoutedEventArgs editingEventArgs)
        {
            ComboBox comboBox = editingElement as ComboBox;
            if (comboBox != null)
            {
                return selectItemContent;
            }
            return string.Empty;
           
        }

        /// <summary>
        /// With a selection, writes the item's Tag (its list index as a string) to the row's
        /// "___value" field under BindingPath + "___value" and returns the item's Content as the
        /// new text. With no selection, returns the original text kept in Tag, falling back to
        /// selectItemContent.
        /// </summary>
        protected override object EnsureCellEdit(FrameworkElement editedElement)
        {
            ComboBox comboBox = editedElement as ComboBox;
            if (comboBox.SelectedItem != null)
            {
                ComboBoxItem selected = comboBox.SelectedItem as ComboBoxItem;
                this.OwningGrid.DataConnection.SetData(_currentCell.OwningRow.Slot, key + "___value", selected.Tag, BindingPath + "___value");
                return selected.Content;
            }
            return comboBox.Tag as string ?? selectItemContent;
        }

        #region DataSource
        public String ListStrings
        {
            get
            {
                return _listStrings;
            }
            set
            {
                _listStrings = value;
                convert2ListDataFormat();
            }
        }

        /// <summary>
        /// Clears and refills the same collection, numbering entries from 0; for example,
        /// "Open|Closed" yields Text "Open" with Value "0" and Text "Closed" with Value "1". An
        /// empty string yields one entry with empty Text.
        /// </summary>
        private void convert2ListDataFormat()
        {
            string[] list = _listStrings.Split('|');
            _listDatas.Clear();
            for (int i = 0; i < list.GetLength(0); i++)
            {
                _listDatas.Add(new ListData() { Text = list[i],Value=i.ToString()});
            }
        }

        public ObservableCollection<ListData> ListDatas
        {
            get
            {
                return _listDatas;
            }
        }
        #endregion

        #region comboBoxSource
        /// <summary>
        /// Every option becomes a ComboBoxItem with Text as its Content and Value as its Tag;
        /// GenerateEditingElement matches against that Tag.
        /// </summary>
        private void initComboBox()
        {
            comboBox = new ComboBox();
            if (_listDatas.Count == 0)
            {
                return;
            }
            List<ComboBoxItem> ls = new List<ComboBoxItem>();
            for (int i = 0; i < _listDatas.Count; i++)
            {
                ComboBoxItem aComboBoxItem = new ComboBoxItem();
                aComboBoxItem.Content = _listDatas[i].Text;
                aComboBoxItem.Tag = _listDatas[i].Value;
                ls.Add(aComboBoxItem);
            }
            comboBox.ItemsSource = ls;
        }
        #endregion

        /// <summary>
        /// Registered with a callback so that changing the font family notifies through
        /// OnFontFamilyPropertyChanged like the other font settings.
        /// </summary>
        public static readonly DependencyProperty FontFamilyProperty = DependencyProperty.Register("FontFamily", typeof(System.Windows.Media.FontFamily), typeof(TendGridComboBoxColumn), new PropertyMetadata(new PropertyChangedCallback(OnFontFamilyPropertyChanged)));

        /// <summary>
        /// For a known property name, only that one setting is copied onto the TextBlock or
        /// ComboBox. Any other name reapplies every setting.
        /// </summary>
        protected internal override void RefreshCellContent(FrameworkElement element, string propertyName)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            ComboBox comboBox = element as ComboBox;
            if (comboBox == null)
            {
                TextBlock textBlock = element as TextBlock;
                if (textBlock == null)
                {
                    throw TendGridError.TendGrid.ValueIsNotAnInstanceOfEitherOr("element", typeof(TextBox), typeof(TextBlock));
                }
                if (propertyName == TendGridTEXTCOLUMN_fontFamilyName)
                {
                    textBlock.FontFamily = FontFamily;
                    return;
                }
                if (propertyName == TendGridTEXTCOLUMN_fontSizeName)
                {
                    this.SetTextFontSize(textBlock, TextBlock.FontSizeProperty);
                    return;
                }
                if (propertyName == TendGridTEXTCOLUMN_fontStyleName)
                {
                    textBlock.FontStyle = FontStyle;
                    return;
                }
                if (propertyName == TendGridTEXTCOLUMN_fontWeightName)
                {
                    textBlock.FontWeight = FontWeight;
                    return;
                }
                if (propertyName == TendGridTEXTCOLUMN_foregroundName)
                {
                    textBlock.Foreground = Foreground;
                    return;
                }
                // Reached for unrecognised names. FontFamily and Foreground are copied only when
                // non-null, while style and weight are always set and fall back to Normal.
                if (FontFamily != null)
                {
                    textBlock.FontFamily = FontFamily;
                }
                this.SetTextFontSize(textBlock, TextBlock.FontSizeProperty);
                textBlock.FontStyle = FontStyle;
                textBlock.FontWeight = FontWeight;
                if (Foreground != null)
                {
                    textBlock.Foreground = Foreground;
                    return;
                }
            }
            else
            {
                if (propertyName == TendGridTEXTCOLUMN_fontFamilyName)
                {
                    comboBox.FontFamily = FontFamily;
                    return;
                }
                if (propertyName == TendGridTEXTCOLUMN_fontSizeName)
                {
                    this.SetTextFontSize(comboBox, ComboBox.FontSizeProperty);
                    return;
                }
                if (propertyName == TendGridTEXTCOLUMN_fontStyleName)
                {
                    comboBox.FontStyle = FontStyle;
                    return;
                }
                if (propertyName == TendGridTEXTCOLUMN_fontWeightName)
                {
                    comboBox.FontWeight = FontWeight;
                    return;
                }
                if (propertyName == TendGridTEXTCOLUMN_foregroundName)
                {
                    comboBox.Foreground = Foreground;
                    return;
                }
                if (FontFamily != null)
                {
                    comboBox.FontFamily = FontFamily;
                }
                this.SetTextFontSize(comboBox, ComboBox.FontSizeProperty);
                comboBox.FontStyle = FontStyle;
                comboBox.FontWeight = FontWeight;
                if (Foreground != null)
                {
                    comboBox.Foreground = Foreground;
                }
            }
        }

        /// <summary>
        /// A FontSize of 12, for example, sets 12 locally, while an unset size (NaN) clears the
        /// local value so that styles or inheritance decide the size.
        /// </summary>
        private void SetTextFontSize(DependencyObject textElement, DependencyProperty fontSizeProperty)
        {
            double textFontSize = FontSize;
            if (double.IsNaN(textFontSize))
            {
                textElement.ClearValue(fontSizeProperty);
                return;
            }
            textElement.SetValue(fontSizeProperty, textFontSize);
        }
    }
}
