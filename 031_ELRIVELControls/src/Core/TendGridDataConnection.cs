using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using ELRIVEL.Windows.Data;

namespace ELRIVEL.Controls
{
    /// <summary>
    /// Joins the grid to its data: builds the data source that DataSourceTypeMode names for
    /// ItemsSource, turns its rows into RowData, writes edits back, sums columns, and groups
    /// rows through a collection view. Slots are rows in display order (grouped order when
    /// grouping is on); row indexes are rows in the data source.
    /// </summary>
    internal class TendGridDataConnection
    {
        private readonly TendGrid _owner;
        private readonly List<RowData> _items = new List<RowData>();
        private ObservableCollection<TendGridDataProperty> _columnsInfo;
        private TendGridGroups _groups;

        public TendGridDataConnection(TendGrid owner)
        {
            _owner = owner;
        }

        public IDataSource DataSourceProvide { get; private set; }

        public object DataSource { get; private set; }

        public int Count
        {
            get { return this.DataSourceProvide != null ? this.DataSourceProvide.GetCount() : 0; }
        }

        public PagedCollectionView CollectionView { get; private set; }

        public bool IsCachedAllData { get; private set; }

        public TendGridGroups Groups
        {
            get
            {
                if (_groups == null)
                    _groups = new TendGridGroups(_owner);
                return _groups;
            }
        }

        /// <summary>The grouping of the collection view is on.</summary>
        public bool IsGrouping
        {
            get { return this.CollectionView != null && this.CollectionView.GroupDescriptions.Count > 0; }
        }

        /// <summary>
        /// Builds the data source for the items given. A TendGridDataSet or DataSet XML string
        /// gives a DataSet source, an int with mode None gives that many empty rows.
        /// </summary>
        public void SetDataSource(object source, DataSourceTypeMode mode)
        {
            this.DataSource = source;
            _items.Clear();
            _columnsInfo = null;
            this.CollectionView = null;
            this.IsCachedAllData = false;
            this.DataSourceProvide = CreateDataSource(source, mode);
            // Groups set before stay on: the new rows are grouped the same way.
            if (_groups != null && _groups.Count > 0 && this.DataSourceProvide != null)
            {
                CacheAllData();
                foreach (TendGridGroup group in _groups)
                    this.CollectionView.GroupDescriptions.Add(new PropertyGroupDescription(group.ColumnKey, true));
            }
        }

        internal static IDataSource CreateDataSource(object source, DataSourceTypeMode mode)
        {
            switch (mode)
            {
                case DataSourceTypeMode.None:
                    NoneDataSource none = new NoneDataSource();
                    if (source is int)
                        none.Count = (int)source;
                    else if (source is ICollection)
                        none.Count = ((ICollection)source).Count;
                    return none;
                case DataSourceTypeMode.XML:
                    return source == null ? null : new XMLDataSource();
            }
            if (source == null)
                return null;
            switch (mode)
            {
                case DataSourceTypeMode.DataSet:
                    TendGridDataSet dataSet = source as TendGridDataSet;
                    if (dataSet == null && source is string)
                        dataSet = new TendGridDataSet((string)source, null);
                    return dataSet == null ? null : new DataSetDataSource(dataSet);
                case DataSourceTypeMode.Array:
                    return new ArrayDataSource(source);
                default:
                    return new EntityObjectDataSource(source);
            }
        }

        /// <summary>The data source's columns, asked once per source.</summary>
        public ObservableCollection<TendGridDataProperty> ColumnsInfo
        {
            get
            {
                if (_columnsInfo == null && this.DataSourceProvide != null)
                    _columnsInfo = this.DataSourceProvide.GetColumnsInfo() ?? new ObservableCollection<TendGridDataProperty>();
                return _columnsInfo;
            }
        }

        private TendGridDataProperty FindColumnInfo(string bindingPath)
        {
            ObservableCollection<TendGridDataProperty> info = this.ColumnsInfo;
            if (info == null || bindingPath == null)
                return null;
            return info.FirstOrDefault(p => p.Name == bindingPath);
        }

        public Type GetColumnDataType(string bindingPath)
        {
            TendGridDataProperty p = FindColumnInfo(bindingPath);
            return p != null ? p.PropertyType : null;
        }

        public string GetColumnFormat(string bindingPath)
        {
            TendGridDataProperty p = FindColumnInfo(bindingPath);
            return p != null ? p.FormatString : null;
        }

