using System.Collections.ObjectModel;

namespace UFIDA.U8.ViewModel.States
{
    /// <summary>
    /// The states of the controls of one part of a view (a table's fields, its menu, the toolbar),
    /// found by the control's key.
    /// </summary>
    public class ViewStateGroup : KeyedCollection<string, ViewStateItem>
    {
        public ViewStateGroup(string key)
        {
            this.Key = key;
        }

        public string Key { get; private set; }

        protected override string GetKeyForItem(ViewStateItem item)
        {
            return item.Key;
        }
    }
}
