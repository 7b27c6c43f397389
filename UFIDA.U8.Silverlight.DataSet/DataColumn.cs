using System;

namespace UFIDA.U8.Silverlight.DataSet
{
    /// <summary>
    /// A column: its name, caption (the name unless set), the type of its values and the value a
    /// new row gets.
    /// </summary>
    public class DataColumn
    {
        private string _caption;

        public DataColumn(string columnName, Type dataType)
        {
            ColumnName = columnName;
            DataType = dataType ?? typeof(string);
        }

        public string ColumnName { get; set; }

        public string Caption
        {
            get { return string.IsNullOrEmpty(_caption) ? ColumnName : _caption; }
            set { _caption = value; }
        }

        public Type DataType { get; set; }

        public string DefaultValue { get; set; }
    }
}
