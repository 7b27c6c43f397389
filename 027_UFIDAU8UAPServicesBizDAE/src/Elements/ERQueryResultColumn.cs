/*
 * Reads and writes a query result column that is either one data source's property or a calculated
 * formula, on top of the name, type and description attributes the TableColumn base handles.
 * Deserialize lets the base read the shared attributes first, then takes only the parts present in
 * the element. Serialize chooses between two element shapes by SourceType.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    /// <summary>
    /// Result column of an entity-relation query: either a property of one data source
    /// (property="alias.property") or a calculated formula (a Formula child element).
    /// </summary>
    [DataContract]
    [KnownType(typeof(ERColumnSourceTypeEnum))]
    public class ERQueryResultColumn : QueryResultColumn
    {
        // Fields, not auto-properties: AssembliedNameUtil.ParseName fills them by ref.
        private ERColumnSourceTypeEnum _sourceType;
        private string _dataSourceAlias;
        private string _propertyName;
        private string _calcFormula;

        /// <summary>
        /// Selects the saved shape: Property writes a property attribute, and any other value
        /// writes a Formula child element instead.
        /// </summary>
        [DataMember]
        public ERColumnSourceTypeEnum SourceType
        {
            get { return _sourceType; }
            set { _sourceType = value; }
        }
        /// <summary>Alias of the data source the property comes from (Property columns).</summary>
        [DataMember]
        public string DataSourceAlias
        {
            get { return _dataSourceAlias; }
            set { _dataSourceAlias = value; }
        }
        [DataMember]
        public string PropertyName
        {
            get { return _propertyName; }
            set { _propertyName = value; }
        }
        /// <summary>Formula of a CalculateFormula column, naming properties as #P[alias.property].</summary>
        [DataMember]
        public string CalcFormula
        {
            get { return _calcFormula; }
            set { _calcFormula = value; }
        }

        /// <summary>
        /// A new column is a Property column with empty alias, property and formula, so Serialize
        /// starts from empty strings rather than nulls.
        /// </summary>
        public ERQueryResultColumn()
        {
            _sourceType = ERColumnSourceTypeEnum.Property;
            _dataSourceAlias = "";
            _propertyName = "";
            _calcFormula = "";
        }

        public override void Deserialize(XElement node)
        {
            base.Deserialize(node);
            // Enum.Parse ignores case here, so "property" matches Property; a name that is not in
            // the enum throws ArgumentException.
            if (node.Attribute("sourceType") != null)
                this.SourceType = (ERColumnSourceTypeEnum)Enum.Parse(typeof(ERColumnSourceTypeEnum), node.Attribute("sourceType").Value, true);
            // ParseName writes the alias and property name straight into the fields by ref, so the
            // setters are bypassed.
            if (node.Attribute("property") != null)
                AssembliedNameUtil.ParseName(node.Attribute("property").Value, ref _dataSourceAlias, ref _propertyName);
            if (node.Element("Formula") != null)
                this.CalcFormula = node.Element("Formula").Value;
        }

        public override string Serialize()
        {
            if (this.SourceType == ERColumnSourceTypeEnum.Property)
                return string.Format("<Column {0} sourceType=\"{1}\" property=\"{2}\"/>\r\n",
                    this.SerializeAttributes(), this.SourceType, AssembliedNameUtil.AssemblyName(DataSourceAlias, PropertyName));
            return string.Format("<Column {0} sourceType=\"{1}\"><Formula>{2}</Formula></Column>\r\n",
                this.SerializeAttributes(), this.SourceType, XmlEncodingUtil.Encode(CalcFormula));
        }
    }
}
