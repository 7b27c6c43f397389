/*
 * Holds a DataSet's XML, the name of the table to read from it and an optional row filter;
 * DataSetDataSource takes these as its input.
 */
using System.Windows;
using System.Windows.Controls;
using System.Linq.Expressions;
using Expression = System.Linq.Expressions.Expression;

namespace ELRIVEL.Controls
{
    public class TendGridDataSet
    {
        public string Xml { get; set; }
        public string ParentTableName { get; set; }
        /// <summary>
        /// Null means no filtering; DataSetDataSource applies a set value as an XElement-to-bool
        /// predicate over the rows.
        /// </summary>
        public Expression Expression { get; set; }
        public TendGridDataSet(string xml, string parentTableName)
        {
            this.Xml = xml;
            this.ParentTableName = parentTableName;
        }
        public TendGridDataSet(string xml,string parentTableName,Expression expression):this(xml,parentTableName)
        {
            this.Expression = expression;
        }
    }
}
