using System;
using System.Windows;
using System.Windows.Controls;

namespace UFIDA.U8.Controls
{
    /// <summary>
    /// Base of the value editors: holds the edited value and reports a finished edit through Edited.
    /// </summary>
    public class Editor : UserControl
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(object), typeof(Editor), null);

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Raised when an edit is finished, with the new text and value.
        /// </summary>
        public event TextValueEditEventHandler Edited;

        protected virtual void OnEdited(TextValueEditEventArgs e)
        {
            if (Edited != null)
                Edited(this, e);
        }
    }

    /// <summary>
    /// Text and value of an edit.
    /// </summary>
    public class TextValue
    {
        public string Text { get; set; }

        public object Value { get; set; }
    }

    public class TextValueEditEventArgs : EventArgs
    {
        public TextValueEditEventArgs()
        {
            NewData = new TextValue();
        }

        public TextValue NewData { get; set; }
    }

    public delegate void TextValueEditEventHandler(object sender, TextValueEditEventArgs e);
}
