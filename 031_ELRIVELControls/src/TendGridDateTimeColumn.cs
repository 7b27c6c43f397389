/*
 * Shows date values as text in a TextBlock and edits them in a DatePicker. The FontFamily change
 * callback and the FontSize, FontStyle, FontWeight and Foreground setters all raise
 * NotifyPropertyChanged with one of the name constants. RefreshCellContent matches that name to
 * push only that property onto an existing TextBlock or TextBox. Nullable backing fields record
 * whether a font value was ever set, so GenerateElement overrides only those. For editing,
 * GenerateEditingElement fills a picker from the row data, PrepareCellForEdit returns its date as
 * the unedited value, EnsureCellEdit commits typed input and returns the selected date, and
 * CancelCellEdit restores the unedited value.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ELRIVEL.Controls
{
    /// <summary>
    /// Represents a <see cref="TendGridBoundColumn"/> holding datetime values and displaying them in a <see cref="DatePicker"/>.
    /// </summary>
    [StyleTypedProperty(Property = "ElementStyle", StyleTargetType = typeof(TextBlock))]
    [StyleTypedProperty(Property = "EditingElementStyle", StyleTargetType = typeof(DatePicker))]
    public class TendGridDateTimeColumn : TendGridBoundColumn
    {
        // The following are names of properties which are watched in order to update the editing elements in all the visited
        // rows.
        private const string TendGridDateTimeColumn_fontFamilyName = "FontFamily";
        /// <summary>
        /// Each setter or change callback passes its own constant to NotifyPropertyChanged, and
        /// RefreshCellContent compares propertyName against the same constants; a name matching
        /// none of them makes RefreshCellContent reapply every font property.
        /// </summary>
        private const string TendGridDateTimeColumn_fontSizeName = "FontSize";
        private const string TendGridDateTimeColumn_fontStyleName = "FontStyle";
        private const string TendGridDateTimeColumn_fontWeightName = "FontWeight";
        private const string TendGridDateTimeColumn_foregroundName = "Foreground";

        /// <summary>
        /// Identifies the <see cref="FontFamily"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty FontFamilyProperty =
                    DependencyProperty.Register("FontFamily", typeof(FontFamily), typeof(TendGridDateTimeColumn), new PropertyMetadata(OnFontFamilyPropertyChanged));

        /// <summary>
        /// Gets or sets the DateTime input mode used by the DatePickCal while allow the user to type input.
        /// </summary>
        public DateInputMode DateTimeInputMode
        {
            // This is a plain property with no change notification, so a new value reaches a
            // picker only when GenerateEditingElement creates one or CancelCellEdit resets one.
            get;
            set;
        }


        /// <summary>
        /// Gets or sets the DateTime pattern used by the underlying DatePicker when the user inputs his/her own input.
        /// </summary>
        public string DateTimePattern
        {
            // Like DateTimeInputMode, a change is not pushed to pickers that already exist.
            get;
            set;
        }


        /// <summary>
        /// Gets or sets the font family property.
        /// </summary>
        public FontFamily FontFamily
        {
            // Because this is backed by a dependency property, GenerateElement can use
            // ReadLocalValue to tell whether a family was assigned on the column.
            get { return (FontFamily)GetValue(FontFamilyProperty); }
            set { SetValue(FontFamilyProperty, value); }
        }


        /// <summary>
        /// This is the change callback registered in FontFamilyProperty's metadata; it joins the
        /// same notification path as the other font setters, so cells update only their font
        /// family.
        /// </summary>
        private static void OnFontFamilyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TendGridDateTimeColumn column;
            column = (TendGridDateTimeColumn)d;

            column.NotifyPropertyChanged(TendGridDateTimeColumn_fontFamilyName);
        }


        /// <summary>
        /// Null in these fields means never set: the getters then return NaN, Normal, Normal and
        /// null, and GenerateElement skips null fields so the TextBlock keeps its own values.
        /// </summary>
        private double? _fontSize;
        private FontStyle? _fontStyle;
        private FontWeight? _fontWeight;
        private Brush _foreground;


        /// <summary>
        /// NaN stands for unset: the getter returns it while _fontSize is null, and SetTextFontSize
        /// clears the element's font size instead of setting it.
        /// </summary>
        [DefaultValue(double.NaN)]
        public double FontSize
        {
            get { return (_fontSize != null) ? (double)_fontSize : double.NaN; }
            set
            {
                // The null test makes the first assignment notify even when it equals
                // GetValueOrDefault's 0; and since NaN != NaN is always true, assigning NaN
                // notifies every time, even if NaN is already stored.
                if (_fontSize.GetValueOrDefault() != value || _fontSize == null)
                {
                    _fontSize = value;
                    NotifyPropertyChanged(TendGridDateTimeColumn_fontSizeName);
                }
            }
        }


        public FontStyle FontStyle
        {
            get { return (_fontStyle != null) ? (FontStyle)_fontStyle : FontStyles.Normal; }
            set
            {
                // Because of the null test, the first assignment stores and notifies even if the
                // value equals the Normal default the getter already reported.
                if (_fontStyle == null || (FontStyle)_fontStyle != value)
                {
                    _fontStyle = value;
                    NotifyPropertyChanged(TendGridDateTimeColumn_fontStyleName);
                }
            }
        }


        public FontWeight FontWeight
        {
            get { return (_fontWeight != null) ? (FontWeight)_fontWeight : FontWeights.Normal; }
            set
            {
                if (_fontWeight == null || (FontWeight)_fontWeight != value)
                {
                    _fontWeight = value;
                    NotifyPropertyChanged(TendGridDateTimeColumn_fontWeightName);
                }
            }
        }


        public Brush Foreground
        {
            get { return _foreground; }
            set
            {
                // Assigning null after a brush clears _foreground, so later TextBlocks from
                // GenerateElement keep their own foreground.
                if (_foreground != value)
                {
                    _foreground = value;
                    NotifyPropertyChanged(TendGridDateTimeColumn_foregroundName);
                }
            }
        }


        /// <summary>
        /// Puts the picker back to uneditedValue, which is the SelectedDate that PrepareCellForEdit
        /// returned; elements that are not a DatePicker are ignored.
        /// </summary>
        protected override void CancelCellEdit(FrameworkElement editingElement, object uneditedValue)
        {
            DatePicker datePicker;

            datePicker = editingElement as DatePicker;

            if (datePicker != null)
            {
                DateTime? previousDateTime;
                // A null unedited value leaves the picker empty. A value that cannot be converted
                // throws here.
                previousDateTime = (uneditedValue == null) ? (DateTime?)null : Convert.ToDateTime(uneditedValue);
                datePicker.SelectedDate = previousDateTime;
                // Reapplied here so any change to the column's input mode or pattern since the
                // picker was created takes effect.
                datePicker.DateTimeInputMode = DateTimeInputMode;
                datePicker.DateTimePattern = DateTimePattern;
            }
        }


        /// <summary>
        /// editedElement is expected to be the DatePicker from GenerateEditingElement, since the
        /// result of the as cast is used without a check.
        /// </summary>
        protected override object EnsureCellEdit(FrameworkElement editedElement)
        {
            DatePicker datePicker;

            datePicker = editedElement as DatePicker;
            // Runs before SetSelectedDate and before SelectedDate is read, so the returned value
            // is based on the text the user just typed.
            datePicker.CommitFommattedInput();

            // After the committing a datetime input, the SelectedDate should be set so that the datepicker could check the
            // validity of the typed input date. If the SelectedDate is not set, the Binding will never refelect the datetime
            // typed by the user since the DatePicker don't change the SelectedDate unless a valid input date is given.
            datePicker.SetSelectedDate();
            return datePicker.SelectedDate;
        }


        protected override FrameworkElement GenerateEditingElement(TendGridCell cell, object dataItem)
        {
            // Because of certain issues with the setting up bindings in the DatePicker, the bindings are all configured by code
            // in order to assure a good behavior even when the binding is not defined.
            DatePicker datePicker = new DatePicker();

            // True unless running in a design tool with no Binding; in that one case the picker is
            // returned empty.
            if (Binding != null || !DesignerProperties.IsInDesignTool)
            {
                RowData dataRow = dataItem as RowData;
                DateTime? selectedDate = null;
                // The value is read from the row by the column's key rather than through Binding,
                // because SelectedDate is set directly.
                object value = dataRow[key];

                if (value != null)
                {
                    try
                    {
                        // A value that cannot be converted leaves selectedDate null, so the picker
                        // opens empty instead of throwing as CancelCellEdit would.
                        selectedDate = Convert.ToDateTime(value);
                    }
                    catch { /* Do nothing wath the value is incorrect */ }
                }

                datePicker.SelectedDate = selectedDate;

                // setting other properties that do not are not held as bindable property.
                datePicker.DateTimePattern = DateTimePattern;
                datePicker.DateTimeInputMode = DateTimeInputMode;

                // Only Text is bound, through NoFormatBinding; SelectedDate stays the value copied
                // in above.
                datePicker.SetBinding(DatePicker.TextProperty, NoFormatBinding);
            }

            return datePicker;
        }


        /// <summary>
        /// The returned date is the pre-edit value; CancelCellEdit accepts it as uneditedValue and
        /// converts it back with Convert.ToDateTime.
        /// </summary>
        protected override object PrepareCellForEdit(FrameworkElement editingElement, RoutedEventArgs editingEventArgs)
        {
            DatePicker d = editingElement as DatePicker;
            return d.SelectedDate;
        }


        /// <summary>
        /// The display element is a TextBlock with a margin of 4 on every side, centred vertically,
        /// and carrying only the font values set on the column.
        /// </summary>
        protected override FrameworkElement GenerateElement(TendGridCell cell, object dataItem)
        {
            TextBlock textBlock = new TextBlock();
            textBlock.Margin = new Thickness(4);

            textBlock.VerticalAlignment = System.Windows.VerticalAlignment.Center;

            // ReadLocalValue yields UnsetValue when FontFamily was never assigned on the column,
            // so only a locally assigned family is copied.
            if (DependencyProperty.UnsetValue != ReadLocalValue(FontFamilyProperty))
            {
                textBlock.FontFamily = FontFamily;
            }

            if (_fontSize != null)
            {
                textBlock.FontSize = (double)_fontSize;
            }

            if (_fontStyle != null)
            {
                textBlock.FontStyle = (FontStyle)_fontStyle;
            }

            if (_fontWeight != null)
            {
                textBlock.FontWeight = (FontWeight)_fontWeight;
            }

            if (_foreground != null)
            {
                textBlock.Foreground = _foreground;
            }

            if (Binding != null || !DesignerProperties.IsInDesignTool)
            {
                // The same Binding drives the displayed text and is stored in
                // cell.RealTextBinding.
                textBlock.SetBinding(TextBlock.TextProperty, Binding);
                cell.RealTextBinding = Binding;
            }

            BindTextWrappintProperty(textBlock, TextBlock.TextWrappingProperty);
            return textBlock;
        }


        /// <summary>
        /// Accepts a TextBox or a TextBlock and throws for anything else. For example, propertyName
        /// "FontSize" only runs SetTextFontSize, while an unmatched name such as null reapplies all
        /// five properties.
        /// </summary>
        protected internal override void RefreshCellContent(FrameworkElement element, string propertyName)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            TextBox textBox = element as TextBox;
            if (textBox == null)
            {
                TextBlock textBlock = element as TextBlock;
                if (textBlock == null)
                {
                    throw TendGridError.TendGrid.ValueIsNotAnInstanceOfEitherOr("element", typeof(TextBox), typeof(TextBlock));
                }

                if (propertyName == TendGridDateTimeColumn_fontFamilyName)
                {
                    textBlock.FontFamily = FontFamily;
                }
                else if (propertyName == TendGridDateTimeColumn_fontSizeName)
                {
                    SetTextFontSize(textBlock, TextBlock.FontSizeProperty);
                }
                else if (propertyName == TendGridDateTimeColumn_fontStyleName)
                {
                    textBlock.FontStyle = FontStyle;
                }
                else if (propertyName == TendGridDateTimeColumn_fontWeightName)
                {
                    textBlock.FontWeight = FontWeight;
                }
                else if (propertyName == TendGridDateTimeColumn_foregroundName)
                {
                    textBlock.Foreground = Foreground;
                }
                else
                {
                    //Refresh all properties
                    if (FontFamily != null)
                    {
                        textBlock.FontFamily = FontFamily;
                    }
                    SetTextFontSize(textBlock, TextBlock.FontSizeProperty);
                    textBlock.FontStyle = FontStyle;
                    textBlock.FontWeight = FontWeight;
                    if (Foreground != null)
                    {
                        textBlock.Foreground = Foreground;
                    }
                }
            }
            else
            {
                // Mirrors the TextBlock branch, using TextBox's own font size property.
                if (propertyName == TendGridDateTimeColumn_fontFamilyName)
                {
                    textBox.FontFamily = FontFamily;
                }
                else if (propertyName == TendGridDateTimeColumn_fontSizeName)
                {
                    SetTextFontSize(textBox, TextBox.FontSizeProperty);
                }
                else if (propertyName == TendGridDateTimeColumn_fontStyleName)
                {
                    textBox.FontStyle = FontStyle;
                }
                else if (propertyName == TendGridDateTimeColumn_fontWeightName)
                {
                    textBox.FontWeight = FontWeight;
                }
                else if (propertyName == TendGridDateTimeColumn_foregroundName)
                {
                    textBox.Foreground = Foreground;
                }
                else
                {
                    if (FontFamily != null)
                    {
                        textBox.FontFamily = FontFamily;
                    }
                    SetTextFontSize(textBox, TextBox.FontSizeProperty);
                    textBox.FontStyle = FontStyle;
                    textBox.FontWeight = FontWeight;
                    if (Foreground != null)
                    {
                        textBox.Foreground = Foreground;
                    }
                }
            }
        }


        /// <summary>
        /// NaN clears the local font size so the element falls back to its inherited or styled
        /// size; a FontSize of 12 is written as 12.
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
    }
}
