using System.Collections.Specialized;
using System.Windows;

namespace ELRIVEL.Controls
{
    public partial class GridLayout
    {
        /// <summary>
        /// The panels are Items but are shown by MapPanel as children of the template Grid, and
        /// moved to the drag canvas and back. WPF makes every element put into Items a logical
        /// child of the ItemsControl, and an element with a logical parent cannot be added to a
        /// Panel; so the panels are handed back here and the Grid or Canvas holding them becomes
        /// their parent (the template has no ItemsPresenter, so nothing else hosts them).
        /// </summary>
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            if (e.NewItems == null)
            {
                return;
            }
            foreach (object item in e.NewItems)
            {
                FrameworkElement element = item as FrameworkElement;
                if (element != null && element.Parent == this)
                {
                    RemoveLogicalChild(element);
                }
            }
        }
    }
}
