/*
 * Describes a column of a physical table that carries a primary-key flag and round-trips through a
 * Column XML element. Setting BePrimaryKey to a new value raises PrimaryKeyChange with
 * PropertyChangedArgs. PhysicsTable uses that event to keep only one key per table.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    [DataContract]
    public class PhysicsTableColumn : TableColumn
    {
        public event EventHandler PrimaryKeyChange;

        private bool _bePrimaryKey;
        /// <summary>
        /// 是否为主键
        /// </summary>
        [DataMember]
        public bool BePrimaryKey
        {
            get { return _bePrimaryKey; }
            set
            {
                // Setting the same value returns early, so the event fires only on a real change.
                // This also means the default constructor's false raises nothing.
                if (this._bePrimaryKey == value)
                {
                    return;
                }
                this._bePrimaryKey = value;
                if (this.PrimaryKeyChange != null)
                {
                    // The flag has just flipped, so the previous value is always !value.
                    PropertyChangedArgs args = new PropertyChangedArgs(this, !value);
                    this.PrimaryKeyChange(this, args);
                }
            }
        }

        public PhysicsTableColumn()
        {
            this.BePrimaryKey = false;
        }

        public PhysicsTableColumn(string name, DataTypeEnum dataType, bool bePrimaryKey, string description)
            : base(name, dataType, description)
        {
            // No handler is attached during construction, so even true raises no event here.
            this.BePrimaryKey = bePrimaryKey;
        }

        public override void Deserialize(string xml)
        {
            XDocument xd = XDocument.Parse(xml);
            XElement node = xd.Root;
            this.Deserialize(node);
        }

        /// <summary>
        /// Only attributes that are present are applied. primaryKey sets the flag only when it
        /// reads "yes" after trimming, in any case; any other value leaves the flag unchanged and
        /// never clears it.
        /// </summary>
        public override void Deserialize(XElement node)
        {
            if (node.Attribute("name") != null)
            {
                this.Name = node.Attribute("name").Value;
            }
            if (node.Attribute("dataType") != null)
            {
                this.DataType = DataTypeUtil.Parse(node.Attribute("dataType").Value);
            }
            if (node.Attribute("description") != null)
            {
                this.Description = node.Attribute("description").Value;
            }
            if (node.Attribute("descriptionCN") != null)
            {
                this.DescriptionCN = node.Attribute("descriptionCN").Value;
            }
            if (node.Attribute("descriptionTW") != null)
            {
                this.DescriptionTW = node.Attribute("descriptionTW").Value;
            }
            if (node.Attribute("descriptionUS") != null)
            {
                this.DescriptionUS = node.Attribute("descriptionUS").Value;
            }
            if (node.Attribute("primaryKey") != null)
            {
                if (node.Attribute("primaryKey").Value.Trim().ToLower() == "yes")
                {
                    this.BePrimaryKey = true;
                }
            }
        }

        public override string Serialize()
        {
            // Name and DataType are inserted as they are, while all four descriptions pass through
            // XmlEncodingUtil.Encode.
            string xml = string.Format("<Column name=\"{0}\" dataType=\"{1}\" description=\"{2}\" descriptionCN=\"{3}\" descriptionTW=\"{4}\" descriptionUS=\"{5}\"",
                Name, this.DataType.ToString(),XmlEncodingUtil.Encode(Description),XmlEncodingUtil.Encode(DescriptionCN),XmlEncodingUtil.Encode(DescriptionTW),XmlEncodingUtil.Encode(DescriptionUS));
            if (this.BePrimaryKey)
            {
                // "Yes" matches the case-insensitive check in Deserialize, so the flag
                // round-trips. When the flag is false the attribute is left out.
                return string.Format("{0} primaryKey=\"{1}\"/>\r\n", xml, "Yes");
            }
            else
            {
                return xml + "/>\r\n";
            }
        }

    }
}
