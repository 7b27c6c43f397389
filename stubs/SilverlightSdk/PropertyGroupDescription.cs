// Stand-in for the grid's PropertyGroupDescription(name, bool) of its Silverlight data library
// (ELRIVEL.Windows.Data). With the flag set, the name is a key of the item's indexer (a grid row
// keeps its values by column key) rather than a property of the item.
using System.Globalization;
using System.Reflection;

namespace ELRIVEL.Windows.Data
{
    public class PropertyGroupDescription : System.Windows.Data.PropertyGroupDescription
    {
        private readonly bool _byIndexer;

        public PropertyGroupDescription(string propertyName, bool byIndexer)
            : base(propertyName)
        {
            _byIndexer = byIndexer;
        }

        public override object GroupNameFromItem(object item, int level, CultureInfo culture)
        {
            if (_byIndexer && item != null)
            {
                PropertyInfo indexer = item.GetType().GetProperty("Item", new[] { typeof(object) })
                                       ?? item.GetType().GetProperty("Item", new[] { typeof(string) });
                if (indexer != null)
                    return indexer.GetValue(item, new object[] { PropertyName });
            }
            return base.GroupNameFromItem(item, level, culture);
        }
    }
}
