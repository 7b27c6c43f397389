namespace UFIDA.U8.Silverlight.DataSet
{
    /// <summary>
    /// A named table of columns and rows of text values.
    /// </summary>
    public class DataTable
    {
        private readonly DataColumnCollection _columns = new DataColumnCollection();
        private readonly DataRowCollection _rows = new DataRowCollection();

        public DataTable()
            : this("")
        {
        }

        public DataTable(string tableName)
        {
            TableName = tableName;
        }

        public string TableName { get; set; }

        public DataColumnCollection Columns
        {
            get { return _columns; }
        }

        public DataRowCollection Rows
        {
            get { return _rows; }
        }

        /// <summary>
        /// A new row of this table, each field set to its column's default value; it is not yet
        /// in Rows.
        /// </summary>
        public DataRow NewRow()
        {
            return new DataRow(this);
        }
    }
}
