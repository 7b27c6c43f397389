/*
 * Shows and edits one date or time component as text, chosen by its format string: year, month,
 * day, hour, minute or second. Each change of the Value dependency property is written to the
 * matching property of the owning DateTimeFormatBox, and then owner.OnElementValueChanged is
 * called. OnApplyTemplate finds the template's text block, sets the allowed range and digit count,
 * and loads the owner's current value. Typed digits collect in InputYet and are committed through
 * ValidateInput when the digit count is reached, on Up/Down, or on focus loss. Left/Right move
 * focus along the owner's ElementList.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ELRIVEL.Controls.Primitives
{
    [TemplateVisualState(Name = "Unfocused", GroupName = "FocusStates")]
    [TemplateVisualState(Name = "Focused", GroupName = "FocusStates")]
    public class DateTimeElementTextBox : Control
    {
        /// <summary>
        /// Registered with only a change callback and no default value, so Value starts null.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(int?), typeof(DateTimeElementTextBox), new PropertyMetadata(OnValuePropertyChanged));

        List<Key> _listArrow;
        /// <summary>
        /// Maps both top-row and keypad digit keys to their digit, so D7 and NumPad7 both give 7.
        /// </summary>
        Dictionary<Key, int> _keyNumDictionary;
        TextBlock _textblock;
        /// <summary>
        /// Set true in GotFocus and false in LostFocus; while false, value changes also trim a "yy"
        /// year to two digits.
        /// </summary>
        internal bool hasfocus;
        /// <summary>
        /// Inclusive [min, max] pair, assigned in OnApplyTemplate only when enabled and the format
        /// is recognised; null until then.
        /// </summary>
        internal int[] ValueRange;
        internal DateTimeElementType DateType { get; set; }
        /// <summary>
        /// Selects the owner property written, the range and digit count, and the placeholder text
        /// shown while Value is null.
        /// </summary>
        internal string DateTimeFormatString { get; private set; }
        internal int? Value
        {
            get { return (int?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private static void OnValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DateTimeElementTextBox textBox = d as DateTimeElementTextBox;
            int? value = (int?)e.NewValue;
            // The text is written before ZeroStarted and DisplayTwoDigitYear, because both
            // reformat whatever SetText put there.
            textBox.SetText(value);
            DateTimeFormatBox owner = textBox._owner;
            switch (textBox.DateTimeFormatString)
            {
                case "yyyy":
                case "yy":
                    owner.Year = value;
                    break;

                case "MM":
                case "M":
                    owner.Month = value;
                    break;

                case "dd":
                case "d":
                    owner.Day = value;
                    break;

                case "HH":
                case "H":
                    owner.Hour = value;
                    break;

                case "mm":
                case "m":
                    owner.Minute = value;
                    break;

                case "ss":
                case "s":
                    owner.Second = value;
                    break;

                // For an unrecognised format no owner property is written, but
                // OnElementValueChanged below still runs.
                default:
                    break;
            }

            textBox.ZeroStarted();
            // While focused, a "yy" element keeps the full year visible, e.g. 2024, and it is
            // trimmed once focus leaves.
            if (!textBox.hasfocus)
            {
                textBox.DisplayTwoDigitYear();
            }
            owner.OnElementValueChanged();
        }

        /// <summary>
        /// Does nothing before the template is applied; a null value shows the format string as a
        /// placeholder, e.g. "MM".
        /// </summary>
        private void SetText(int? value)
        {
            if (_textblock == null)
            {
                return;
            }
            if (value == null)
            {
                _textblock.Text = this.DateTimeFormatString;
                return;
            }
            _textblock.Text = value.ToString();
        }

        /// <summary>
        /// Digits typed but not yet committed; cleared on focus, on every ValidateInput, and when
        /// the digit count is reached.
        /// </summary>
        internal string InputYet { get; set; }

        DateTimeFormatBox _owner;

        /// <summary>
        /// Digits after which typing commits: 4 for years and 2 for the others; it stays 0 unless
        /// the template is applied while enabled.
        /// </summary>
        int _maxLengh;

        internal DateTimeElementTextBox(DateTimeFormatBox owner, string formatString)
        {
            this.hasfocus = false;
            // The theme style for this type supplies the template that must contain a TextBlock
            // named "txtBlock".
            this.DefaultStyleKey = typeof(DateTimeElementTextBox);
            _owner = owner;
            _listArrow = new List<Key>() { Key.Up, Key.Down, Key.Left, Key.Right };
            _keyNumDictionary = new Dictionary<Key, int>();
            for (int i = (int)Key.NumPad0; i <= (int)Key.NumPad9; i++)
            {
                _keyNumDictionary.Add((Key)i, (i - (int)Key.NumPad0));
            }
            for (int i = (int)Key.D0; i <= (int)Key.D9; i++)
            {
                _keyNumDictionary.Add((Key)i, (i - (int)Key.D0));
            }
            this.DateTimeFormatString = formatString;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _textblock = this.GetTemplateChild("txtBlock") as TextBlock;
            _textblock.Text = this.DateTimeFormatString;
            // When disabled, ValueRange stays null, so digits and Up/Down are ignored and only
            // Left/Right navigation works.
            if (this.IsEnabled)
            {
                switch (DateTimeFormatString)
                {
                    case "yyyy":
                    case "yy":
                        this.ValueRange = new int[] { 1, 9999 };
                        _maxLengh = 4;
                        // If the owner's value differs from Value, the change callback runs and
                        // writes the same value back to the owner, then raises
                        // OnElementValueChanged.
                        this.Value = _owner.Year;
                        break;

                    case "MM":
                    case "M":
                        this.ValueRange = new int[] { 1, 12 };
                        _maxLengh = 2;
                        this.Value = _owner.Month;
                        break;

                    case "dd":
                    case "d":
                        this.ValueRange = new int[] { 1, 31 };
                        _maxLengh = 2;
                        this.Value = _owner.Day;
                        break;

                    case "HH":
                    case "H":
                        this.ValueRange = new int[] { 0, 23 };
                        _maxLengh = 2;
                        this.Value = _owner.Hour;
                        break;

                    case "mm":
                    case "m":
                        this.ValueRange = new int[] { 0, 59 };
                        _maxLengh = 2;
                        this.Value = _owner.Minute;
                        break;

                    case "ss":
                    case "s":
                        this.ValueRange = new int[] { 0, 59 };
                        _maxLengh = 2;
                        this.Value = _owner.Second;
                        break;

                    default:
                        break;
                }
                if (hasfocus) VisualStateManager.GoToState(this, "Focused", true);
                // Needed because assigning an unchanged Value fires no callback, which would leave
                // the placeholder set above on screen.
                SetText(this.Value);
                ZeroStarted();
                DisplayTwoDigitYear();
            }
            KeyDown += new KeyEventHandler(DateTimeElementTextBox_KeyDown);
            GotFocus += new RoutedEventHandler(DateTimeElementTextBox_GotFocus);
            LostFocus += new RoutedEventHandler(DateTimeElementTextBox_LostFocus);
            MouseLeftButtonDown += new MouseButtonEventHandler(DateTimeElementTextBox_MouseLeftButtonDown);
        }

        void DateTimeElementTextBox_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Focus();
            // Marking the click handled keeps it from being processed further up the element tree.
            e.Handled = true;
        }

        void DateTimeElementTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            hasfocus = false;
            // Commits any partial entry still shown, e.g. a single typed "3" in a month becomes 3.
            CommitInput();
            VisualStateManager.GoToState(this, "Unfocused", true);
        }

        internal void CommitInput()
        {
            ValidateInput();
            DisplayTwoDigitYear();
        }

        void DateTimeElementTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            hasfocus = true;
            // Clears pending digits so typing starts fresh; a "yy" element shows the full stored
            // year while focused.
            InputYet = "";
            if (DateTimeFormatString == "yy")
            {
                _textblock.Text = Value.ToString();
            }
            VisualStateManager.GoToState(this, "Focused", true);
        }

        void DateTimeElementTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            Key key = e.Key;
            // Without a range, only Left/Right navigation proceeds; every other key returns
            // unhandled.
            if (ValueRange == null && key != Key.Left && key != Key.Right)
            {
                return;
            }
            if (_keyNumDictionary.ContainsKey(key))
            {
                int num = _keyNumDictionary[key];
                HandleInput(num);
                e.Handled = true;
                return;
            }
            List<DateTimeElementTextBox> dateTimeFormatElementList;
            int index, count;
            switch (key)
            {
                case Key.Up:
                    // Pending text is committed first, then the value steps up; at the max or when
                    // null it wraps to the min, e.g. month 12 becomes 1 and a null minute becomes
                    // 0.
                    ValidateInput();
                    if (Value < ValueRange[1] && Value.HasValue)
                    {
                        Value = Value + 1;
                    }
                    else
                    {
                        Value = ValueRange[0];
                    }
                    e.Handled = true;
                    break;

                case Key.Down:
                    ValidateInput();
                    // Mirror of Up: at the min or when null it wraps to the max, e.g. hour 0
                    // becomes 23.
                    if (Value > ValueRange[0] && Value.HasValue)
                    {
                        Value = Value - 1;
                    }
                    else
                    {
                        Value = ValueRange[1];
                    }
                    e.Handled = true;
                    break;

                case Key.Left:
                    dateTimeFormatElementList = _owner.ElementList;
                    // Position in the owner's ElementList decides the neighbour; at the first
                    // element the key is left unhandled.
                    index = dateTimeFormatElementList.IndexOf(this);
                    count = dateTimeFormatElementList.Count;
                    if (index > 0)
                    {
                        dateTimeFormatElementList[index - 1].Focus();
                        e.Handled = true;
                    }
                    break;

                case Key.Right:
                    dateTimeFormatElementList = _owner.ElementList;
                    index = dateTimeFormatElementList.IndexOf(this);
                    count = dateTimeFormatElementList.Count;
                    // At the last element the key is left unhandled.
                    if (index < count - 1)
                    {
                        dateTimeFormatElementList[++index].Focus();
                        e.Handled = true;
                    }
                    break;

                default:
                    break;
            }
        }

        void HandleInput(int num)
        {
            // Example for a month: pending "1" plus 3 gives 13; pending "1" plus 2 gives "12",
            // which reaches two digits and commits 12.
            string str = this.InputYet + num.ToString();
            int input = int.Parse(str);
            // A value past the max starts a new entry with just this digit, so after "1" then 3 in
            // a month, "3" is pending.
            if (input > this.ValueRange[1])
            {
                this.InputYet = num.ToString();
                _textblock.Text = this.InputYet;
                return;
            }

            // A leading zero counts toward length, so "0" then 5 commits 5 for a two-digit field.
            if (str.Length >= _maxLengh)
            {
                this.InputYet = "";
                _textblock.Text = str;
                ValidateInput();
            }
            else
            {
                this.InputYet = str;
                _textblock.Text = this.InputYet;
            }

        }

        /// <summary>
        /// Parses the displayed text, which may hold a pending entry.
        /// </summary>
        void ValidateInput()
        {
            if (_textblock == null || ValueRange == null)
            {
                return;
            }
            InputYet = "";
            string txt = _textblock.Text;
            int value;
            try
            {
                // Text that is not a number, such as the placeholder, throws FormatException below
                // and leaves everything unchanged.
                value = int.Parse(txt);
                // Typed two-digit years are widened to a full year before the range check, so 24
                // can pass the 1..9999 range.
                if (DateTimeFormatString == "yy" && value < 100)
                {
                    value = ConvertTwoDigitYear(value);
                }
                if (value >= this.ValueRange[0] && value <= this.ValueRange[1])
                {
                    this.Value = value;
                }
                else
                {
                    // Out-of-range input reverts to the current Value, e.g. day "00" gives 0,
                    // which is below 1.
                    _textblock.Text = this.Value.ToString();
                }
            }
            catch (FormatException)
            {
                ;
            }
        }

        void ZeroStarted()
        {
            if (_textblock == null)
                return;
            // Only two-letter non-year formats are padded: "7" becomes "00007", whose last two
            // characters give "07". The placeholder "MM" becomes "0000MM" and is cut back to "MM".
            if (DateTimeFormatString.Length == 2 && DateTimeFormatString != "yy")
            {
                string str = "0000" + _textblock.Text;
                int len = str.Length;
                str = str.Substring(len - _maxLengh);
                _textblock.Text = str;
            }
        }

        void DisplayTwoDigitYear()
        {
            if (_textblock == null)
                return;
            if (DateTimeFormatString == "yy")
            {
                // Keeps the last two characters, e.g. "2024" becomes "24"; text of two characters
                // or fewer is left alone.
                string str = _textblock.Text;
                if (str.Length > 2)
                {
                    str = str.Substring(str.Length - 2);
                    _textblock.Text = str;
                }
            }
        }

        int ConvertTwoDigitYear(int twoDigitYear)
        {
            // Inputs above 99 are reduced to their last two digits.
            if (twoDigitYear > 99)
            {
                return twoDigitYear % 100;
            }
            // Searches the 100-year window ending at the culture calendar's TwoDigitYearMax for a
            // year with the same last two digits; with a max of 2049, 24 gives 2024 and 75 gives
            // 1975.
            var c = System.Globalization.CultureInfo.CurrentCulture.Calendar;
            var max = c.TwoDigitYearMax;
            var min = max - 99;
            for (var year = min; year <= max; year++)
            {
                if (twoDigitYear == year % 100)
                {
                    return year;
                }
            }
            // Reached only when no year in the window matches, such as a negative input, which is
            // returned unchanged.
            return twoDigitYear;
        }

    }
}
