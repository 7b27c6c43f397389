using System;
using System.Collections.Generic;
using System.Xml.Linq;
using UFIDA.U8.Silverlight.DataSet;
using UFIDA.U8.UAP.Runtime.Common;

namespace UFIDA.U8.UAP.Runtime.BizModel
{
    /// <summary>
    /// 业务实体：one table of a business model (the voucher head, a body), from a meta
    /// &lt;entity id="..." table="..." primarykey="..."&gt; element with its &lt;column&gt; children.
    /// Its rows are those of Data.BaseTable, found by primary-key value; every change is passed to
    /// the UIObserver.
    /// </summary>
    public class BizEntity
    {
        private readonly Dictionary<string, BizEntityRow> _rows = new Dictionary<string, BizEntityRow>();

        /// <param name="entityMeta">The entity's meta element.</param>
        /// <param name="baseTable">Its table of the data set, or null: a table of the meta's columns is made.</param>
        public BizEntity(XElement entityMeta, DataTable baseTable)
        {
            EntityID = entityMeta.GetNodeAttribValueToString("id");
            PrimaryKey = entityMeta.GetNodeAttribValueToString("primarykey");
            BizEntityColumns = new BizEntityColumnCollection();
            foreach (XElement columnMeta in entityMeta.Elements("column"))
                BizEntityColumns.Add(new BizEntityColumn(columnMeta));

            string tableName = entityMeta.GetNodeAttribValueToString("table");
            if (baseTable == null)
            {
                baseTable = new DataTable(tableName == "" ? EntityID : tableName);
                foreach (BizEntityColumn column in BizEntityColumns.Values)
                    baseTable.Columns.Add(new DataColumn(column.ColumnName, typeof(string)));
            }
            if (!baseTable.Columns.Contains(PrimaryKey))
                baseTable.Columns.Add(new DataColumn(PrimaryKey, typeof(string)));
            Data = new BizEntityData(baseTable);
            foreach (DataRow row in baseTable.Rows)
                _rows.Add(row[PrimaryKey], new BizEntityRow(row, row[PrimaryKey]));
        }

        public string EntityID { get; private set; }

        /// <summary>
        /// Name of the column whose value keys the rows.
        /// </summary>
        public string PrimaryKey { get; private set; }

        public BizEntityColumnCollection BizEntityColumns { get; private set; }

        public BizEntityData Data { get; private set; }

        /// <summary>
        /// The rows by primary-key value; an unknown key throws KeyNotFoundException.
        /// </summary>
        public IDictionary<string, BizEntityRow> BizEntityRows
        {
            get { return _rows; }
        }

        public IUIDataSource UIObserver { get; set; }

        /// <summary>
        /// Writes a cell (by row key and column name). The observer hears of the new value and of
        /// the change (old and new value); writing the value a cell already has does nothing.
        /// </summary>
        public void SetValue(string rowKey, string columnName, string value)
        {
            BizEntityRow row = _rows[rowKey];
            string oldValue = row.RowData[columnName];
            if (oldValue == value)
                return;
            row.RowData[columnName] = value;
            if (string.Equals(columnName, PrimaryKey, StringComparison.OrdinalIgnoreCase))
            {
                _rows.Remove(rowKey);
                row.PKValue = value;
                _rows.Add(value, row);
            }
            if (UIObserver != null)
            {
                BizEntityColumn column = BizEntityColumns[columnName];
                UIObserver.BizEntityCellChangeHandler(this, new BizEntityCell
                {
                    RowKey = row.PKValue,
                    ColumnName = columnName,
                    Value = value,
                    ReadOnly = column != null && column.ReadOnly,
                    Enabled = true
                });
                UIObserver.UIModelCellValueChanged(this, new UAPValueChangeEventArgs
                {
                    EntityID = EntityID,
                    RowKey = row.PKValue,
                    ColumnName = columnName,
                    OldValue = oldValue,
                    NewValue = value
                });
            }
        }

        /// <summary>
        /// Removes every row.
        /// </summary>
        public void Clear()
        {
            Data.BaseTable.Rows.Clear();
            _rows.Clear();
            RefreshObserver();
        }

        /// <summary>
        /// Appends a copy of each given row, under a new primary-key value.
        /// </summary>
        public void CopyRows(List<string> sourceRowKeys)
        {
            foreach (string sourceKey in sourceRowKeys)
            {
                DataRow source = _rows[sourceKey].RowData;
                DataRow copy = Data.BaseTable.NewRow();
                for (int i = 0; i < Data.BaseTable.Columns.Count; i++)
                    copy[i] = source[i];
                AddRow(copy);
            }
        }

