// Stand-in for the Silverlight SDK's PagedCollectionView (System.Windows.Data), kept by the grid
// under ELRIVEL.Windows.Data. WPF's ListCollectionView gives the same view: Count, GetItemAt,
// sorting, filtering and GroupDescriptions over a list.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Data;

namespace ELRIVEL.Windows.Data
{
    public class PagedCollectionView : ListCollectionView
    {
        public PagedCollectionView(IEnumerable source)
            : base(AsList(source))
        {
        }

        private static IList AsList(IEnumerable source)
        {
            IList list = source as IList;
            if (list != null)
                return list;
            List<object> items = new List<object>();
            if (source != null)
            {
                foreach (object item in source)
                    items.Add(item);
            }
            return items;
        }
    }
}
