// Stand-in for the Silverlight Toolkit's AutoCompleteBox (System.Windows.Controls.Input), which is not
// served for WPF: a templated control whose "Text" part is a TextBox kept in step with the Text
// property; every change of Text reaches OnTextChanged. It offers no drop-down of suggestions.
namespace System.Windows.Controls
{
    [TemplatePart(Name = ElementTextBox, Type = typeof(TextBox))]
    public class AutoCompleteBox : Control
    {
        private const string ElementTextBox = "Text";

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(AutoCompleteBox),
                                        new PropertyMetadata(string.Empty, OnTextPropertyChanged));

        private TextBox _textBox;

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            if (_textBox != null)
                _textBox.TextChanged -= OnTextBoxTextChanged;
            base.OnApplyTemplate();
            _textBox = GetTemplateChild(ElementTextBox) as TextBox;
            if (_textBox != null)
            {
                _textBox.Text = Text ?? string.Empty;
                _textBox.TextChanged += OnTextBoxTextChanged;
            }
        }

        protected virtual void OnTextChanged(RoutedEventArgs e)
        {
        }

        private void OnTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            // Typed text becomes the control's Text; an unchanged value raises nothing.
            if (_textBox.Text != (Text ?? string.Empty))
                Text = _textBox.Text;
        }

        private static void OnTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (AutoCompleteBox)d;
            var text = (string)e.NewValue ?? string.Empty;
            if (box._textBox != null && box._textBox.Text != text)
                box._textBox.Text = text;
            box.OnTextChanged(new RoutedEventArgs());
        }
    }
}