        /// <summary>
        /// The RowData of a data row, read from the data source on first use: one entry per
        /// column meta under its key, and the hidden value under key + "___value".
        /// </summary>
        public RowData GetDataItem(int rowIndex)
        {
            if (rowIndex < 0 || rowIndex >= this.Count)
                return null;
            while (_items.Count <= rowIndex)
                _items.Add(null);
            RowData row = _items[rowIndex];
            if (row == null)
            {
                row = new RowData();
                row.Key = rowIndex;
                row.DataSourceItemIndex = rowIndex;
                row.OwnerGrid = _owner;
                EntityObjectDataSource entities = this.DataSourceProvide as EntityObjectDataSource;
                if (entities != null)
                    row.DataSourceItem = entities.GetRowData(rowIndex);
                else
                {
                    IList list = this.DataSource as IList;
                    if (list != null && rowIndex < list.Count)
                        row.DataSourceItem = list[rowIndex];
                }
                FillRow(row, rowIndex);
                _items[rowIndex] = row;
            }
            return row;
        }

        private void FillRow(RowData row, int rowIndex)
        {
            IDataSource source = this.DataSourceProvide;
            // An array source reads its slots by the columns it names when asked for them.
            _ = this.ColumnsInfo;
            int bandLevel = _owner.BandLevel;
            foreach (ColumnDataMeta meta in _owner.ColumnDataMetas.GetColumnMeta())
            {
                if (meta.key == null)
                    continue;
                string path = meta.DataBindingPath ?? meta.key;
                row.SetData(meta.key, source.GetData(rowIndex, path, bandLevel));
                if (meta.WithHiddenData)
                    row.SetData(meta.key + TendGrid.VALUE_COLUMNS, source.GetHiddenData(rowIndex, path, bandLevel));
            }
            row.isFulled = true;
        }

        /// <summary>Re-reads the rows already built (after columns were added).</summary>
        public void RefillRows()
        {
            for (int i = 0; i < _items.Count; i++)
            {
                if (_items[i] != null)
                    FillRow(_items[i], i);
            }
        }

        /// <summary>Reads every row and puts them in a collection view that can group them.</summary>
        public void CacheAllData()
        {
            int count = this.Count;
            List<RowData> all = new List<RowData>(count);
            for (int i = 0; i < count; i++)
                all.Add(GetDataItem(i));
            this.CollectionView = new PagedCollectionView(all);
            this.IsCachedAllData = true;
        }

        public int RowIndexFromSlot(int slot)
        {
            if (this.IsGrouping)
            {
                RowData row = slot >= 0 && slot < this.CollectionView.Count ? this.CollectionView.GetItemAt(slot) as RowData : null;
                return row != null ? row.DataSourceItemIndex : -1;
            }
            return slot;
        }

        public int SlotFromRowIndex(int rowIndex)
        {
            if (this.IsGrouping)
            {
                RowData row = GetDataItem(rowIndex);
                return row == null ? -1 : this.CollectionView.IndexOf(row);
            }
            return rowIndex;
        }

        /// <summary>The value under the key in the row at the slot given.</summary>
        public object GetData(int slot, string key)
        {
            RowData row = GetDataItem(RowIndexFromSlot(slot));
            return row != null ? row[key] : null;
        }

        /// <summary>
        /// Writes a value into the row at the slot given and on to the data source, under the
        /// binding path. The value is first converted to the type the data source gives for the path; a value
        /// that does not convert is not written and false comes back.
        /// </summary>
        public bool SetData(int slot, string key, object value, string bindingPath)
        {
            int rowIndex = RowIndexFromSlot(slot);
            RowData row = GetDataItem(rowIndex);
            if (row == null)
                return false;
            object converted;
            if (!TendGridFunction.TryConvert(value, GetColumnDataType(bindingPath ?? key), out converted))
                return false;
            row[key] = converted;
            this.DataSourceProvide.SetData(rowIndex, bindingPath ?? key, converted,
                new TendGridDataChangedEventArgs(TendGridDataChangeAction.Update, rowIndex, rowIndex));
            return true;
        }

        private IEnumerable<decimal> NumericValues(string key)
        {
            int count = this.Count;
            for (int i = 0; i < count; i++)
            {
                RowData row = GetDataItem(i);
                object value = row != null ? row[key] : null;
                decimal d;
                if (TendGridFunction.TryGetDecimal(value, out d))
                    yield return d;
            }
        }

        /// <summary>The sum of the column's numeric values (0 when it has none).</summary>
        public object GetSum(string key)
        {
            return NumericValues(key).Sum();
        }

        /// <summary>The largest numeric value, or null when the column has none.</summary>
        public object GetMax(string key)
        {
            List<decimal> values = NumericValues(key).ToList();
            return values.Count == 0 ? (object)null : values.Max();
        }

        public object GetMin(string key)
        {
            List<decimal> values = NumericValues(key).ToList();
            return values.Count == 0 ? (object)null : values.Min();
        }

        public object GetAvg(string key)
        {
            List<decimal> values = NumericValues(key).ToList();
            return values.Count == 0 ? (object)null : values.Sum() / values.Count;
        }
    }
}
