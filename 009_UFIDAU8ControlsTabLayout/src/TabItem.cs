/*
 * Adds a closing sequence to the WPF tab item: Close raises the item's cancelable Closing event,
 * then the owning TabControl's ItemClosing, and only if neither cancelled removes the item from
 * that control's Items and raises Closed on the item and ItemClosed on the control. One
 * TabItemClosingEventArgs instance travels through both closing stages, so a veto at either stage
 * shows in the Boolean Close returns. A template part named CloseButton triggers Close.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Automation.Peers;

namespace UFIDA.U8.Controls.TabLayout
{
    /// <summary>
    /// TabItem表示一个控件，该控件包含标头和内容，可以显示在TabControl 中。
    /// </summary>
    public class TabItem : System.Windows.Controls.TabItem
    {
        #region constructor

        /// <summary>
        /// TabItem的构造
        /// </summary>
        public TabItem()
        {
            this.DefaultStyleKey = typeof(TabItem);
        }
        #endregion

        /// <summary>
        /// The template's CloseButton closes the page.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // A template without a ButtonBase named CloseButton gets no click wiring; Close can
            // still be called directly.
            var closeButton = GetTemplateChild("CloseButton") as System.Windows.Controls.Primitives.ButtonBase;
            if (closeButton != null)
            {
                closeButton.Click += (sender, e) => Close();
            }
        }

        /// <summary>
        /// 被订阅以处理TabItem的Closing事件；
        /// </summary>
        public event EventHandler<TabItemClosingEventArgs> Closing;

        /// <summary>
        /// 被订阅以处理TabItem的Closed事件；
        /// </summary>
        public event EventHandler<TabItemClosedEventArgs> Closed;

        /// <summary>
        /// 关闭当前TabItem
        /// </summary>
        /// <returns>是否已成功关闭</returns>
        public bool Close()
        {
            return OnClosing();
        }

        private bool OnClosing()
        {
            EventHandler<TabItemClosingEventArgs> closingEvent = this.Closing;
            TabItemClosingEventArgs e = new TabItemClosingEventArgs(false);
            e.Item = this;
            if (closingEvent != null)
            {
                closingEvent(this, e);
            }

            if (!e.Cancel)
            {
                // Without a TabControl ancestor the control-level event is skipped but OnClosed
                // still runs.
                TabControl tabControlParent = TabControlParent;
                if (tabControlParent != null)
                {
                    tabControlParent.OnItemClosing(e);
                }

                // OnClosed checks Cancel again because the control's ItemClosing subscribers may
                // have set it after the check above.
                this.OnClosed(e);
            }

            // Example: the item's Closing leaves Cancel false and ItemClosing sets it true;
            // nothing is removed and Close returns false.
            return !e.Cancel;
        }

        private void OnClosed(TabItemClosingEventArgs e)
        {
            if (e.Cancel)
            {
                return;
            }
            
            TabControl tabControlParent = TabControlParent;
            if (tabControlParent != null)
            {
                // Removal happens before Closed is raised, so Closed subscribers see the item
                // already out of the control's Items.
                tabControlParent.Items.Remove(this);
            }

            EventHandler<TabItemClosedEventArgs> closedEvent = this.Closed;
            TabItemClosedEventArgs closedEventArgs = new TabItemClosedEventArgs();
            closedEventArgs.Item = this;
            if (closedEvent != null)
            {
                closedEvent(this, closedEventArgs);
            }

            if (tabControlParent != null)
            {
                tabControlParent.OnItemClosed(closedEventArgs);
            }
        }

        private TabControl TabControlParent
        {
            get
            {
                // The logical parent is tried first; the visual walk below starts at this item and
                // returns the nearest ancestor of this library's TabControl type, or null when
                // there is none.
                TabControl tabControl = this.Parent as TabControl;
                if (tabControl != null)
                {
                    return tabControl;
                }

                DependencyObject element = this;

                while (element != null)
                {
                    tabControl = element as TabControl;
                    if (tabControl != null)
                    {
                        return tabControl;
                    }

                    element = VisualTreeHelper.GetParent(element);
                }
                return null;
            }
        }
    }
}
