/*
 * Presents a DataTable to the editing layer as a read-only IEditDataSource. The column list
 * mirrors the table's columns and adds one synthetic "RowIndex" column, which also serves as the
 * row key. GetData resolves a row key to a zero-based row index and then reads the cell. Table
 * must be assigned before Columns or GetData is first used.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using UFIDA.U8.Edit.Data;
using UFIDA.U8.Silverlight.DataSet;
using UFIDA.U8.ViewModel;

namespace UFIDA.U8.UAP.Runtime.UIModel
{
    public class DataSourceTable : IEditDataSource, INotifyPropertyChanged
    {
        private object _activeRowKey;

        public object ActiveRowKey
        {
            get { return _activeRowKey; }
            set { _activeRowKey = value; }
        }

        public UFIDA.U8.Silverlight.DataSet.DataTable Table { get; set; }
        
        private ObservableCollection<EditDataColumn> _Columns;

        public ObservableCollection<EditDataColumn> Columns
        {
            get
            {
                // The list is built once, on first read, so later changes to Table's columns are
                // not picked up.
                if (_Columns == null)
                {
                    _Columns = new ObservableCollection<EditDataColumn>();
                    EditDataColumn col;
                    foreach (var item in Table.Columns)
                    {
                        col = new EditDataColumn();
                        col.Key = item.ColumnName;
                        col.Text = item.Caption;
                        col.DataType = item.DataType;

                        _Columns.Add(col);
                    }
                    // This column is appended after the real columns. Its key equals RowKeyField,
                    // so GetData answers it with the row index instead of reading the table.
                    _Columns.Add(new EditDataColumn() { Key = "RowIndex", Text = "行号",DataType=typeof(int) });

                }
                return _Columns;
            }
        }


        public int GetCount()
        {
            return Table.Rows.Count;
        }

        public object GetData(object rowKey, string columnKey, int bandLevel)
        {
            // The key is parsed from its string form, so 3 and "3" both read row 3. A key that is
            // not numeric makes int.Parse throw.
            return GetData(int.Parse(rowKey.ToString()), columnKey, bandLevel);
        }

        /// <summary>
        /// bandLevel is accepted but not used. Every level reads the same flat table.
        /// </summary>
        public object GetData(int rowIndex, string columnKey, int bandLevel)
        {
            if (columnKey == "RowIndex")
            {
                return rowIndex;
            }
            return Table.Rows[rowIndex][columnKey];
        }

        public string RowKeyField { get { return "RowIndex"; } }

        public void SetData(object rowKey, string columnKey, object value)
        {
            // The source is read-only: every write path throws NotSupportedException.
            throw new NotSupportedException();
        }

        public void SetData(int rowIndex, string columnKey, object value)
        {
            throw new NotSupportedException();
        }

        public object GetHiddenData(int rowIndex, string columnKey, int bandLevel)
        {
            throw new NotSupportedException();
        }

        public event RowCheckEventHandler RowCheckStateChanged;


        public event DataChangedEventHandler SourceDataChanged;

        public event EventHandler SourceDataReset;

        public event RowEventHandler SourceRowAdd;

        public event RowEventHandler SourceRowRemoved;

        public event UIPropertyChangedEventHandler UIPropertyChanged;

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
