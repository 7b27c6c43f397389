using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace UFIDA.U8.Controls
{
    /// <summary>
    /// A text box with a "..." button. The button raises Editing; typed text, committed by Enter or by
    /// leaving the box, raises InputData. Without an InputData listener the typed text becomes Text and
    /// Value and Edited is raised.
    /// </summary>
    public class TextEditor : Editor
    {
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(TextEditor), new PropertyMetadata(OnTextPropertyChanged));

        private readonly TextBox _textBox;
        private readonly Button _button;
        // The text last shown or handed on, so Enter followed by leaving the box commits once.
        private string _committedText = string.Empty;

        public TextEditor()
        {
            _textBox = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };
            _button = new Button { Content = "...", MinWidth = 20 };
            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            Grid.SetColumn(_button, 1);
            grid.Children.Add(_textBox);
            grid.Children.Add(_button);
            Content = grid;

            _button.Click += (sender, e) => OnEditing();
            _textBox.KeyDown += (sender, e) =>
                                {
                                    if (e.Key == Key.Enter)
                                        CommitInput();
                                };
            _textBox.LostFocus += (sender, e) => CommitInput();
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Raised by the button; the args carry the current text and value.
        /// </summary>
        public event TextValueEditEventHandler Editing;

        /// <summary>
        /// Raised when typed text is committed; NewData.Text is the typed text.
        /// </summary>
        public event TextValueEditEventHandler InputData;

        private void OnEditing()
        {
            if (Editing != null)
                Editing(this, NewArgs(Text, Value));
        }

        private void CommitInput()
        {
            var typed = _textBox.Text;
            if (typed == _committedText)
                return;
            _committedText = typed;
            if (InputData != null)
            {
                InputData(this, NewArgs(typed, Value));
                return;
            }
            Text = typed;
            Value = typed;
            OnEdited(NewArgs(Text, Value));
        }

        private static TextValueEditEventArgs NewArgs(string text, object value)
        {
            var args = new TextValueEditEventArgs();
            args.NewData.Text = text;
            args.NewData.Value = value;
            return args;
        }

        private static void OnTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var editor = (TextEditor)d;
            editor._committedText = (string)e.NewValue ?? string.Empty;
            editor._textBox.Text = editor._committedText;
        }
    }
}
