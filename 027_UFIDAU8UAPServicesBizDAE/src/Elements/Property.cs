/*
 * Keeps the shared data of one entity property and its XML form, and leaves the content inside the
 * element to the concrete kind through DeserializeContent and SerializeContent. A subclass sets
 * _type, which Serialize writes as the type attribute. Renames pass through NameChanging so the
 * owning entity can refuse them. _entity is set from inside the assembly and backs both Owner and
 * the fallback for SecDevProjectNo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    /// <summary>
    /// Field of an entity: a table column, a formula or an enum value. It is saved as a Property
    /// element whose type attribute names the kind; each kind writes its own content inside it.
    /// </summary>
    [DataContract]
    [KnownType(typeof(List<SecDevItem>))]
    [KnownType(typeof(DataTypeEnum))]
    public abstract class Property : IXmlFormatter, IComparable
    {
        /// <summary>
        /// Deserialize never reads this; only Serialize writes it, so each kind must set it itself.
        /// </summary>
        protected PropertyTypeEnum _type;
        private string _name;
        private DataTypeEnum _dataType;
        private string _description;
        private string _descriptionCN;
        private string _descriptionTW;
        private string _descriptionUS;
        /// <summary>
        /// Null until a collection attaches the property; while null, Owner is null and a blank
        /// SecDevProjectNo reads as an empty string.
        /// </summary>
        internal Entity _entity;

        private string _xpath;
        private List<SecDevItem> _secDevItems;
        private string _secDevProjectNo;
        private bool _includeSecDevInfo;

        /// <summary>
        /// Raised before a rename with PropertyChangingArgs; the owning entity throws when the new
        /// name is taken.
        /// </summary>
        public event System.ComponentModel.CancelEventHandler NameChanging;

        #region 属性
        [DataMember]
        public string Name
        {
            get { return _name; }
            set
            {
                // Assigning the current name returns before raising NameChanging, so handlers
                // never see a no-op rename.
                if (_name == value)
                    return;
                if (NameChanging != null)
                {
                    PropertyChangingArgs args = new PropertyChangingArgs(this, value);
                    NameChanging(this, args);
                    // A handler that sets Cancel keeps the old name; unlike TableColumn, no event
                    // follows a completed rename.
                    if (args.Cancel)
                        return;
                }
                _name = value;
            }
        }
        [DataMember]
        public DataTypeEnum DataType
        {
            get { return _dataType; }
            set { _dataType = value; }
        }
        [DataMember]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
        [DataMember]
        public string DescriptionCN
        {
            get
            {
                // Falls back to Description when no Chinese text is set, as the entity does.
                if (_descriptionCN == null || _descriptionCN == "")
                {
                    // Example: with no Chinese text and Description "Qty", this returns "Qty";
                    // with Description empty it returns the stored Chinese value, which may be
                    // null or empty.
                    if (_description != "")
                        return _description;
                }
                return _descriptionCN;
            }
            set { _descriptionCN = value; }
        }
        [DataMember]
        public string DescriptionTW
        {
            get { return _descriptionTW; }
            set { _descriptionTW = value; }
        }
        [DataMember]
        public string DescriptionUS
        {
            get { return _descriptionUS; }
            set { _descriptionUS = value; }
        }
        /// <summary>The entity whose Properties hold this property; set by PropertyCollection.</summary>
        public Entity Entity
        {
            get { return _entity; }
        }
        #endregion

        #region IXmlFormatter
        /// <summary>
        /// The owner is the entity the collection attached this property to; it cannot be set.
        /// </summary>
        IXmlFormatter IXmlFormatter.Owner
        {
            get { return _entity; }
            // Ownership comes only from _entity, so assigning Owner throws NotSupportedException.
            set { throw new NotSupportedException("Error Property Owner.Set Invoke!"); }
        }
        [DataMember]
        string IXmlFormatter.XPath
        {
            get { return _xpath; }
            set { _xpath = value; }
        }
        [DataMember]
        List<SecDevItem> IXmlFormatter.SecDevItems
        {
            get { return _secDevItems; }
            set { _secDevItems = value; }
        }
        [DataMember]
        string IXmlFormatter.SecDevProjectNo
        {
            get
            {
                // A null, empty or whitespace-only value such as "  " inherits the owner's project
                // number, and becomes an empty string when there is no owner.
                if (_secDevProjectNo == null || _secDevProjectNo.Trim() == "")
                {
                    if (((IXmlFormatter)this).Owner != null)
                        return ((IXmlFormatter)this).Owner.SecDevProjectNo;
                    else
                        return "";
                }
                return _secDevProjectNo;
            }
            set { _secDevProjectNo = value; }
        }
        [DataMember]
        bool IXmlFormatter.IncludeSecDevInfo
        {
            get { return _includeSecDevInfo; }
            set { _includeSecDevInfo = value; }
        }
        #endregion

        #region 构造
        public Property()
            : this("", DataTypeEnum.String, "")
        {
        }

        public Property(string name, DataTypeEnum dataType, string description)
        {
            // DescriptionCN, DescriptionTW and DescriptionUS stay null until set; secondary
            // development info is included by default.
            _includeSecDevInfo = true;
            _secDevItems = new List<SecDevItem>();
            _secDevProjectNo = "";
            _xpath = "";
            _name = name;
            _dataType = dataType;
            _description = description;
        }
        #endregion

        #region 序列化
        public void Deserialize(string xml)
        {
            // XDocument.Parse throws XmlException on malformed XML; the root element is then read
            // by the XElement overload.
            XDocument xdoc = XDocument.Parse(xml);
            this.Deserialize(xdoc.Root);
        }

        /// <summary>
        /// Reads the common attributes, then hands the element's inner XML to the kind's own
        /// DeserializeContent. The type attribute is read by the entity, which picks the class.
        /// </summary>
        public void Deserialize(XElement node)
        {
            // A missing attribute leaves the current value; Name is assigned through its setter,
            // so NameChanging fires while loading and the owner may refuse the name.
            if (node.Attribute("name") != null)
                this.Name = node.Attribute("name").Value;
            if (node.Attribute("dataType") != null)
                this.DataType = DataTypeUtil.Parse(node.Attribute("dataType").Value);
            if (node.Attribute("description") != null)
                this.Description = node.Attribute("description").Value;
            if (node.Attribute("descriptionCN") != null)
                this.DescriptionCN = node.Attribute("descriptionCN").Value;
            if (node.Attribute("descriptionTW") != null)
                this.DescriptionTW = node.Attribute("descriptionTW").Value;
            if (node.Attribute("descriptionUS") != null)
                this.DescriptionUS = node.Attribute("descriptionUS").Value;
            // Each child node's XML text is joined in order, elements and text alike; an element
            // with no content passes an empty string.
            this.DeserializeContent(string.Concat(node.Nodes().Select(n => n.ToString()).ToArray()));
        }

        public string Serialize()
        {
            // Descriptions go through XmlEncodingUtil.Encode, and DescriptionCN is read through
            // its getter, so a property with only Description saves that text under descriptionCN
            // too.
            return string.Format("<Property type=\"{0}\" name=\"{1}\" dataType=\"{2}\" description=\"{3}\" descriptionCN=\"{4}\" descriptionTW=\"{5}\" descriptionUS=\"{6}\">{7}</Property>\r\n",
                _type, Name, DataType,
                XmlEncodingUtil.Encode(Description), XmlEncodingUtil.Encode(DescriptionCN),
                XmlEncodingUtil.Encode(DescriptionTW), XmlEncodingUtil.Encode(DescriptionUS),
                this.SerializeContent());
        }

        /// <summary>
        /// Receives the joined inner XML of the Property element, possibly empty; SerializeContent
        /// returns the matching text placed between the tags.
        /// </summary>
        protected abstract void DeserializeContent(string contentXml);
        protected abstract string SerializeContent();
        #endregion

        /// <summary>Orders properties by name, ignoring case (PropertyCollection.Sort).</summary>
        public int CompareTo(object obj)
        {
            // A null or non-Property argument makes this instance compare as greater; otherwise
            // "abc" and "ABC", for example, compare equal.
            Property other = obj as Property;
            if (other == null)
                return 1;
            return string.Compare(this.Name, other.Name, StringComparison.OrdinalIgnoreCase);
        }
    }
}
