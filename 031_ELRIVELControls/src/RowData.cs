/*
 * Holds the cell values of one grid row and exposes the row to WPF bindings through
 * INotifyPropertyChanged. Values live in a string-keyed dictionary, except when the owning
 * TendGrid is in EntityObjectCollection_Dynamic mode; then the indexer reads each cell from the
 * source item through the column's DataBindingPath and drops writes. When the source item reports
 * a property change, the row raises a change of Instance, so bindings on Instance paths refresh.
 * Indexer writes notify bindings, while internal SetData fills the dictionary without notifying.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using System.Collections.Generic;

namespace ELRIVEL.Controls
{
    public class RowData : INotifyPropertyChanged
    {
        /// <summary>
        /// Keys are stored as the ToString() of whatever key the caller passes, so an int 3 and the
        /// string "3" reach the same entry.
        /// </summary>
        private Dictionary<string, object> dictionary = new Dictionary<string, object>();
        /// <summary>
        /// -1 means no key has been assigned yet.
        /// </summary>
        private int _key = -1; // 默认未设置

        public event PropertyChangedEventHandler PropertyChanged;

        // 关联回 TendGrid，用于在 Dynamic 模式下实时读取动态属性
        internal TendGrid OwnerGrid { get; set; }

        private object _DataSourceItem; // The items in DataSource collection in TendGrid
        public object DataSourceItem
        {
            get { return _DataSourceItem; }
            set
            {
                // The row subscribes to a source item that implements INotifyPropertyChanged, so
                // edits made on the item also reach this row's bindings.
                _DataSourceItem = value;
                if (_DataSourceItem is INotifyPropertyChanged)
                {
                    ((INotifyPropertyChanged)_DataSourceItem).PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(DatasourcePropertyChange_PropertyChanged);
                }
            }
        }
        public int DataSourceItemIndex { get; set; }  // The index of items which are in DataSource collection


        /// <summary>
        /// Any property change on the source item, whatever its name, is raised as a change of
        /// Instance.
        /// </summary>
        private void DatasourcePropertyChange_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // 如果在DataSourceItem收到属性变更，则通知绑定引擎 Instance 属性变更，从而重绘DataGridRow行及其内子控件(结合ContentPresenter的ContentTemplate改变)
            //,进而Bingding带ConvertBack的控件可回写数据源
            NotifyPropertyChanged("Instance"); //string.Empty可以提起刷新，但是效率不如指定属性名。 
        }

        // 通过PropertyName指定属性变更，则相关的绑定项会重绘。UpdateSourceTrigger=PropertyChanged模式下Bingding带ConvertBack的控件可回写数据源至this.DataSourceItem
        // 通常TextBox，ComboBox等可回写的控件的Bingding需要增加UpdateSourceTrigger=PropertyChanged
        private void NotifyPropertyChanged(string propertyName)
        {
            // Raises nothing while no binding has subscribed.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public int Key
        {
            get { return _key; }
            set { _key = value; }
        }

        // 通知地绑定属性，以直接绑定整行数据源对象，如{Binding Instance.Name, Path=Instance.Xxx}
        public RowData Instance
        {
            // The setter ignores its value, and the getter returns this row itself, so a path like
            // Instance.Name reaches the row's members.
            set{}
            get
            {
                return this;
            }
        }

        public bool Contains(object key)
        {
            // Only the dictionary is checked, even in Dynamic mode, and a null key throws on
            // ToString().
            return dictionary.ContainsKey(key.ToString());
        }

        // 成员属性容器
        public Dictionary<string, object> Dict
        {
            get
            {
                return this.dictionary;
            }
        }

        public object this[object key]
        {
            get
            {
                // 动态列化程模式下，直接采用DataBindingPath反射后获取的属性值，不经过成员容器Dictionary
                if (OwnerGrid != null && OwnerGrid.DataSourceType == DataSourceTypeMode.EntityObjectCollection_Dynamic)
                {
                    // Dynamic mode looks up the column meta by key, then reads the value from
                    // DataSourceItem along its DataBindingPath; a missing meta, item or path
                    // yields null.
                    ColumnDataMeta meta = OwnerGrid.ColumnDataMetas.GetColumnMeta(key.ToString());
                    if (meta != null && DataSourceItem != null)
                    {
                        string dataBindingPath = meta.DataBindingPath;
                        if (dataBindingPath != null)
                        {
                            return TendGridFunction.GetValue(DataSourceItem, dataBindingPath);
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    // A key that is not in the dictionary yields null instead of throwing.
                    if (this.dictionary.ContainsKey(key.ToString()))
                    {
                        return dictionary[key.ToString()];
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            set
            {
                // 动态模式下以 Dict 写入的成员属性直接丢弃
                if (OwnerGrid != null && OwnerGrid.DataSourceType == DataSourceTypeMode.EntityObjectCollection_Dynamic)
                {
                    // Writes are discarded without notification, because Dynamic reads never
                    // consult the dictionary.
                    return;
                }
                this.dictionary[key.ToString()] = value;
                // The empty property name tells the binding engine that every property of the row
                // may have changed.
                NotifyPropertyChanged(string.Empty);
            }
        }

        // 当所有成员属性被赋值至成员属性容器Dictionary，则创建DataGridRow，以提升效率
        public bool isFulled { get; set; }

        /// <summary>
        /// Unlike the indexer, this writes in any mode and raises no change notification.
        /// </summary>
        internal void SetData(string ColumnKey, object value)
        {
            this.dictionary[ColumnKey] = value;
        }

        internal object GetData(string ColumnKey)
        {
            // Unlike the indexer, a missing key throws KeyNotFoundException here.
            return this.dictionary[ColumnKey];
        }
    }
}
