/*
 * Shows the paging state of a PageSet and lets the user change its current page and page size. The
 * style is read once from a XAML resource and cached for all instances. OnApplyTemplate finds the
 * named template parts, wires their handlers and then runs SetControlState to enable or disable
 * the navigation buttons. Typed values are committed on Enter or on focus loss through
 * ProcessUserInput and ResetValue, which clamp them and write them to the PageSet. Replacing the
 * PageSet moves the event subscriptions and the DataContext binding to the new one, and each
 * CurrentPageChanged from the PageSet is raised again by this control.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Resources;
using UFIDA.U8.BSP.Controls.Resources;
using UFIDA.U8.Controls;
using UFIDA.U8.Portal.Framework.Utils;

namespace UFIDA.U8.BSP.Controls
{
    /// <summary>
    ///     DataPagerControl封装了PageSet。
    /// </summary>
    public class DataPagerControl : Control, INotifyPropertyChanged
    {
        /// <summary>
        /// Every change of this property, including the one made in the constructor, runs
        /// OnPageSetChanged.
        /// </summary>
        public static readonly DependencyProperty PageSetProperty =
            DependencyProperty.Register("PageSet", typeof (PageSet), typeof (DataPagerControl),
                                        new PropertyMetadata(OnPageSetChanged));

        /// <summary>
        /// The default title comes from the Texts.PageSize resource, so it is used unless a caller
        /// sets another.
        /// </summary>
        public static readonly DependencyProperty PageSizeTitleProperty =
            DependencyProperty.Register("PageSizeTitle", typeof(string), typeof(DataPagerControl),
                                        new PropertyMetadata(Texts.PageSize));

        /// <summary>
        /// Template part names. ResetValue also switches on TextBox.Name against two of these, so
        /// the text boxes in the template must carry exactly these names.
        /// </summary>
        private const string ElementGridContainerName = "GridContainer";
        private const string ElementTextBlockRecordCountName = "TextBlockRecordCount";
        private const string ElementTextBoxPageSizeCountName = "TextBoxPageSize";
        private const string ElementButtonMoveFirstName = "ButtonMoveFirst";
        private const string ElementButtonMovePreviousName = "ButtonMovePrevious";
        private const string ElementTextBoxCurrentPageName = "TextBoxCurrentPage";
        private const string ElementButtonMoveNextName = "ButtonMoveNext";
        private const string ElementButtonMoveLastName = "ButtonMoveLast";

        //是否用户手动修改CurrentPage
        public bool IsManual;


        /// <summary>
        /// Shared by all instances and filled on first read of DefaultStyle.
        /// </summary>
        private static Style _defaultStyle;
        private Button _buttonMoveFirst;
        private Button _buttonMoveLast;
        private Button _buttonMoveNext;

        private Button _buttonMovePrevious;

        //GridContainer模板中的子元素
        private Grid _gridContainer;

        //PageSetSize模板中的子元素
        private TextBlock _textBlockRecordCount;

        //CurrentPage模板中的子元素
        private TextBox _textBoxCurrentPage;
        /// <summary>
        /// Last committed text of the current-page box. ProcessUserInput skips input equal to it
        /// and falls back to it when the typed text does not parse.
        /// </summary>
        private string _textBoxCurrentPageText;
        private TextBox _textBoxPageSize;
        /// <summary>
        /// Last committed text of the page size box, used the same way. It is always produced from
        /// an int, so int.Parse on it succeeds.
        /// </summary>
        private string _textBoxPageSizeText;

        /// <summary>
        ///     初始化 <see cref="DataPagerControl" />，使用默认样式，初始化一个PageSet。
        /// </summary>
        public DataPagerControl()
        {
            Style = DefaultStyle;
            // Setting PageSet here runs OnPageSetChanged before any template exists: the
            // DataContext binding and the event subscriptions are made, but SetControlState finds
            // no buttons yet.
            PageSet = new PageSet();

            BorderThickness = new Thickness(0, 1, 0, 1);
            BorderBrush = new SolidColorBrush(Colors.LightGray);

            // Loaded binds the PageSet's DataContext again once the control is in the tree.
            Loaded += DataPagerControl_Loaded;
        }

        /// <summary>
        ///     获取或设置分页控件的默认样式。
        /// </summary>
        /// <value>分页控件默认样式。</value>
        public static Style DefaultStyle
        {
            // A null result is not kept as a cached value, so the next read calls GetDefaultStyle
            // again.
            get { return _defaultStyle ?? (_defaultStyle = GetDefaultStyle()); }
        }

        private static Style GetDefaultStyle()
        {
            // The XAML is read from this assembly's component resources and parsed at run time,
            // not merged into the application's resources.
            var info = Application.GetResourceStream(new Uri("/UFIDA.U8.BSP.Controls;component/Themes/DataPagerControlStyle.xaml", UriKind.Relative));
            using (var reader = new StreamReader(info.Stream))
            {
                var dictionary = XamlReader.Parse(reader.ReadToEnd()) as ResourceDictionary;
                if (dictionary == null)
                    return null;

                // The "as" casts give null if the file's root is not a ResourceDictionary or the
                // entry is not a Style.
                return dictionary["DataPagerControlStyle"] as Style;
            }
        }

        /// <summary>
        ///     在应用了模版后执行
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // All parts must be resolved before SetControlState, which reads the button fields;
            // each Process method leaves its field null when the part is missing.
            ProcessGridContainer();
            ProcessTextBlockRecordCount();
            ProcessTextBoxPageSize();
            ProcessButtonMoveFirst();
            ProcessButtonMovePrevious();
            ProcessTextBoxCurrentPage();
            ProcessButtonMoveNext();
            ProcessButtonMoveLast();

            SetControlState();
        }

        /// <summary>
        /// 重置当前页为1
        /// </summary>
        public void ResetCurrentPage()
        {
            // This goes through the same clamp path as typed input. If PageCount is 0, the page 1
            // asked for is clamped down to 0. Before the template is applied there is no box, so
            // only the PageSet is set.
            if (_textBoxCurrentPage == null)
            {
                if (PageSet != null)
                    PageSet.CurrentPage = Math.Min(1, PageSet.PageCount);
                return;
            }
            ResetValue(_textBoxCurrentPage, 1);
        }

        private void ProcessGridContainer()
        {
            // Template bindings inside the grid read from the PageSet through this DataContext;
            // OnPageSetChanged keeps it in step when the PageSet is replaced.
            _gridContainer = GetTemplateChild(ElementGridContainerName) as Grid;
            //设置数据源
            if (_gridContainer != null && PageSet != null)
                _gridContainer.DataContext = PageSet;
        }

        private void ProcessTextBlockRecordCount()
        {
            _textBlockRecordCount = GetTemplateChild(ElementTextBlockRecordCountName) as TextBlock;
            if (_textBlockRecordCount == null)
                return;
            // A fixed opaque brush and bold weight override whatever the template gives the record
            // count.
            _textBlockRecordCount.Foreground = new SolidColorBrush(Color.FromArgb(255, 242, 40, 0));
            _textBlockRecordCount.FontWeight = FontWeights.Bold;
        }

        private void ProcessTextBoxPageSize()
        {
            _textBoxPageSize = GetTemplateChild(ElementTextBoxPageSizeCountName) as TextBox;
            if (_textBoxPageSize == null)
                return;
            _textBoxPageSize.Foreground = new SolidColorBrush(Color.FromArgb(255, 9, 154, 228));
            _textBoxPageSize.FontWeight = FontWeights.Bold;
            // Selecting all on focus lets a typed number replace the old one.
            _textBoxPageSize.GotFocus += (sender, e) => SelectAllText(_textBoxPageSize);
            // Focus loss commits the value like Enter does, but only Enter sets IsManual.
            _textBoxPageSize.LostFocus += (sender, e) => ProcessUserInput(_textBoxPageSize, _textBoxPageSizeText);
            _textBoxPageSize.KeyDown += (sender, e) =>
                                        {
                                            if (e.Key == Key.Enter)
                                            {
                                                IsManual = true;
                                                ProcessUserInput(_textBoxPageSize, _textBoxPageSizeText);
                                            }
                                        };

            // The box and its baseline start equal, so leaving the box unedited commits nothing.
            _textBoxPageSize.Text = PageSet.PageSize.ToString();
            _textBoxPageSizeText = _textBoxPageSize.Text;
        }

        private void ProcessButtonMoveFirst()
        {
            _buttonMoveFirst = GetTemplateChild(ElementButtonMoveFirstName) as Button;
            if (_buttonMoveFirst == null)
                return;
            _buttonMoveFirst.Click += (sender, e) =>
                                      {
                                          if (PageSet != null)
                                          {
                                              IsManual = true;
                                              // Sets page 1 even when already there; the button is
                                              // disabled on pages 0 and 1 by SetControlState.
                                              PageSet.CurrentPage = 1;
                                          }
                                      };
        }

        private void ProcessButtonMovePrevious()
        {
            _buttonMovePrevious = GetTemplateChild(ElementButtonMovePreviousName) as Button;
            if (_buttonMovePrevious == null)
                return;
            _buttonMovePrevious.Click += (sender, e) =>
                                         {
                                             // The guard keeps the page from going below 1.
                                             if (PageSet != null && PageSet.CurrentPage>1)
                                             {
                                                 IsManual = true;
                                                 PageSet.CurrentPage-=1;
                                             }
                                         };
        }

        private void ProcessTextBoxCurrentPage()
        {
            _textBoxCurrentPage = GetTemplateChild(ElementTextBoxCurrentPageName) as TextBox;
            if (_textBoxCurrentPage == null)
                return;
            _textBoxCurrentPage.Foreground = new SolidColorBrush(Color.FromArgb(255, 9, 154, 228));
            _textBoxCurrentPage.FontWeight = FontWeights.Bold;
            _textBoxCurrentPage.GotFocus += (sender, e) => SelectAllText(_textBoxCurrentPage);
            _textBoxCurrentPage.LostFocus += (sender, e) => ProcessUserInput(_textBoxCurrentPage, _textBoxCurrentPageText);
            _textBoxCurrentPage.KeyDown += (sender, e) =>
                                           {
                                               if (e.Key == Key.Enter)
                                               {
                                                   // Enter here marks the change as manual, as in the
                                                   // page size box.
                                                   IsManual = true;
                                                   ProcessUserInput(_textBoxCurrentPage, _textBoxCurrentPageText);
                                               }
                                           };
            // The baseline starts as the template's text; SetControlState, run right after,
            // replaces it with the PageSet's current page.
            _textBoxCurrentPageText = _textBoxCurrentPage.Text;
        }

        private void ProcessButtonMoveNext()
        {
            _buttonMoveNext = GetTemplateChild(ElementButtonMoveNextName) as Button;
            if (_buttonMoveNext == null)
                return;
            _buttonMoveNext.Click += (sender, e) =>
                                     {
                                         // The guard keeps the page from passing PageCount. Each
                                         // of these buttons only changes the PageSet; the button
                                         // states are refreshed when the PageSet raises
                                         // CurrentPageChanged.
                                         if (PageSet != null && PageSet.CurrentPage < PageSet.PageCount)
                                         {
                                             IsManual = true;
                                             PageSet.CurrentPage++;
                                         }
                                     };
        }

        private void ProcessButtonMoveLast()
        {
            _buttonMoveLast = GetTemplateChild(ElementButtonMoveLastName) as Button;
            if (_buttonMoveLast == null)
                return;
            _buttonMoveLast.Click += (sender, e) =>
                                     {
                                         if (PageSet != null)
                                         {
                                             IsManual = true;
                                             // Jumps to PageCount, which is 0 when there are no
                                             // pages.
                                             PageSet.CurrentPage = PageSet.PageCount;
                                         }
                                     };
        }

        private static void SelectAllText(TextBox textBox)
        {
            // An existing selection is left alone, so a selection the user made is kept.
            if (textBox.SelectionLength == 0)
                textBox.Select(0, textBox.Text.Length);
        }

        private void ProcessUserInput(TextBox textBox, string previousText)
        {
            // Unchanged text returns early, so repeated focus loss or Enter on the same value does
            // not write to the PageSet again.
            if (string.Compare(previousText, textBox.Text, StringComparison.CurrentCulture) == 0)
                return;

            int newValue;
            // Text that parses is clamped by ResetValue; text that does not is replaced by the
            // previous value. Example: baseline "3", typed "abc" gives ResetValue(box, 3) and the
            // box shows "3" again.
            if (int.TryParse(textBox.Text, out newValue))
            {
                ResetValue(textBox, newValue);
            }
            else
            {
                ResetValue(textBox, int.Parse(previousText));
            }
        }

        private void ResetValue(TextBox textBox, int num)
        {
            // The box is identified by its template name, so one method serves both text boxes; a
            // box with any other name is ignored.
            switch (textBox.Name)
            {
                case ElementTextBoxCurrentPageName:
                {
                    var pageCount = PageSet.PageCount;
                    // The lower bound is tested first, so with PageCount 0 any value ends as 0:
                    // typed 5 gives 0, and 1 gives 0 as well. With PageCount 4, typed 9 gives 4
                    // and typed -2 gives 1.
                    if (num < 1)
                        num = 1;
                    else if (num > pageCount)
                        num = pageCount;

                    // Baseline, PageSet and box text all end at the clamped value, so the next
                    // unedited focus loss returns early in ProcessUserInput.
                    _textBoxCurrentPageText = num.ToString(CultureInfo.CurrentCulture);
                    PageSet.CurrentPage = num;
                    textBox.Text = num.ToString(CultureInfo.CurrentCulture);
                    break;
                }

                case ElementTextBoxPageSizeCountName:
                {
                    var min = PageSet.MinPageSize;
                    var max = PageSet.MaxPageSize;
                    // Example: with MinPageSize 10 and MaxPageSize 100, typed 500 becomes 100 and
                    // typed 3 becomes 10.
                    if (num < min)
                        num = min;
                    else if (num > max)
                        num = max;

                    _textBoxPageSizeText = num.ToString(CultureInfo.CurrentCulture);
                    PageSet.PageSize = num;
                    textBox.Text = num.ToString(CultureInfo.CurrentCulture);
                    // After the PageSet is updated, the new size is passed as text through
                    // HtmlProxy under the name "SyncMsgCenterPageSizeToJs".
                    HtmlProxy.Invoke("SyncMsgCenterPageSizeToJs", num.ToString());
                    break;
                }
            }
        }

        /// <summary>
        ///     PageSet属性更改时将会执行
        /// </summary>
        /// <param name="o"></param>
        /// <param name="e"></param>
        protected static void OnPageSetChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var dataPager = o as DataPagerControl;
            if (dataPager == null)
                return;

            //设置控件的DataContext
            if (dataPager._gridContainer != null)
                dataPager._gridContainer.DataContext = e.NewValue;

            if (e.OldValue != null)
            {
                var oldPageSet = e.OldValue as PageSet;
                if (oldPageSet == null)
                    return;
                //和之前的PageSet解除绑定
                oldPageSet.ClearValue(DataContextProperty);
                //卸载之前PageSet试图属性
                oldPageSet.CurrentPageChanged -= dataPager.pageSet_CurrentPageChanged;
                oldPageSet.RecordCountReset -= dataPager.pageSet_RecordCountReset;
            }

            if (e.NewValue != null)
            {
                var newPageSet = e.NewValue as PageSet;
                if (newPageSet == null)
                    return;
                //绑定新的PageSet
                UpdatePageSet(dataPager);
                //更改PageSet视图属性
                newPageSet.CurrentPageChanged += dataPager.pageSet_CurrentPageChanged;
                newPageSet.RecordCountReset += dataPager.pageSet_RecordCountReset;
            }

            //关联动态更改分页控件的View

            dataPager.SetControlState();
            dataPager.NotifyPropertyChanged("PageSet");
        }

        private void pageSet_CurrentPageChanged(object sender, PageSetEventArgs e)
        {
            // The control's own CurrentPageChanged is raised before the buttons and the typed-page
            // baseline are refreshed.
            OnCurrentPageChanged();
            SetControlState();
        }

        private void pageSet_RecordCountReset(object sender, PageSetEventArgs e)
        {
            // A new record count can change PageCount, so the next and last buttons are evaluated
            // again.
            SetControlState();
        }

        private void DataPagerControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (PageSet == null)
                return;
            UpdatePageSet(this);
        }

        private static void UpdatePageSet(DataPagerControl control)
        {
            // The PageSet's DataContext follows the control's DataContext, including one inherited
            // from a parent.
            var binding = new Binding("DataContext") {Source = control};
            control.PageSet.SetBinding(DataContextProperty, binding);
        }

        private void SetControlState()
        {
            if (PageSet == null)
            {
                // Without a PageSet the control and all its parts are disabled.
                IsEnabled = false;
                return;
            }

            IsEnabled = true;
            // The typed-page baseline follows the PageSet, also when the buttons or the host move
            // the page, so typed input is compared with the page shown and always parses.
            _textBoxCurrentPageText = PageSet.CurrentPage.ToString(CultureInfo.CurrentCulture);
            // Page 0 (no pages) and page 1 both disable first and previous.
            if (PageSet.CurrentPage == 0 || PageSet.CurrentPage == 1)
            {
                if (_buttonMoveFirst != null)
                    _buttonMoveFirst.IsEnabled = false;

                if (_buttonMovePrevious != null)
                    _buttonMovePrevious.IsEnabled = false;
            }
            else
            {
                if (_buttonMoveFirst != null)
                    _buttonMoveFirst.IsEnabled = true;

                if (_buttonMovePrevious != null)
                    _buttonMovePrevious.IsEnabled = true;
            }

            // Next and last need a page after the current one and more than one page. Example:
            // page 3 of 3 disables them; page 1 of 1 disables all four buttons.
            if (PageSet.CurrentPage < PageSet.PageCount && PageSet.PageCount > 1)
            {
                if (_buttonMoveLast != null)
                    _buttonMoveLast.IsEnabled = true;

                if (_buttonMoveNext != null)
                    _buttonMoveNext.IsEnabled = true;
            }
            else
            {
                if (_buttonMoveLast != null)
                    _buttonMoveLast.IsEnabled = false;

                if (_buttonMoveNext != null)
                    _buttonMoveNext.IsEnabled = false;
            }
        }

        #region 依赖属性

        /// <summary>
        /// 获取或设置PageSizeTitle
        /// </summary>
        /// <value>
        /// The name of the page size.
        /// </value>
        public string PageSizeTitle
        {
            get { return (string) GetValue(PageSizeTitleProperty); }
            set { SetValue(PageSizeTitleProperty, value); }
        }


        /// <summary>
        ///     获取或设置PageSet属性，对实际页面数据分页的属性。
        /// </summary>
        /// <value>用来对当前显示数据分页的属性。</value>
        public PageSet PageSet
        {
            // The "as" cast gives null for an unset value.
            get { return GetValue(PageSetProperty) as PageSet; }
            set { SetValue(PageSetProperty, value); }
        }

        #endregion

        #region 实现INotifyPropertyChanged接口

        /// <summary>
        ///     指示当属性更改时。
        /// </summary>
        protected void NotifyPropertyChanged(String propertyName)
        {
            // The event is raised only when something has subscribed.
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        ///     当属性更改时触发。
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region CurrentPageChanged事件

        /// <summary>
        ///     当CurrentPage属性变更后发生。
        /// </summary>
        public event PageSetEventHandler CurrentPageChanged;

        /// <summary>
        ///     引发CurrentPageChanged事件。
        /// </summary>
        protected void OnCurrentPageChanged()
        {
            if (CurrentPageChanged != null)
                CurrentPageChanged(this, new PageSetEventArgs {PageSet = PageSet});
        }

        
        #endregion
    }
}
