/*
 * Holds a property whose values come from an enumeration: besides what the base Property keeps, it
 * stores the enum id and the table and column that hold the enum value, written inside the
 * property's content XML as an EnumSet element.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    /// <summary>
    /// 枚举型Property
    /// </summary>
    [DataContract()]
    public class EnumProperty : Property
    {        
        private string _enumId;
        private string _enumValueTable;
        private string _enumValueColumn;

        [DataMember()]
        public string EnumID
        {
            get
            {
                return _enumId;
            }
            set
            {
                _enumId = value;
            }
        }
        [DataMember()]
        public string EnumValueTable
        {
            get
            {
                return _enumValueTable;
            }
            set
            {
                _enumValueTable = value;
            }
        }
        [DataMember()]
        public string EnumValueColumn
        {
            get
            {
                return _enumValueColumn;
            }
            set
            {
                _enumValueColumn = value;
            }
        }

        public EnumProperty()
            : base()
        {
            // Sets the base class's kind marker so this property is treated as an enum property.
            _type = PropertyTypeEnum.EnumProperty;
            this.EnumValueTable = "";
            this.EnumValueColumn = "";
            this.EnumID = "";
        }
        public EnumProperty(string name, string enumID, string enumValueTable, string enumValueColumn, string description)
            : base(name, DataTypeEnum.String, description)
        {
            _type = PropertyTypeEnum.EnumProperty;
            this.EnumID = enumID;
            this.EnumValueTable = enumValueTable;
            this.EnumValueColumn = enumValueColumn;
        }

        #region 序列化
        protected override void DeserializeContent(string contentXml)
        {
            // The fragment is wrapped in a Property element so that it parses as a single-root
            // document even if it holds several elements.
            XDocument xdoc = XDocument.Parse("<Property>" + contentXml + "</Property>");
            XAttribute att = xdoc.Element("Property").Element("EnumSet").Attribute("valueColumn");
            if (att != null)
            {
                // ParseName writes both parts straight into the table and column fields by ref.
                // When the attribute is missing, both fields keep their previous values.
                AssembliedNameUtil.ParseName(att.Value, ref _enumValueTable, ref _enumValueColumn);
            }
            att = xdoc.Element("Property").Element("EnumSet").Attribute("enumID");
            if (att != null)
            {
                this.EnumID = att.Value;
            }
        }
        protected override string SerializeContent()
        {
            // AssemblyName joins table and column into the single valueColumn value that
            // DeserializeContent later splits again with ParseName.
            return string.Format(@"<EnumSet enumID=""{0}"" valueColumn=""{1}""/>", this.EnumID, AssembliedNameUtil.AssemblyName(this.EnumValueTable, this.EnumValueColumn));
        }
        #endregion
    }
}
