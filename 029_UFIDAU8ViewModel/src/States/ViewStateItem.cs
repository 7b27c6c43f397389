/*
 * Holds the visibility, read-only and enabled flags for one keyed view element and raises
 * PropertyChanged only when a flag really changes, so bound views refresh. Each setter compares
 * before it assigns, and Clone leaves the copying to ObjectCloner.
 */
using System.ComponentModel;
using System.Windows;
using UFIDA.U8.ViewModel.ComponentModel;

namespace UFIDA.U8.ViewModel.States
{
    public class ViewStateItem : INotifyPropertyChanged
    {
        /// <summary>
        /// A new item starts visible, editable (ReadOnly false) and enabled.
        /// </summary>
        private Visibility _visible = Visibility.Visible;
        private bool _readOnly;
        private bool _enabled = true;

        public ViewStateItem(string key)
        {
            this.Key = key;
        }        

        public string Key { get; private set; }

        public Visibility Visible
        {
            get { return this._visible; }
            set
            {
                // Skipping an equal value stops repeated assignments from raising PropertyChanged;
                // each setter has the same guard.
                if (_visible == value)
                    return;
                _visible = value;
                NotifyPropertyChange("Visible");
            }
        }

        public bool ReadOnly
        {
            get { return this._readOnly; }
            set
            {
                if (_readOnly == value)
                    return;
                _readOnly = value;
                NotifyPropertyChange("ReadOnly");
            }
        }

        public bool Enabled
        {
            get { return this._enabled; }
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                NotifyPropertyChange("Enabled");
            }
        }

        /// <summary>
        /// Nothing is raised when no handler is attached; the name passed must match the property's
        /// name for bindings to pick up the change.
        /// </summary>
        protected void NotifyPropertyChange(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        public ViewStateItem Clone()
        {
            return ObjectCloner.Clone<ViewStateItem>(this);
        }
    }
}
