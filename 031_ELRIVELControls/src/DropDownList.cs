/*
 * A drop-down list control that pairs the inherited text box with an inner ListBox of ListData
 * items, filled from ListDatas or from a '|'-separated ListStrings. When input is limited, text
 * changes in the box are autocompleted against item texts. EnsureText runs on Enter or on a mouse
 * click; it matches the typed text against the items and either commits it or restores the
 * previous Text. Selecting in the list rebuilds Text by joining the selected items with
 * TextSplitter, raises SelectionChanged and, in single mode, closes the popup. Handlers and item
 * styles are only wired in OnApplyTemplate, and the CancelSelect and _keyPressed flags switch
 * parts of the selection handler off while the control changes the selection itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ELRIVEL.Controls
{
    /// <summary>
    /// 表示一个下拉列表框
    /// </summary>
    public sealed class DropDownList : TendGridCustomButton
    {
        #region 更改选择事件

        /// <summary>
        /// 更改选择事件
        /// </summary>
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        #endregion

        #region 分隔符属性

        /// <summary>
        /// 文本内容多选时的分隔符
        /// </summary>
        public char TextSplitter
        {
            get { return _splitter; }
            set { _splitter = value; }
        }

        /// <summary>
        /// Used both to split multi-select input in EnsureText and to join selected item texts in
        /// SetText, so the two stay symmetric.
        /// </summary>
        private char _splitter = ',';

        #endregion

        #region 选择模式依赖属性

        /// <summary>
        /// Defaults to Single; every change is forwarded to the inner list box and swaps its item
        /// container style through the callback.
        /// </summary>
        public static readonly DependencyProperty SelectionModeProperty =
            DependencyProperty.Register(
                "SelectionMode",
                typeof(SelectionMode),
                typeof(DropDownList),
                new PropertyMetadata(
                    SelectionMode.Single,
                    new PropertyChangedCallback(OnSelectionModePropertyChanged)));

        public SelectionMode SelectionMode
        {
            get { return (SelectionMode)GetValue(SelectionModeProperty); }
            set { SetValue(SelectionModeProperty, value); }
        }
        
        private static void OnSelectionModePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var mode = (SelectionMode)e.NewValue;

            var downList = d as DropDownList;
            // The list box is created in a field initializer, so it exists even when the mode is
            // set before the template is applied.
            var listbox = downList._listbox;

            listbox.SelectionMode = mode;
            // Before OnApplyTemplate the two styles are still null, which is why OnApplyTemplate
            // calls EnsureListBoxItemStyle again once it has loaded them.
            downList.EnsureListBoxItemStyle(mode);
        }
        
        #endregion

        #region 选定的项目

        /// <summary>
        /// 获得选中项目（单选时）
        /// </summary>
        public ListData SelectedListData
        {
            // Null when nothing is selected.
            get { return _listbox.SelectedItem as ListData; }
        }

        /// <summary>
        /// 获得选中项目列表（多选时）
        /// </summary>
        public IList SelectedListDatas
        {
            // Returns the list box's live collection; EnsureText clears and fills it directly to
            // change the selection.
            get { return _listbox.SelectedItems; }
        }

        #endregion

        #region 可选项数据

        /// <summary>
        /// 列表框数据
        /// </summary>
        public ObservableCollection<ListData> ListDatas
        {
            get { return _listDatas; }
            // InitDownList binds the list box to whatever instance this field holds when the
            // template is applied.
            internal set { _listDatas = value; }
        }

        private ObservableCollection<ListData> _listDatas = new ObservableCollection<ListData>();


        
        /// <summary>
        /// 列表框数据
        /// </summary>
        public string ListStrings
        {
            get { return _listStrings; }
            set
            {
                _listStrings = value;
                convert2ListDataFormat();
            }
        }

        /// <summary>
        /// Splits on '|' and rebuilds the existing collection in place, giving each piece as both
        /// Text and Content and its zero-based index as Value; "Red|Green" yields items with values
        /// "0" and "1", and empty pieces such as the middle of "A||B" become empty items.
        /// </summary>
        private void convert2ListDataFormat()
        {
            string[] strs = _listStrings.Split('|');

            _listDatas.Clear();
            for (int i = 0; i < strs.GetLength(0); i++)
            {
                var s = strs[i];
                _listDatas.Add(new ListData { Text = s, Content = s, Value = i.ToString() });
            }

        }

        private string _listStrings;

        #endregion

        #region 是否限制输入

        /// <summary>
        /// 是否限制输入
        /// </summary>
        public bool LimitedInput
        {
            get { return _limitedInput; }
            set
            {
                _limitedInput = value;
                // Before the template is applied there is no text box yet, so OnApplyTemplate
                // applies the stored flag later.
                if (_textbox != null)
                    _textbox.IsEnabled = !_limitedInput;
            }
        }

        /// <summary>
        /// When true, the text box is disabled and EnsureText only accepts text that matches an
        /// item; when false, the text box is enabled and EnsureText takes the input as it stands.
        /// </summary>
        private bool _limitedInput = true;

        #endregion

        #region 列表框

        private MyListBox _listbox = new MyListBox();

        /// <summary>
        /// 列表框
        /// </summary>
        public FrameworkElement InnerControl
        {
            // Hides the base member with a private setter so only the constructor places the list
            // box into the drop-down.
            get { return base.InnerControl; }
            private set { base.InnerControl = value; }
        }

        #endregion

        /// <summary>
        /// cotr
        /// </summary>
        public DropDownList()
        {
            InnerControl = _listbox;

            LimitedInput = true;
        }

        /// <summary>
        /// 为选中项目设置新的一组样式
        /// </summary>
        private Style _checkedListBoxItemStyle;

        /// <summary>
        /// 还原列表框项目的样式
        /// </summary>
        private Style _defaultListboxItemContainerStyle;

        /// <summary>
        /// 确保列表框项目的样式正确
        /// </summary>
        internal void EnsureListBoxItemStyle(SelectionMode mode)
        {
            // Single mode uses the default container style; Multiple and Extended both use the
            // checked style.
            _listbox.ItemContainerStyle = (mode == SelectionMode.Single) ?
                _defaultListboxItemContainerStyle : _checkedListBoxItemStyle;
        }

        /// <summary>
        /// Loads the two item styles before applying them, then hooks the list box and text box
        /// handlers, applies LimitedInput to the text box, and finally binds the items and selects
        /// the one matching Text.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // 为选中项的更换列表框样式
            var downList = GetTemplateChild("Root") as Grid;
            // Without a Root grid both styles stay null, so the list box gets a null container
            // style.
            if (downList != null)
            {
                _checkedListBoxItemStyle =
                    downList.Resources["CheckedListBoxItemStyle"] as Style;
                _defaultListboxItemContainerStyle =
                    downList.Resources["DefaultListboxItemContainerStyle"] as Style;
            }

            EnsureListBoxItemStyle(SelectionMode);

            // 选择事件
            _listbox.SelectionChanged += _downList_SelectionChanged;

            _textbox.IsEnabled = !LimitedInput;
            _textbox.TextChanged += _textbox_TextChanged;

            _textbox.SizeChanged += _textbox_SizeChanged;
            _textbox.LostFocus += _textbox_LostFocus;

            MouseClickEvent += DropDownList_MouseClickEvent;

            InitDownList();
        }

        /// <summary>
        /// CancelSelect stops the selection handler from rewriting Text, raising SelectionChanged
        /// or closing the popup while SelectText and EnsureText adjust the selection; it is cleared
        /// afterwards so user selections work again.
        /// </summary>
        private void DropDownList_MouseClickEvent(object sender, EventArgs e)
        {
            CancelSelect = true;

            SelectText();

            EnsureText();

            CancelSelect = false;
        }

        /// <summary>
        /// Selects the first item whose Text equals Text exactly and case-sensitively; if none
        /// matches, the current selection is left as it is. Every item is cast to ListData.
        /// </summary>
        internal void SelectText()
        {
            foreach (var lItem in _listbox.Items)
            {
                if (((ListData)lItem).Text == Text)
                {
                    _listbox.SelectedItem = lItem;
                    break;
                }
            }
        }

        private void _textbox_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 单选模式要确保完全输入了列表项一样的字符后才进行赋值；否则还原为原来的文本。
        /// 多选模式如果输没有一个选中项，还原为原来的文本。
        /// </summary>
        public void EnsureText()
        {
            var textbox = _textbox;
            if (textbox != null)
            {
                string input = textbox.Text;
                // With limited input, single mode accepts only an exact, case-sensitive item text
                // and otherwise puts the previous Text back into the box; multi mode selects every
                // item named in the input and reverts only when none is named. Without limited
                // input the raw text is committed.
                if (LimitedInput)
                {
                    if (SelectionMode == SelectionMode.Single)
                    {
                        bool match = false;
                        foreach (var lItem in _listDatas)
                        {
                            if (lItem.Text == input)
                            {
                                // Unless CancelSelect is set, this selection already runs the
                                // selection handler, which sets Text from the item; the assignment
                                // below then sets the same value again.
                                _listbox.SelectedItem = lItem;
                                match = true;
                                break;
                            }
                        }
                        if (match)
                        {
                            Text = input;
                        }
                        else
                        {
                            _textbox.Text = Text == null ? string.Empty : Text;
                        }
                    }
                    else
                    {
                        // 多选模式下的 Text，是选中项的“值”的拼接。

                        // 1. 将当前输入值解析拆分（由设定的分隔符分隔）成集合
                        string[] lsStrs = input.Split(_splitter);
                        // Pieces are compared as they stand, with no trimming: with items "a",
                        // "b", "c" and splitter ',', input "a,b,x" selects "a" and "b", but "a, b"
                        // selects only "a" because the second piece is " b".
                        var hashedSet = new List<string>(lsStrs);

                        // 2. 看看当前列表项里有哪个的值是匹配的
                        var matchItems = new List<ListData>();
                        // Matched items keep the order of ListDatas, not the order they were typed
                        // in.
                        foreach (var ld in _listDatas)
                        {
                            if (hashedSet.Contains(ld.Text))
                                matchItems.Add(ld);
                        }

                        // Each Clear and Add raises the selection handler, which rebuilds Text
                        // from the selection, e.g. "a,b"; when called from the mouse-click handler
                        // CancelSelect is set, so Text is not rebuilt here.
                        if (matchItems.Count > 0)
                        {
                            // 多选模式下，用选中项重建Text字符串
                            SelectedListDatas.Clear();
                            foreach (var ld in matchItems)
                            {
                                SelectedListDatas.Add(ld);
                            }
                        }
                        else
                        {
                            // No item was named, so the text box shows the last committed Text
                            // again, or an empty string when Text is null.
                            _textbox.Text = Text == null ? string.Empty : Text;
                        }
                    }
                }
                else
                {
                    Text = input;
                }
            }
            else
            {
                // Without a text box there is no input to check, so Text is cleared.
                Text = null;
            }
        }

        private void _textbox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The list box is at least as wide as the text box and at most 300; if the text box is
            // wider than 300, MinWidth takes precedence over MaxWidth in WPF layout.
            _listbox.MinWidth = _textbox.ActualWidth;
            _listbox.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            _listbox.MaxWidth = 300;
        }

        internal void ClearSelection()
        {
            Text = null;
            // Resetting old makes the next non-empty text count as growth, so autocompletion can
            // run on it.
            old = "";

            // If an item was selected, this raises the selection handler, which sets Text to an
            // empty string right after it was set to null.
            _listbox.SelectedIndex = -1;
        }

        /// <summary>
        /// 初始化列表框数据
        /// </summary>
        private void InitDownList()
        {
            // Setting null first forces the list box to rebind even when the same collection is
            // assigned again.
            _listbox.ItemsSource = null;
            _listbox.ItemsSource = _listDatas;

            SelectText();
        }

        protected override void _textbox_KeyDown(object sender, KeyEventArgs e)
        {
            // While the popup is open, Up and Down move the selection with _keyPressed set so
            // single mode does not close the popup, and Enter closes it.
            if (this.IsOpen)
            {
                switch (e.Key)
                {
                    case Key.Up:
                    case Key.Down:
                        if (e.Key == Key.Down)
                        {
                            // From no selection (-1) Down goes to index 0; with an empty list
                            // Count - 1 is -1, so nothing moves.
                            if (_listbox.SelectedIndex < _listbox.Items.Count - 1)
                            {
                                _keyPressed = true;
                                _listbox.SelectedIndex += 1;
                                _keyPressed = false;
                            }
                        }
                        else
                        {
                            if (_listbox.SelectedIndex > 0)
                            {
                                _keyPressed = true;
                                _listbox.SelectedIndex -= 1;
                                _keyPressed = false;
                            }
                        }
                        e.Handled = true;
                        break;
                    case Key.Enter:
                        this.IsOpen = false;
                        e.Handled = true;
                        break;
                }
            }
            else
            {
                // While closed, Ctrl+Down opens the popup, plain Up and Down move the selection,
                // which sets Text through the selection handler, and Enter checks the typed text
                // with EnsureText.
                switch (e.Key)
                {
                    case Key.Up:
                    case Key.Down:
                        if (e.Key == Key.Down)
                        {
                            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                            {
                                this.OpenPopup();
                            }
                            else if (_listbox.SelectedIndex < _listbox.Items.Count - 1)
                            {
                                _listbox.SelectedIndex += 1;
                            }
                        }
                        else
                        {
                            if (_listbox.SelectedIndex > 0)
                            {
                                _listbox.SelectedIndex -= 1;
                            }
                        }
                        e.Handled = true;
                        break;
                    case Key.Enter:
                        EnsureText();
                        break;
                }
            }
        }

        /// <summary>
        /// 是否取消选择项中的 SelectionChanged 事件的处理逻辑
        /// </summary>
        private bool CancelSelect { get; set; }

        /// <summary>
        /// 列表框选择事件
        /// </summary>
        private void _downList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Set only by the mouse-click handler for the duration of its own selection changes.
            if (CancelSelect)
                return;

            var selectedItems = _listbox.SelectedItems;

            // 更改选中文本
            SetText(selectedItems);

            // 选中项改变事件
            var handler = SelectionChanged;
            if (handler != null)
            {
                // The list box's own event arguments are passed on unchanged.
                handler(this, e);
            }

            // 单选的话需要手动关闭
            if (SelectionMode == SelectionMode.Single && !_keyPressed)
            {
                this.ClosePopup();
            }
        }

        /// <summary>
        /// True only around the arrow-key index changes made while the popup is open.
        /// </summary>
        private bool _keyPressed = false;

        /// <summary>
        /// Joins each selected item's ToString, which for ListData is its Text, with the splitter
        /// in the order of SelectedItems; "a" then "b" with ',' gives "a,b", and an empty selection
        /// yields an empty Text.
        /// </summary>
        private void SetText(IList selectedItems)
        {
            string val = "";
            for (int i = 0; i < selectedItems.Count; i++)
            {
                if (i > 0)
                {
                    val += _splitter.ToString();
                }

                val += selectedItems[i].ToString();
            }

            Text = val;
        }

        /// <summary>
        /// The text box's text as of the previous TextChanged, the typed text rather than any
        /// completion added to it; a longer new text means characters were added.
        /// </summary>
        string old = "";
        /// <summary>
        /// Autocompletes only when input is limited, nothing is selected, the caret is at the end
        /// and the text grew, so deleting characters never triggers a completion. A case-sensitive
        /// prefix pass over all items runs first, then a case-insensitive one.
        /// </summary>
        private void _textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var tb = sender as TextBox;
            string newStr = tb.Text;
            int newLength = newStr.Length;

            if (LimitedInput &&
                tb.SelectionLength == 0 &&
                tb.SelectionStart == newLength &&
                newLength > old.Length
            )
            {
                bool match = false;
                foreach (var ld in _listDatas)
                {
                    var str = ld.Text;
                    if (MatchStringPart(str, newStr, true))
                    {
                        _textbox.TextChanged -= _textbox_TextChanged;
                        // The handler is detached while the full item text is written, so this
                        // assignment does not re-enter autocompletion.
                        tb.Text = str;
                        _textbox.TextChanged += _textbox_TextChanged;

                        // Selecting the added tail lets the next keystroke replace it; for item
                        // "Apple" and typed "ap", the case-insensitive pass sets "Apple" with
                        // start 2 and length 3 so "ple" is selected, and the typed casing is
                        // replaced by the item's.
                        tb.SelectionStart = newLength;
                        tb.SelectionLength = str.Length - newLength;

                        match = true;
                        break;
                    }
                }

                if (!match)
                {
                    foreach (var ld in _listDatas)
                    {
                        var str = ld.Text;
                        if (MatchStringPart(str, newStr, false))
                        {
                            _textbox.TextChanged -= _textbox_TextChanged;
                            tb.Text = str;
                            _textbox.TextChanged += _textbox_TextChanged;

                            tb.SelectionStart = newLength;
                            tb.SelectionLength = str.Length - newLength;

                            break;
                        }
                    }
                }
            }

            // Stores the typed text, not the completed one, so the next keystroke that replaces
            // the selected tail still reads as growth.
            old = newStr;
        }

        /// <summary>
        /// Returns true when part equals one of str's prefixes, from the empty one up to str
        /// itself; with matchCase false both sides are lower-cased with the current culture first.
        /// For "Apple", "App" matches but "pp" does not.
        /// </summary>
        private bool MatchStringPart(string str, string part, bool matchCase)
        {
            bool res = false;
            int len1 = str.Length;
            for (int i = 0; i <= len1; i++)
            {
                string sub = str.Substring(0, i);
                if (!matchCase)
                {
                    sub = sub.ToLower();
                    part = part.ToLower();
                }
                if (sub == part)
                {
                    res = true;
                    break;
                }
            }

            return res;
        }
    }

    /// <summary>
    /// ListBox
    /// </summary>
    class MyListBox : ListBox
    {
    }

    /// <summary>
    /// 列表框数据
    /// </summary>
    public class ListData : ContentControl
    {
        /// <summary>
        /// 此实体数据的值
        /// </summary>
        public string Value { get; set; }

        private string _text;

        /// <summary>
        /// 此实体显示出来的文本
        /// </summary>
        public string Text
        {
            // Falls back to Content when no text was set or it is empty; Content that is not a
            // string gives null.
            get { return string.IsNullOrEmpty(_text) ? (base.Content as string) : _text; }
            set { _text = value; }

        }

        /// <summary>
        /// 重写为的 Text
        /// </summary>
        public override string ToString()
        {
            // SetText relies on this to build the control's Text from the selected items.
            return Text;
        }
    }
}
