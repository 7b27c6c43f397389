/*
 * Keeps a collection of view states keyed by Name and tracks which one is current. Both GotoState
 * overloads, exposed as named view actions, accept only states already in the collection, set
 * CurrentState and raise PropertyChanged. An unknown state throws NotSupportedException and leaves
 * CurrentState as it was.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using UFIDA.U8.ViewModel.ComponentModel;

namespace UFIDA.U8.ViewModel.States
{
    public sealed class ViewStateManager : KeyedCollection<string, ViewState>, INotifyPropertyChanged
    {
        /// <summary>
        /// Adding a second state with the same Name throws, because KeyedCollection forbids
        /// duplicate keys.
        /// </summary>
        protected override string GetKeyForItem(ViewState item)
        {
            return item.Name;
        }

        public ViewState CurrentState { get; private set; }    

        [ViewAction("GotoState")]
        public void GotoState(string stateName)
        {
            if (Contains(stateName))
            {
                CurrentState = this[stateName];
                NotifyPropertyChanged("CurrentState");
            }
            else
                throw new NotSupportedException(string.Format("未定义的状态\"{0}\"", stateName));
        }

        [ViewAction("GotoViewState")]
        public void GotoState(ViewState state)
        {
            // This overload checks the state object itself through the collection's item
            // comparison, not its name.
            if (Contains(state))
            {
                CurrentState = state;
                NotifyPropertyChanged("CurrentState");
            }
            else
                throw new NotSupportedException(string.Format("未定义的状态\"{0}\"", state.Name));
        }

        #region INotifyPropertyChanged 成员

        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;        

        #endregion
    }
}
