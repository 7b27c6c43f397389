using System.Windows;
using System.Windows.Controls;

namespace UFIDA.U8.ViewModel.Controls
{
    /// <summary>
    /// Base of the views the view models are shown in. ReleaseItem lets a view drop its content
    /// tree so that nothing it held stays reachable after the view is closed.
    /// </summary>
    public class View : UserControl
    {
        /// <summary>
        /// Walks item down its content, children and items, clearing each element's data context
        /// and emptying the containers on the way.
        /// </summary>
        protected virtual void ReleaseItem(object item)
        {
            if (item is ContentControl)
            {
                ContentControl contentControl = (ContentControl)item;
                object content = contentControl.Content;
                contentControl.Content = null;
                ReleaseItem(content);
            }
            else if (item is Panel)
            {
                Panel panel = (Panel)item;
                UIElement[] children = new UIElement[panel.Children.Count];
                panel.Children.CopyTo(children, 0);
                panel.Children.Clear();
                foreach (UIElement child in children)
                    ReleaseItem(child);
            }
            else if (item is ItemsControl)
            {
                ItemsControl itemsControl = (ItemsControl)item;
                object[] items = new object[itemsControl.Items.Count];
                itemsControl.Items.CopyTo(items, 0);
                if (itemsControl.ItemsSource == null)
                    itemsControl.Items.Clear();
                else
                    itemsControl.ItemsSource = null;
                foreach (object child in items)
                    ReleaseItem(child);
            }
            else if (item is Decorator)
            {
                Decorator decorator = (Decorator)item;
                UIElement child = decorator.Child;
                decorator.Child = null;
                ReleaseItem(child);
            }

            if (item is FrameworkElement)
                ((FrameworkElement)item).DataContext = null;
        }
    }
}
