/*
 * Reads one table out of the XML form of a DataSet, schema first and data after, and serves its
 * cells to the grid as strings. The constructor parses everything once: the column names and XSD
 * types of the chosen table, the names of all tables, and the row elements. Those rows are already
 * narrowed by the data set's filter expression if one is set. GetData reads a cell by element
 * name. When the key names another table, it instead builds a filtered TendGridDataSet of that
 * table's rows, linked to the current row through the schema's unique and keyref constraints.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using System.Linq.Expressions;
using Expression = System.Linq.Expressions.Expression;
using System.Xml.XPath;
using System.Reflection;
using System.Collections;
using ELRIVEL.Windows.Data;
namespace ELRIVEL.Controls
{
    internal class DataSetDataSource : IDataSource
    {
        public TendGridDataSet Data { get; private set; }
        private string tableName;
        public class columnInfo
        {
            public string columnName;
            public string columnType;
            public columnInfo(string name, string type)
            {
                this.columnName = name;
                this.columnType = type;
            }
        }
        /// <summary>
        /// Column names paired with their XSD type strings in schema order; GetColumnsInfo maps
        /// each type string to a CLR type.
        /// </summary>
        List<columnInfo> columns = new List<columnInfo>();
        List<string> columNames = new List<string>();
        /// <summary>
        /// Names of every table in the schema's choice list, which GetData uses to tell a
        /// child-table key from a column key.
        /// </summary>
        List<string> tableNames = new List<string>();
        private List<XElement> rows = new List<XElement>();
        XNamespace xs = "http://www.w3.org/2001/XMLSchema";
        XNamespace msdata = "urn:schemas-microsoft-com:xml-msdata";
        #region initialize
        public DataSetDataSource(TendGridDataSet dataSet)
        {
            this.Data = dataSet;
            string xml = dataSet.Xml;
            // An empty ParentTableName leaves the table to be picked from the schema inside
            // parseXML.
            tableName = dataSet.ParentTableName;
            parseXML(xml);
        }
        private void parseXML(string xml)
        {
            XElement xDocument = XElement.Parse(xml);
            // The first node under the root is read as the inline XSD schema, and every node after
            // it is copied under a new element with the root's name to serve as the data.
            XElement schema = XElement.Parse(xDocument.FirstNode.ToString());
            if (string.IsNullOrEmpty(tableName))
            {
                tableName = getTableName(schema);
            }
            IEnumerable<XNode> dataNodes = xDocument.FirstNode.NodesAfterSelf();
            XElement dataElement = new XElement(xDocument.Name, dataNodes);
            // Each child of the schema's xs:choice describes one table; First throws when no child
            // carries the wanted table name.
            var choices = schema.Descendants(xs + "choice").Elements();
            var tableEle = choices.First(ele => ele.Attribute("name").Value == tableName);
            var cols = GetColumnsInfo2(tableEle);
            foreach (var col in cols)
            {
                string name = col.Attribute("name").Value;
                // A string column with a MaxLength carries its type in an inline simpleType.
                string type = (string)col.Attribute("type") ?? (string)col.Descendants(xs + "restriction").Select(r => r.Attribute("base")).FirstOrDefault() ?? "xs:string";
                // With neither a type attribute nor a restriction base, the column is recorded as
                // xs:string.
                columns.Add(new columnInfo(name, type));
                columNames.Add(name);
            }
            foreach (var t in choices)
            {
                string name = t.Attribute("name").Value;
                tableNames.Add(name);
            }
            foreach (var r in GetRows(dataElement))
            {
                rows.Add(r);
            }

        }
        /// <summary>
        /// The element children of the first xs:sequence under the table element are its columns,
        /// in schema order.
        /// </summary>
        private IEnumerable<XElement> GetColumnsInfo2(XElement tableElement)
        {
            return tableElement.Descendants(xs + "sequence").First().Elements();
        }
        private IEnumerable<XElement> GetColumnsInfo(XElement schema)
        {
            if (schema == null)
            {
                return null;
            }

            return schema.Descendants(xs + "choice").First().Element(xs + "element").Descendants(xs + "element").Where(ele => ele.Attribute("type") != null && ele.Attribute("name") != null);
        }
        private IEnumerable<XElement> GetRows(XElement data)
        {
            // Rows are matched on the local name, so a DataSet with a namespace still gives its
            // rows.
            var ret= data.Elements().Where(Element => Element.Name.LocalName == tableName);
            // A set Expression must be a lambda from XElement to bool, as GetData builds. It is
            // applied through Queryable.Where over the rows, and parseXML enumerates the result
            // once, so the filter is fixed at construction.
            var filter = Data.Expression;
            if (filter == null)
            {
                return ret;
            }
            var collection = Expression.Constant(ret.AsQueryable());
            var m = Expression.Call(typeof(Queryable), "Where", new Type[] { typeof(XElement) }, collection, filter);
            var linq = ret.AsQueryable().Provider.CreateQuery<XElement>(m);
            return linq;
        }
        /// <summary>
        /// Returns the name of the first xs:element, in document order, that has neither a type
        /// attribute nor an msdata:IsDataSet attribute. Returns null when the schema is null or no
        /// element qualifies.
        /// </summary>
        private string getTableName(XElement schema)
        {
            if (schema == null)
            {
                return null;
            }
            var protoTableElements = schema.Descendants(xs + "element").Where(ele => ele.Attribute("type") == null && ele.Attribute(msdata + "IsDataSet") == null);
            if (protoTableElements.Count() < 1)
            {
                return null;
            }
            return protoTableElements.First().Attribute("name").Value;
        }
        #endregion
        /// <summary>
        /// Matches the row's child on local name only, and a row without that child gives null. A
        /// rowIndex outside 0 to GetCount()-1 throws from the list indexer.
        /// </summary>
        private string getCellValue(int rowIndex, string columnKey)
        {
            XElement r = rows[rowIndex];

            var cell = r.Elements().Where(ele => ele.Name.LocalName == columnKey);
            if (cell.Count() == 0)
            {
                return null;
            }
            return cell.First().Value;
        }

        #region IDataSource 成员
        /// <summary>
        /// 获取这个单元格的数据
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="columnKey"></param>
        /// <returns></returns>
        public object GetData(int rowIndex, string columnKey, int bandLevel)
        {
            // Any exception in either branch, such as a missing unique or keyref for the relation,
            // is swallowed and the result is null. A key that is neither a column nor a table name
            // also gives null.
            try
            {
                if (columNames.Contains(columnKey))
                {
                    return getCellValue(rowIndex, columnKey);
                }
                if (tableNames.Contains(columnKey))
                {
                    var data = this.Data;
                    var xml = data.Xml;
                    var tableName = this.tableName;
                    if (tableName != null)
                    {
                        XNamespace xs = "http://www.w3.org/2001/XMLSchema";
                        var schema = XElement.Parse(xml);
                        var uniques = schema.Descendants(xs + "unique");
                        if (uniques.Count() == 0)
                        {
                            return null;
                        }
                        // The parent key is the xs:unique whose selector is ".//" plus this
                        // table's name. Its field xpath names the key column, whose value is then
                        // read from the current row.
                        var uni = uniques.First(ele => ele.Element(xs + "selector").Attribute("xpath").Value == ".//" + tableName);
                        var pkCol = uni.Element(xs + "field").Attribute("xpath").Value;

                        var pk = getCellValue(rowIndex, pkCol);
                        string pkName = uni.Attribute("name").Value;
                        // The matching xs:keyref refers to that unique by name and selects the
                        // child table; its field xpath names the child column that holds the
                        // parent key.
                        var reference = schema.Descendants(xs + "keyref").First(ele => ele.Attribute("refer").Value == pkName && ele.Element(xs + "selector").Attribute("xpath").Value == ".//" + columnKey);
                        var colName = reference.Element(xs + "field").Attribute("xpath").Value;

                        // Builds ele => ele.Element(colName).Value == pk, compared as strings.
                        // Take a parent Orders keyed on Id, a row whose Id is 7, and a child Lines
                        // linked through OrderId: only the Lines rows whose OrderId text is 7 are
                        // kept.
                        var param = Expression.Parameter(typeof(XElement), "ele");
                        var attribute = Expression.Constant(XName.Get(colName));
                        var call = Expression.Call(param, typeof(XElement).GetMethod("Element"), attribute);
                        var prop = Expression.Property(call, typeof(XElement).GetProperty("Value"));
                        var val = Expression.Constant(pk);
                        var eq = Expression.Equal(prop, val);
                        var expression = Expression.Lambda(eq, param);

                        // The child set reuses the whole XML with the child table as its
                        // ParentTableName. A separate DataSetDataSource over it counts the
                        // matching rows, and null is returned when there are none.
                        TendGridDataSet tds = new TendGridDataSet(xml, columnKey, expression);
                        var ds = new DataSetDataSource(tds);
                        if (ds.GetCount() < 1)
                        {
                            tds = null;
                        }
                        return tds;
                    }
                    return null;
                }
            }
            catch { }
            return null;
        }
        public object GetHiddenData(int rowIndex, string columnKey, int bandLevel)
        {
            return this.GetData(rowIndex, columnKey + TendGrid.VALUE_COLUMNS, bandLevel);
        }

        public void SetData(int rowIndex, string columnKey, object value, TendGridDataChangedEventArgs Args)
        {

        }

        /// <summary>
        /// Returns a new collection on each call, with header and name both set to the column name
        /// and the type mapped from its XSD type string.
        /// </summary>
        public ObservableCollection<TendGridDataProperty> GetColumnsInfo()
        {
            var ret = new ObservableCollection<TendGridDataProperty>();

            foreach (columnInfo c in columns)
            {
                TendGridDataProperty tdgp = new TendGridDataProperty();
                tdgp.ColumnHeader = c.columnName;
                tdgp.Name = c.columnName;
                tdgp.PropertyType = this.getColumnType(c.columnType);
                ret.Add(tdgp);
            }
            return ret;
        }
        /// <summary>
        /// Names are lowercased before matching, so xs:dateTime hits "xs:datetime". The name
        /// "table" maps to TendGridDataSet, and any unlisted name falls back to string.
        /// </summary>
        private Type getColumnType(string typeName)
        {
            switch (typeName.ToLower())
            {
                case "xs:string":
                    return typeof(string);
                case "xs:int":
                    return typeof(int);
                case "xs:float":
                    return typeof(float);
                case "xs:double":
                    return typeof(double);
                case "xs:decimal":
                    return typeof(decimal);
                case "xs:single":
                    return typeof(float);
                case "xs:boolean":
                    return typeof(bool);
                case "xs:datetime":
                    return typeof(DateTime);
                case "table":
                    return typeof(TendGridDataSet);
            }
            return typeof(string);
        }

        public int GetCount()
        {
            return rows.Count;
        }

        #endregion
        #region IDataSource 成员

        Style IDataSource.GetCellStyle(int rowIndex, string BindingPath, int bandLevel)
        {
            return null;
        }

        #endregion

        #region IDataSource 成员

        Style IDataSource.GetColumnStyle(string BindingPath, int bandLevel)
        {
            return null;
        }

        #endregion
        #region IDataSource 成员

        object IDataSource.GetSummary(string BingdingPath, int bandLevel)
        {
            return null;
        }
        #endregion
    }
}
