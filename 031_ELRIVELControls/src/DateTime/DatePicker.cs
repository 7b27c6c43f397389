using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace ELRIVEL.Controls
{
    /// <summary>
    /// The date column's editor: the stock date picker with a display and input pattern
    /// (DateTimePattern) and a choice of typed input (DateTimeInputMode): free text read with the
    /// pattern, or a DateTimeFormatBox of one segment per part shown in place of the text box.
    /// Typed input becomes the selected date only through SetSelectedDate (the column's commit);
    /// a date picked from the calendar is shown in the pattern at once.
    /// </summary>
    public class DatePicker : System.Windows.Controls.DatePicker
    {
        private const string ElementTextBox = "PART_TextBox";

        private TextBox _textBox;
        private DateTimeFormatBox _formatBox;
        private DateInputMode _inputMode;
        private string _pattern;

        /// <summary>
        /// Text: the user types into the text box. Formatted: a segment editor built from the
        /// pattern (or the culture's short date pattern) replaces the text box.
        /// </summary>
        public DateInputMode DateTimeInputMode
        {
            get { return _inputMode; }
            set
            {
                _inputMode = value;
                ApplyInputMode();
            }
        }

        /// <summary>
        /// The pattern the date is shown in and typed text is read with; null or empty keeps the
        /// stock culture format.
        /// </summary>
        public string DateTimePattern
        {
            get { return _pattern; }
            set
            {
                _pattern = value;
                if (_formatBox != null)
                {
                    _formatBox.Format = EditPattern;
                    _formatBox.Value = SelectedDate;
                }
                ShowSelectedDate();
            }
        }

        public override void OnApplyTemplate()
        {
            if (_formatBox != null)
            {
                _formatBox.DetachFromParent();
                _formatBox = null;
            }
            if (_textBox != null)
            {
                _textBox.RemoveHandler(UIElement.LostFocusEvent, new RoutedEventHandler(TextBox_LostFocus));
            }
            base.OnApplyTemplate();
            _textBox = GetTemplateChild(ElementTextBox) as TextBox;
            if (_textBox != null)
            {
                // After the stock handler, which shows the date in the culture's format again.
                _textBox.AddHandler(UIElement.LostFocusEvent, new RoutedEventHandler(TextBox_LostFocus), true);
            }
            ApplyInputMode();
            ShowSelectedDate();
        }

        protected override void OnSelectedDateChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectedDateChanged(e);
            ShowSelectedDate();
        }

        /// <summary>
        /// The stock picker reads typed text with the culture only; text it cannot read but the
        /// pattern can becomes the selected date instead of an error.
        /// </summary>
        protected override void OnDateValidationError(DatePickerDateValidationErrorEventArgs e)
        {
            DateTime date;
            if (!string.IsNullOrEmpty(_pattern) && e.Text != null &&
                DateTime.TryParseExact(e.Text, _pattern, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out date))
            {
                SelectedDate = date;
                return;
            }
            base.OnDateValidationError(e);
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            ShowSelectedDate();
        }

        /// <summary>
        /// In Formatted mode, puts the segments' date into the text box in the pattern (empty
        /// while a part is missing), ready for SetSelectedDate. In Text mode the text box already
        /// holds the input.
        /// </summary>
        public void CommitFommattedInput()
        {
            if (_inputMode != DateInputMode.Formatted || _formatBox == null || _textBox == null)
            {
                return;
            }
            _formatBox.CommitInput();
            DateTime? value = _formatBox.Value;
            _textBox.Text = value.HasValue ? Format(value.Value) : string.Empty;
        }

        /// <summary>
        /// Reads the typed text into SelectedDate: empty text clears it, text that reads as a
        /// date (with the pattern first, then the culture) sets it, and anything else leaves the
        /// date as it was and shows it again.
        /// </summary>
        public void SetSelectedDate()
        {
            string text = _textBox != null ? _textBox.Text : Text;
            if (string.IsNullOrEmpty(text))
            {
                if (SelectedDate != null)
                {
                    SelectedDate = null;
                }
                return;
            }
            DateTime date;
            if (TryParse(text, out date))
            {
                if (SelectedDate != date)
                {
                    SelectedDate = date;
                }
                else
                {
                    ShowSelectedDate();
                }
            }
            else
            {
                ShowSelectedDate();
            }
        }

        private string EditPattern
        {
            get
            {
                return string.IsNullOrEmpty(_pattern)
                    ? CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern
                    : _pattern;
            }
        }

        private string Format(DateTime date)
        {
            return string.IsNullOrEmpty(_pattern)
                ? date.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern, CultureInfo.CurrentCulture)
                : date.ToString(_pattern, CultureInfo.CurrentCulture);
        }

        private bool TryParse(string text, out DateTime date)
        {
            if (!string.IsNullOrEmpty(_pattern) &&
                DateTime.TryParseExact(text, _pattern, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out date))
            {
                return true;
            }
            return DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out date);
        }

        private void ShowSelectedDate()
        {
            if (_formatBox != null)
            {
                _formatBox.Value = SelectedDate;
            }
            if (_textBox != null && SelectedDate.HasValue && !string.IsNullOrEmpty(_pattern))
            {
                _textBox.Text = Format(SelectedDate.Value);
            }
        }

        /// <summary>
        /// Puts the segment editor into the text box's cell of the template (and hides the text
        /// box) in Formatted mode, and takes it out again in Text mode.
        /// </summary>
        private void ApplyInputMode()
        {
            if (_textBox == null)
            {
                return;
            }
            Panel host = _textBox.Parent as Panel;
            if (_inputMode == DateInputMode.Formatted)
            {
                if (_formatBox == null && host != null)
                {
                    _formatBox = new DateTimeFormatBox();
                    _formatBox.Format = EditPattern;
                    _formatBox.Value = SelectedDate;
                    Grid.SetRow(_formatBox, Grid.GetRow(_textBox));
                    Grid.SetColumn(_formatBox, Grid.GetColumn(_textBox));
                    Grid.SetRowSpan(_formatBox, Grid.GetRowSpan(_textBox));
                    Grid.SetColumnSpan(_formatBox, Grid.GetColumnSpan(_textBox));
                    _formatBox.Margin = _textBox.Margin;
                    host.Children.Add(_formatBox);
                    _textBox.Visibility = Visibility.Collapsed;
                }
            }
            else if (_formatBox != null)
            {
                _formatBox.DetachFromParent();
                _formatBox = null;
                _textBox.Visibility = Visibility.Visible;
            }
        }
    }
}