        /// <summary>
        /// Appends a new row: column defaults, then the meta's default values, under a new key.
        /// </summary>
        internal BizEntityRow AddNewRow()
        {
            DataRow row = Data.BaseTable.NewRow();
            foreach (BizEntityColumn column in BizEntityColumns.Values)
            {
                if (column.UseDefaultValue && Data.BaseTable.Columns.Contains(column.ColumnName))
                    row[column.ColumnName] = column.DefaultValue;
            }
            return AddRow(row);
        }

        private BizEntityRow AddRow(DataRow row)
        {
            string key = Guid.NewGuid().ToString();
            row[PrimaryKey] = key;
            Data.BaseTable.Rows.Add(row);
            BizEntityRow entityRow = new BizEntityRow(row, key);
            _rows.Add(key, entityRow);
            if (UIObserver != null)
                UIObserver.BizEntityRowAddHandler(this, entityRow);
            return entityRow;
        }

        /// <summary>
        /// Replaces the rows by those of the given table (values matched by column name); the
        /// observer gets the new row list.
        /// </summary>
        internal void Load(DataTable source)
        {
            List<string[]> values = new List<string[]>();
            foreach (DataRow sourceRow in source.Rows)
            {
                string[] rowValues = new string[Data.BaseTable.Columns.Count];
                for (int i = 0; i < rowValues.Length; i++)
                {
                    string name = Data.BaseTable.Columns[i].ColumnName;
                    rowValues[i] = source.Columns.Contains(name) ? sourceRow[name] : Data.BaseTable.Columns[i].DefaultValue;
                }
                values.Add(rowValues);
            }
            Restore(values);
        }

        /// <summary>
        /// The values of every row, to be put back by Restore.
        /// </summary>
        internal List<string[]> Snapshot()
        {
            List<string[]> values = new List<string[]>();
            foreach (DataRow row in Data.BaseTable.Rows)
            {
                string[] rowValues = new string[Data.BaseTable.Columns.Count];
                for (int i = 0; i < rowValues.Length; i++)
                    rowValues[i] = row[i];
                values.Add(rowValues);
            }
            return values;
        }

        internal void Restore(List<string[]> values)
        {
            Data.BaseTable.Rows.Clear();
            _rows.Clear();
            foreach (string[] rowValues in values)
            {
                DataRow row = Data.BaseTable.NewRow();
                for (int i = 0; i < rowValues.Length; i++)
                    row[i] = rowValues[i];
                Data.BaseTable.Rows.Add(row);
                _rows.Add(row[PrimaryKey], new BizEntityRow(row, row[PrimaryKey]));
            }
            RefreshObserver();
        }

        /// <summary>
        /// Tells the observer that the entity's data changed as a whole (e.g. on a state change).
        /// </summary>
        internal void NotifyDataChanged()
        {
            if (UIObserver != null)
                UIObserver.BizEntityDataChangeHandler(this);
        }

        // The observer keeps and changes its own list, so it gets a copy.
        private void RefreshObserver()
        {
            if (UIObserver != null)
                UIObserver.RefreshUIObserver(new List<DataRow>(Data.BaseTable.Rows));
        }
    }

    /// <summary>
    /// The data of an entity.
    /// </summary>
    public class BizEntityData
    {
        public BizEntityData(DataTable baseTable)
        {
            BaseTable = baseTable;
        }

        public DataTable BaseTable { get; private set; }
    }

    /// <summary>
    /// A row of an entity and its primary-key value; InsertIndex -1 means appended at the end.
    /// </summary>
    public class BizEntityRow
    {
        public BizEntityRow(DataRow rowData, string pkValue)
        {
            RowData = rowData;
            PKValue = pkValue;
            InsertIndex = -1;
        }

        public DataRow RowData { get; private set; }

        public string PKValue { get; internal set; }

        public int InsertIndex { get; set; }
    }

    /// <summary>
    /// A cell of an entity: where it is, its value and its on-screen state.
    /// </summary>
    public class BizEntityCell
    {
        public string RowKey { get; set; }

        public string ColumnName { get; set; }

        public string Value { get; set; }

        public bool ReadOnly { get; set; }

        public bool Enabled { get; set; }
    }
}
