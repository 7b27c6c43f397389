using System;
using System.Collections.ObjectModel;

namespace UFIDA.U8.Silverlight.DataSet
{
    public class DataTableCollection : Collection<DataTable>
    {
    }

    public class DataRowCollection : Collection<DataRow>
    {
    }

    /// <summary>
    /// The columns of a table, also found by name, ignoring case as the Microsoft DataSet does.
    /// </summary>
    public class DataColumnCollection : Collection<DataColumn>
    {
        /// <summary>
        /// Null when the table has no column of that name.
        /// </summary>
        public DataColumn this[string columnName]
        {
            get
            {
                int index = IndexOf(columnName);
                return index < 0 ? null : this[index];
            }
        }

        public bool Contains(string columnName)
        {
            return IndexOf(columnName) >= 0;
        }

        public int IndexOf(string columnName)
        {
            for (int i = 0; i < Count; i++)
            {
                if (string.Equals(this[i].ColumnName, columnName, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        internal int IndexOfOrThrow(string columnName)
        {
            int index = IndexOf(columnName);
            if (index < 0)
            {
                throw new ArgumentException(string.Format("Column '{0}' does not belong to the table.", columnName), "columnName");
            }
            return index;
        }
    }
}
