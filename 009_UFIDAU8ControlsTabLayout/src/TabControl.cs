/*
 * Extends the WPF tab control so that it accepts only this library's TabItem, adds a
 * DropDownListStyle dependency property, and relays item close notifications as its own
 * ItemClosing and ItemClosed events. A TabItem's Close reaches the control through OnItemClosing
 * and OnItemClosed, passing the same cancelable arguments so control-level subscribers can still
 * veto the close. Each selection change calls ScrollToTabItem with the new item.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Automation.Peers;
using System.Collections.Specialized;

namespace UFIDA.U8.Controls.TabLayout
{
    /// <summary>
    /// TabItem将要关闭的事件消息
    /// </summary>
    public class TabItemClosingEventArgs : System.ComponentModel.CancelEventArgs
    {
        /// <summary>
        /// TabItem将要关闭的事件消息
        /// </summary>
        /// <param name="cancel"></param>
        public TabItemClosingEventArgs(bool cancel)
            : base(cancel)
        { }

        /// <summary>
        /// 将要关闭的TabItem，用于进行后续操作
        /// </summary>
        public TabItem Item
        {
            get;
            // Only code in this assembly, such as TabItem when it starts a close, sets the item;
            // subscribers can only read it.
            internal set;
        }
    }

    /// <summary>
    /// TabItem已经关闭的事件消息
    /// </summary>
    public class TabItemClosedEventArgs : EventArgs
    {
        /// <summary>
        /// 已经关闭的TabItem，用于进行后续操作
        /// </summary>
        public TabItem Item
        {
            get;
            internal set;
        }
    }

    /// <summary>
    /// TabControl控件，用于描述和组织TabItem控件之间的关系，完成TabControl的布局等
    /// </summary>
    /// <remarks>TabControl控件中包含子元素类型为TabItem，其它类型无效</remarks>
    public class TabControl : System.Windows.Controls.TabControl
    {
        /// <summary>
        /// Message of the ArgumentException thrown by OnItemsChanged when an added item is not this
        /// library's TabItem.
        /// </summary>
        private const string ItemTypeExceptionString = "Item的类型无效";

        #region field

        /// <summary>
        /// DropDownListStyle依赖属性
        /// </summary>
        public static readonly DependencyProperty DropDownListStyleProperty =
            DependencyProperty.Register("DropDownListStyle", typeof(Style), typeof(TabControl), new PropertyMetadata(OnDropDownListStylePropertyChanged));
        #endregion

        /// <summary>
        /// 订阅该事件，处理TabItem将要关闭的事件
        /// </summary>
        public event EventHandler<TabItemClosingEventArgs> ItemClosing;

        /// <summary>
        /// 订阅该事件，处理TabItem已经关闭的事件
        /// </summary>
        public event EventHandler<TabItemClosedEventArgs> ItemClosed;

        /// <summary>
        /// 可见的该TabControl子元素（TabItem）列表未展开状态时，单个TabItem全部显示的下拉菜单样式
        /// </summary>
        /// <remarks>该属性用于当TabControl的子元素较多时，显示的下拉菜单样式</remarks>
        public Style DropDownListStyle
        {
            get { return this.GetValue(DropDownListStyleProperty) as Style; }
            set { this.SetValue(DropDownListStyleProperty, value); }
        }

        private static void OnDropDownListStylePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// TabControl构造
        /// </summary>
        public TabControl()
        {
            // Makes WPF look up the default theme style keyed on this derived type instead of the
            // base tab control's style.
            this.DefaultStyleKey = typeof(TabControl);
        }

        /// <summary>
        /// 将选中的某个TabItem滚动到可视区域中
        /// </summary>
        /// <param name="item">某个指定的TabItem</param>
        public void ScrollToTabItem(TabItem item)
        {
        }

        /// <summary>
        /// True while ScrollToTabItem runs from OnSelectionChanged, so a selection change raised
        /// during that call is not handled again.
        /// </summary>
        private bool _ignoreSelectionChanged = false;

        /// <summary>
        /// Invoked when the SelectionChanged event occurs.
        /// </summary>
        /// <param name="args">Event data for the event.</param>
        protected override void OnSelectionChanged(SelectionChangedEventArgs args)
        {
            // The base handler runs first in every case, so selection bookkeeping happens even
            // when the scroll step is skipped.
            base.OnSelectionChanged(args);

            // A change arriving while the flag is set clears it and returns without scrolling,
            // which stops a scroll-triggered selection from recursing.
            if (_ignoreSelectionChanged == true)
            {
                _ignoreSelectionChanged = false;
                return;
            }

            _ignoreSelectionChanged = true;
            // SelectedItem is null when the selection is cleared, and the as-cast also yields null
            // for a non-TabItem.
            this.ScrollToTabItem(base.SelectedItem as TabItem);
            _ignoreSelectionChanged = false;
        }

        /// <summary>
        /// 当items集合发生变化是被调用
        /// </summary>
        /// <param name="e">System.Collections.Specialized.NotifyCollectionChangedEventArgs</param>
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            // Only Add is checked; every other action goes straight to the base handler.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var newItem in e.NewItems)
                    {
                        TabItem item = newItem as TabItem;
                        if (item == null)
                        {
                            throw new ArgumentException(ItemTypeExceptionString);
                        }
                    }
                    break;
            }

            base.OnItemsChanged(e);
        }

        internal void OnItemClosing(TabItemClosingEventArgs e)
        {
            // If the item's own Closing subscribers already cancelled, the control's ItemClosing
            // subscribers are not raised.
            if (e.Cancel)
            {
                return;
            }

            EventHandler<TabItemClosingEventArgs> closingEvent = ItemClosing;
            if (closingEvent != null)
            {
                // Handlers get the same args object the TabItem created, so setting Cancel here is
                // seen by TabItem.OnClosed and makes Close return false.
                closingEvent(this, e);
            }
        }

        internal void OnItemClosed(TabItemClosedEventArgs e)
        {
            // Reading the delegate into a local keeps the null check and the invocation on the
            // same subscriber list.
            EventHandler<TabItemClosedEventArgs> closedEvent = ItemClosed;
            if (closedEvent != null)
            {
                closedEvent(this, e);
            }
        }
    }
}
