using System.Collections.ObjectModel;

namespace UFIDA.U8.ViewModel.States
{
    /// <summary>
    /// A named view state (for example "add" or "browse"): the groups of control states it sets,
    /// found by group key. ViewStateManager keys the states by Name.
    /// </summary>
    public class ViewState : KeyedCollection<string, ViewStateGroup>
    {
        public ViewState(string name)
        {
            this.Name = name;
        }

        public string Name { get; private set; }

        protected override string GetKeyForItem(ViewStateGroup item)
        {
            return item.Key;
        }
    }
}
