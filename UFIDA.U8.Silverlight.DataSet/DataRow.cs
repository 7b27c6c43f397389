using System.Collections.Generic;

namespace UFIDA.U8.Silverlight.DataSet
{
    /// <summary>
    /// A row of text values, read and written by column name or position.
    /// </summary>
    public class DataRow
    {
        private readonly DataTable _table;
        private readonly List<string> _values = new List<string>();

        internal DataRow(DataTable table)
        {
            _table = table;
            foreach (DataColumn column in table.Columns)
            {
                _values.Add(column.DefaultValue);
            }
        }

        public string this[int columnIndex]
        {
            get
            {
                Fill();
                return _values[columnIndex];
            }
            set
            {
                Fill();
                _values[columnIndex] = value;
            }
        }

        /// <summary>
        /// A name that is not a column of the table throws ArgumentException.
        /// </summary>
        public string this[string columnName]
        {
            get { return this[_table.Columns.IndexOfOrThrow(columnName)]; }
            set { this[_table.Columns.IndexOfOrThrow(columnName)] = value; }
        }

        /// <summary>
        /// The fields of the row in column order, each with its column's name.
        /// </summary>
        public DataField[] ItemArray
        {
            get
            {
                Fill();
                DataField[] fields = new DataField[_table.Columns.Count];
                for (int i = 0; i < fields.Length; i++)
                {
                    fields[i] = new DataField(_table.Columns[i].ColumnName, _values[i]);
                }
                return fields;
            }
        }

        // Columns added to the table after this row was made get their default value.
        private void Fill()
        {
            while (_values.Count < _table.Columns.Count)
            {
                _values.Add(_table.Columns[_values.Count].DefaultValue);
            }
        }
    }

    /// <summary>
    /// One field of a row: the column's name and the value.
    /// </summary>
    public class DataField
    {
        public DataField(string columnName, string value)
        {
            ColumnName = columnName;
            Value = value;
        }

        public string ColumnName { get; private set; }

        public string Value { get; private set; }
    }
}
