/*
 * Models a property bound to a physical table column, holding the table and column names and
 * tagging itself as PhysicsColumn. Its content round-trips through one Column element whose value
 * attribute carries both names. AssembliedNameUtil.AssemblyName joins the names and
 * AssembliedNameUtil.ParseName splits them back, so the two helpers must agree on the combined
 * format.
 */
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    [DataContract]
    public class ColumnProperty : Property
    {
        private string _calumnName;
        private string _tableName;

        [DataMember]
        public string ColumnName
        {
            get
            {
                return _calumnName;
            }
            set
            {
                _calumnName = value;
            }
        }

        [DataMember]
        public string TableName
        {
            get
            {
                return _tableName;
            }
            set
            {
                _tableName = value;
            }
        }

        public ColumnProperty()
        {
            TableName = "";
            ColumnName = "";
            _type = PropertyTypeEnum.PhysicsColumn;
        }

        public ColumnProperty(string name, string tableName, string columnName, DataTypeEnum dataType, string description)
            : base(name, dataType, description)
        {
            Name = name;
            TableName = tableName;
            ColumnName = columnName;
            _type = PropertyTypeEnum.PhysicsColumn;
            Description = description;
        }

        protected override void DeserializeContent(string contentXml)
        {
            // The Property wrapper gives the fragment a single root so it parses even when empty
            // or holding several elements.
            XDocument xdoc = XDocument.Parse(string.Format("<Property>{0}</Property>", contentXml));
            XElement columnXEle = xdoc.Root.Element("Column");
            // A missing Column element or a missing value attribute skips parsing, leaving
            // TableName and ColumnName as they were.
            XAttribute columnValue = columnXEle != null ? columnXEle.Attribute("value") : null;
            if (columnValue != null)
            {
                // Passing the backing fields by ref lets ParseName fill both names at once without
                // going through the property setters.
                AssembliedNameUtil.ParseName(columnValue.Value, ref _tableName, ref _calumnName);
            }
        }

        protected override string SerializeContent()
        {
            return string.Format("<Column value=\"{0}\"/>", AssembliedNameUtil.AssemblyName(this.TableName,this.ColumnName));
        }
    }
}
