/*
 * Holds a column set id and an exclude-columns string for a list, and converts them to and from a
 * single <ColumnSet> element with id and excludecolumns attributes. Serialize and Deserialize use
 * the same two attribute names, so an element written by one can be read back by the other.
 */
using System.Xml.Linq;
using UFIDA.U8.UAP.Runtime.Common;

namespace UFIDA.U8.UAP.Runtime.List.Meta
{
    public class ColumnMeta
    {
        private string _columnSetID;
        private string _excludeColumns;

        public string ColumnSetID
        {
            get { return _columnSetID; }
            set { _columnSetID = value; }
        }

        public string ExcludeColumns
        {
            get { return _excludeColumns; }
            set { _excludeColumns = value; }
        }

        /// <summary>
        /// Both shorter constructors chain to the two-argument one, so any value not passed in
        /// starts as an empty string rather than null.
        /// </summary>
        public ColumnMeta()
            : this("") { }

        public ColumnMeta(string columnSetID)
            : this(columnSetID, "") { }

        public ColumnMeta(string columnSetID, string excludeColumns)
        {
            this.ColumnSetID = columnSetID;
            this._excludeColumns = excludeColumns;
        }

        public string Serialize()
        {
            return string.Format("<ColumnSet id=\"{0}\" excludecolumns=\"{1}\"/>", this.ColumnSetID,
                                 this._excludeColumns);
        }

        public void Deserialize(XElement node)
        {
            if (node == null)
                return;

            this.ColumnSetID = node.GetNodeAttribValueToString("id");
            this._excludeColumns = node.GetNodeAttribValueToString("excludecolumns");
        }
    }
}
