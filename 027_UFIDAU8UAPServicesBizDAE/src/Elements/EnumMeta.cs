/*
 * Describes one enumeration (its id, type, name and a table mapping values to captions) and
 * converts it to and from an enumdef XML document. It implements IXmlFormatter with its own
 * fields, and its secondary-development project number falls back to the owner's when blank.
 * Deserialize fills the items table from enumitem and otheritem elements, keeping the otheritem
 * caption under the fixed key "otheritem", and Serialize turns that key back into an otheritem
 * element. ProjectNo, SubNo and LanguageID are neither read nor written by the XML methods; they
 * are carried only as data members.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    [KnownType(typeof(VBHashtable))]
    [KnownType(typeof(List<SecDevItem>))]
    [DataContract()]
    public class EnumMeta:IXmlFormatter
    {
        private string _enumID;
        /// <summary>
        /// enum项目编码
        /// </summary>
        private string _projectNo;
        /// <summary>
        /// 子编号
        /// </summary>
        private string _subNo;
        private string _languageID;
        /// <summary>
        /// 类型Enum
        /// </summary>
        private string _enumType;
        /// <summary>
        /// enum名称
        /// </summary>
        private string _name;
        /// <summary>
        /// 枚举值集合
        /// </summary>
        private VBHashtable _enumItems;
        [DataMember()]
        public string EnumID
        {
            get { return _enumID; }
            set { _enumID = value; }
        }
        [DataMember()]
        public string ProjectNo
        {
            get { return _projectNo; }
            set { _projectNo = value; }
        }
        [DataMember()]
        public string SubNo
        {
            get { return _subNo; }
            set { _subNo = value; }
        }
        [DataMember()]
        public string LanguageID
        {
            get { return _languageID; }
            set { _languageID = value; }
        }
        [DataMember()]
        public string EnumType
        {
            get { return _enumType; }
            set { _enumType = value; }
        }
        [DataMember()]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        [DataMember()]
        public VBHashtable EnumItems
        {
            // There is no setter; the constructors create the table, and Deserialize fills it in
            // place.
            get { return _enumItems; }
        }

        #region IXmlFormatter 成员
        private string _xpath;
        private List<SecDevItem> _secDevItems;
        private string _secDevProjectNo;
        private bool _includeSecDevInfo;
        private IXmlFormatter _owner;

        IXmlFormatter IXmlFormatter.Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }
        [DataMember()]
        string IXmlFormatter.XPath
        {
            get { return _xpath; }
            set { _xpath = value; }
        }
        [DataMember()]
        List<SecDevItem> IXmlFormatter.SecDevItems
        {
            get
            {
                return _secDevItems;
            }
            set
            {
                _secDevItems = value;
            }
        }
        [DataMember()]
        string IXmlFormatter.SecDevProjectNo
        {
            get
            {
                // Null and whitespace-only values both count as unset. For example, "  " with an
                // owner returns the owner's project number, and without an owner returns "".
                if (_secDevProjectNo == null || _secDevProjectNo.Trim() == "")
                {
                    if ((this as IXmlFormatter).Owner != null) return (this as IXmlFormatter).Owner.SecDevProjectNo;
                    else return "";
                }
                else return _secDevProjectNo;

            }
            set
            {
                _secDevProjectNo = value;
            }
        }
        [DataMember()]
        bool IXmlFormatter.IncludeSecDevInfo
        {
            get
            {
                return _includeSecDevInfo;
            }
            set
            {
                _includeSecDevInfo = value;
            }
        }


        #endregion
        public EnumMeta()
        {
            // Secondary-development information is included by default.
            _includeSecDevInfo = true;
            _secDevItems = new List<SecDevItem>();
            _secDevProjectNo = "";
            _xpath = "";
            // Every string starts as "", so no property is null on a freshly built instance.
            this.EnumID = "";
            this.EnumType = "";
            this.LanguageID = "";
            this.Name = "";
            this.ProjectNo = "";
            this.SubNo = "";
            _enumItems = new VBHashtable();
        }
        /// <summary>
        /// Values are stored exactly as given; nulls are not replaced with "".
        /// </summary>
        public EnumMeta(string enumId, string languageId, string projectNo, string subNo, string name, string enumType)
        {
            _includeSecDevInfo = true;
            _secDevItems = new List<SecDevItem>();
            _secDevProjectNo = "";
            _xpath = "";

            this.EnumID = enumId;
            this.LanguageID = languageId;
            this.ProjectNo = projectNo;
            this.SubNo = subNo;
            this.Name = name;
            this.EnumType = enumType;
            _enumItems = new VBHashtable();
        }
        public void Deserialize(string xml)
        {
            XDocument xdoc = XDocument.Parse(xml);
            this.Deserialize(xdoc.Root);
        }
        public void Deserialize(XElement node)
        {
            // The id sits on the root element and is read before the enum check, so a document
            // without an enum child still sets EnumID.
            if (node.Attribute("id") != null) this.EnumID = node.Attribute("id").Value;
            XElement nodeEnum = node.Element("enum");
            // Without an enum element, type, name and items are left as they were.
            if (nodeEnum == null) return;

            if (nodeEnum.Attribute("type") != null) this.EnumType = nodeEnum.Attribute("type").Value;
            if (nodeEnum.Attribute("name") != null) this.Name = nodeEnum.Attribute("name").Value;

            // Existing items are not cleared first, so entries already in the table stay alongside
            // those read here.
            foreach (XElement nodeChild in nodeEnum.Elements())
            {
                if (nodeChild == null) continue;
                if (nodeChild.Name == "enumitem")
                {
                    // An enumitem is skipped unless it has both a value and a caption; the value
                    // becomes the key and the caption the entry.
                    if (nodeChild.Attribute("value") != null && nodeChild.Attribute("caption") != null)
                    {
                        this.EnumItems[nodeChild.Attribute("value").Value] = nodeChild.Attribute("caption").Value;
                    }
                }
                else if (nodeChild.Name == "otheritem")
                {
                    if (nodeChild.Attribute("caption") != null)
                    {
                        // The otheritem caption is kept under the reserved key "otheritem" so that
                        // Serialize can recognise it.
                        this.EnumItems["otheritem"] = nodeChild.Attribute("caption").Value;
                    }
                }
            }
        }
        public string Serialize()
        {
            string enumItemsStr = "";
            foreach (string ei in this.EnumItems.Keys)
            {
                // The key check ignores case, so any key spelled "otheritem" in any case is
                // written as an otheritem element rather than an enumitem.
                if (ei.ToLower() != "otheritem")
                {
                    // Caption and value are each passed through XmlEncodingUtil before being
                    // placed in the attributes.
                    enumItemsStr += string.Format(@"<enumitem caption=""{0}"" value=""{1}""/>", XmlEncodingUtil.Encode((string)this.EnumItems[ei]), XmlEncodingUtil.Encode(ei));
                }
                else
                {
                    enumItemsStr += string.Format(@"<otheritem caption=""{0}""/>", XmlEncodingUtil.Encode((string)this.EnumItems[ei]));
                }
            }

            // The version attribute is a fixed string, and Deserialize does not read it.
            string xml = string.Format(@"<enumdef id=""{0}"" version=""1.0.0.0"">
                                    <enum type=""{1}"" name=""{2}"" >{3}</enum>
                                   </enumdef>", XmlEncodingUtil.Encode(this.EnumID), XmlEncodingUtil.Encode(this.EnumType), XmlEncodingUtil.Encode(this.Name), enumItemsStr);
            return xml;
        }

    }
}
