using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using UFIDA.U8.Portal.Framework.Internals;

namespace UFIDA.U8.Portal.TabModule
{
    /// <summary>
    /// The portal's work area: business pages as closable tabs, side panes docked on the left.
    /// </summary>
    public class PaneSummer : DockPanel
    {
        private readonly TabControl tabs = new TabControl();
        private readonly StackPanel panes = new StackPanel();
        private readonly List<ITabPage> pages = new List<ITabPage>();
        private readonly Dictionary<ITabPage, TabItem> tabItems = new Dictionary<ITabPage, TabItem>();
        private readonly Dictionary<IPane, UIElement> paneElements = new Dictionary<IPane, UIElement>();

        /// <summary>
        /// Raised after a page's tab has been closed.
        /// </summary>
        public event Action<ITabPage> TabPageClosed;

        public PaneSummer()
        {
            DockPanel.SetDock(panes, Dock.Left);
            Children.Add(panes);
            LastChildFill = true;
            Children.Add(tabs);
        }

        /// <summary>
        /// Shows the page as a new tab (header: its title and a close button) and selects it.
        /// </summary>
        public void AddTabPage(TabPage page)
        {
            StackPanel header = new StackPanel { Orientation = Orientation.Horizontal };
            header.Children.Add(new TextBlock { Text = page.Title, VerticalAlignment = VerticalAlignment.Center });
            Button close = new Button { Content = "×", Margin = new Thickness(6, 0, 0, 0), Padding = new Thickness(2, 0, 2, 0) };
            close.Click += delegate { ClosePage(page); };
            header.Children.Add(close);

            TabItem item = new TabItem { Header = header, Content = page.Content };
            tabItems[page] = item;
            pages.Add(page);
            tabs.Items.Add(item);
            tabs.SelectedItem = item;
        }

        /// <summary>
        /// The open pages, in the order they were opened.
        /// </summary>
        public IList<ITabPage> GetTabPages()
        {
            return pages.AsReadOnly();
        }

        /// <summary>
        /// Brings an open page's tab to the front.
        /// </summary>
        public void ActivateTabPage(ITabPage page)
        {
            TabItem item;
            if (tabItems.TryGetValue(page, out item))
            {
                tabs.SelectedItem = item;
            }
        }

        /// <summary>
        /// Closes an open page's tab and raises TabPageClosed.
        /// </summary>
        public void ClosePage(ITabPage page)
        {
            TabItem item;
            if (!tabItems.TryGetValue(page, out item))
            {
                return;
            }
            tabs.Items.Remove(item);
            // The page's element is let go, so it can be shown again elsewhere.
            item.Content = null;
            tabItems.Remove(page);
            pages.Remove(page);
            if (TabPageClosed != null)
            {
                TabPageClosed(page);
            }
        }

        /// <summary>
        /// Docks a side pane: its title over its content.
        /// </summary>
        public void AddPane(IPane pane)
        {
            Pane p = pane as Pane;
            Expander element = new Expander { IsExpanded = true };
            if (p != null)
            {
                element.Header = p.Title;
                element.Content = p.Content;
            }
            paneElements[pane] = element;
            panes.Children.Add(element);
        }

        /// <summary>
        /// Hides a shown side pane, or shows a hidden one.
        /// </summary>
        public void TogglePaneAutoHide(IPane pane)
        {
            UIElement element;
            if (paneElements.TryGetValue(pane, out element))
            {
                element.Visibility = element.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
            }
        }
    }
}
