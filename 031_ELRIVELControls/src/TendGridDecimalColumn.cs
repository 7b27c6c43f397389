/*
 * Text column whose editing box accepts only a signed decimal with a limited number of fractional
 * digits. KeyDown saves the text and caret position before each key. TextChanged checks the new
 * text against a pattern and puts the saved state back when the check fails. The saved state and
 * the skip flag are fields of the column, so every editing box it creates shares them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Text.RegularExpressions;
using System.Windows.Input;
namespace ELRIVEL.Controls
{
    public class TendGridDecimalColumn : TendGridTextColumn
    {
        public int FloatPosition
        {
            get
            {
                return _floatPosition;
            }
            set
            {
                _floatPosition = value;
            }
        }
        /// <summary>
        /// The default allows up to 100 digits after the point.
        /// </summary>
        private int _floatPosition = 100;
        private string oldText = null;
        private int oldSelectionStart = 0;
        /// <summary>
        /// Set just before restoring the old text, so the TextChanged that the restore raises is
        /// skipped once instead of being checked again.
        /// </summary>
        private bool _ignoreTextChanged = false;
        public TendGridDecimalColumn()
        {
        }

        protected override FrameworkElement GenerateEditingElement(TendGridCell cell, object dataItem)
        {
            TextBox textBox = base.GenerateEditingElement(cell, dataItem) as TextBox;
            if (textBox != null)
            {
                System.Windows.Input.InputMethod.SetIsInputMethodEnabled(textBox, false);
                textBox.KeyDown += new System.Windows.Input.KeyEventHandler(textBox_KeyDown);
                textBox.TextChanged += new System.Windows.Controls.TextChangedEventHandler(textBox_TextChanged);
            }
            return textBox;
        }

        protected override object EnsureCellEdit(System.Windows.FrameworkElement editedElement)
        {
            TextBox textBox = editedElement as TextBox;
            string text = textBox.Text;
            // A lone point passes the input pattern, so it is turned into an empty value here.
            if (text != null && text.Trim() == ".")
            {
                return "";
            }
            return text;
        }
        /// <summary>
        /// 输入框内容发生改变后验证输入框内容
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_ignoreTextChanged)
            {
                _ignoreTextChanged = false;
                return;
            }

            TextBox t = sender as TextBox;
            string newText = t.Text;
            // Empty text is accepted without checking.
            if (!string.IsNullOrEmpty(newText))
            {
                // With FloatPosition 2, "-12.34", "-" and ".5" match, while "1.234" or "1a" do not
                // and are rolled back.
                string pattern = @"^(-?\d*)(\.\d{0," + FloatPosition.ToString() + @"})?$";
                if (!Regex.IsMatch(newText, pattern))
                {
                    _ignoreTextChanged = true;
                    t.Text = oldText;
                    t.SelectionStart = oldSelectionStart;
                }
            }
        }
        /// <summary>
        /// 记录更改前信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void textBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            oldText = tb.Text;
            oldSelectionStart = tb.SelectionStart;
        }

    }
}
