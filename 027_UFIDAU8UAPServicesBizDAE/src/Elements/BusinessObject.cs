/*
 * Holds a business object's names, descriptions and collection of functions, and converts them to
 * and from a BusinessObject XML element. Deserialize first loads the secondary-development items
 * stored on the node. It then reads the attributes and inline Function children, and finally adds
 * the functions kept as items under //BusinessObject/Function, each with its own project number.
 * Serialize writes the attributes and each function through SecDevUtil, and drops functions
 * flagged as skipped unless IncludeSecDevInfo is set. Clone round-trips through that XML and
 * copies the fields the XML does not carry, and one field holds the project number for both
 * ProjectNo and IXmlFormatter.SecDevProjectNo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Runtime.Serialization;
namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    [DataContract (IsReference = true)]
    [KnownType(typeof(List<SecDevItem>))]
    [KnownType(typeof(FunctionCollection))]
    public class BusinessObject : IXmlFormatter
    {
        #region 成员

        /// <summary>
        /// Set by every constructor; the parameterless constructor and the name/entity/description
        /// constructor supply a new GUID string.
        /// </summary>
        private string _metaID;
        private string _subNo;
        private string _name;
        private string _entityID;
        /// <summary>
        /// Created once in the constructor with this object as owner and exposed only through a
        /// getter, so the collection instance is never replaced.
        /// </summary>
        private FunctionCollection _functions;
        private string _description;
        private string _descriptionCN;
        private string _descriptionTW;
        private string _descriptionUS;
        private string _catagoryID;
        private string _voucherType;

        #endregion

        #region 属性
        [DataMember]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        [DataMember]
        public string EntityID
        {
            get { return _entityID; }
            set { _entityID = value; }
        }
        [DataMember]
        public FunctionCollection Functions
        {
            get { return _functions; }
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
                // Falls back to Description when no Chinese text is set: with _descriptionCN empty
                // and _description "Order" the getter returns "Order". A null _description also
                // passes the != "" test, so null is returned then.
                if (_descriptionCN == null|| _descriptionCN == "")
                {
                    if (_description != "")
                    {
                        return _description;
                    }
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
        [DataMember]
        public string MetaID
        {
            get
            {
                return _metaID;
            }
            set
            {
                _metaID = value;
            }
        }
        /// <summary>
        /// Reads and writes the same _secDevProjectNo field as IXmlFormatter.SecDevProjectNo, but
        /// returns it raw, without the fallback to the owner's project number that the interface
        /// getter applies.
        /// </summary>
        [DataMember]
        public string ProjectNo
        {
            get
            {
                return _secDevProjectNo;
            }
            set
            {
                _secDevProjectNo = value;
            }
        }
        [DataMember]
        public string SubNo
        {
            get { return _subNo; }
            set { _subNo = value; }
        }
        [DataMember]
        public string CatagoryID
        {
            get { return _catagoryID; }
            set { _catagoryID = value; }
        }
        [DataMember]
        public string VoucherType
        {
            get { return _voucherType; }
            set { _voucherType = value; }
        }
        #endregion

        #region IXmlFormatter
        /// <summary>
        /// Parent formatter, consulted only when this object's own project number is blank.
        /// </summary>
        IXmlFormatter _owner;

        IXmlFormatter IXmlFormatter.Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }
        string _xpath;
        [DataMember]
        string IXmlFormatter.XPath
        {
            get { return _xpath; }
            set { _xpath = value; }
        }
        List<SecDevItem> _secDevItems;
        [DataMember]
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
        string _secDevProjectNo;
        [DataMember]
        string IXmlFormatter.SecDevProjectNo
        {
            get
            {
                // A null or whitespace-only project number counts as unset: the owner's value is
                // returned if there is an owner, else an empty string. For example, "  " with an
                // owner holding "P01" yields "P01".
                if (_secDevProjectNo == null || _secDevProjectNo.Trim() == "")
                {
                    if (((IXmlFormatter)this).Owner != null)
                    {
                        return ((IXmlFormatter)this).Owner.SecDevProjectNo;
                    }
                    return "";
                }
                else
                {
                    return _secDevProjectNo;
                }
            }
            set
            {
                _secDevProjectNo = value;
            }
        }
        bool _includeSecDevInfo;
        [DataMember]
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

        #region 构造

        /// <summary>
        /// Creates an object with a fresh GUID as MetaID and empty project number, sub number,
        /// name, entity and description.
        /// </summary>
        public BusinessObject()
            : this(System.Guid.NewGuid().ToString(), "", "", "", "", "")
        {


        }
        public BusinessObject(string name, string entityID, string description)
            : this(System.Guid.NewGuid().ToString(), "", "", name, entityID, description)
        {

        }

        /// <summary>
        /// Leaves Name and EntityID empty.
        /// </summary>
        public BusinessObject (string metaID, string projectNo, string subNo, string description)
            :this(metaID, projectNo,subNo, "","",description)
        {
	       
        }

        /// <summary>
        /// Every other constructor ends here, so each instance starts with an empty Functions
        /// collection owned by this object, an empty item list, an empty XPath and
        /// IncludeSecDevInfo set to true.
        /// </summary>
        public BusinessObject(string metaID, string projectNo, string subNo, string name, string entityID, string description)
        {
            this.MetaID = metaID;
           
            this.Name = name;
            this.ProjectNo = projectNo;
            this.SubNo = subNo;
            this.EntityID = entityID;
            this.Description = description;
            _functions = new FunctionCollection(this);
            _includeSecDevInfo = true;
            _secDevItems = new List<SecDevItem>();
            _xpath = "";
        }

        #endregion

        #region 序列化和反序列化

        /// <summary>
        /// Malformed XML throws from XDocument.Parse before any field changes; otherwise the root
        /// element goes to the element overload.
        /// </summary>
        public void Deserialize(string xml)
        {
            XDocument doc = XDocument.Parse(xml);
            XElement root = doc.Root;

            this.Deserialize(root);
        }
        public void Deserialize(XElement node)
        {
            IXmlFormatter owner = this;
            // Loaded before anything else because the search by function path at the end reads
            // this list.
            owner.SecDevItems = SecDevUtil.GetSecDevItemFromXml(node);

            // Each attribute overwrites its property only when present, so missing attributes keep
            // the current values.
            if (node.Attribute("name") != null)
            {
                this.Name = node.Attribute("name").Value;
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
            if (node.Attribute("entityID") != null)
            {
                this.EntityID = node.Attribute("entityID").Value;
            }

            string funcXPath = GetFunctionXPath();

            // Inline Function children are added in document order without a project number and
            // other child elements are ignored. Functions already in the collection are kept, so
            // deserializing twice appends duplicates.
            foreach (XElement child in node.Elements())
            {
                if (child != null && child.Name == "Function")
                {
                    this.Functions.Add(this.DeserializeFunction(child, funcXPath));
                }
            }

            // Functions stored as secondary-development items are parsed from each item's
            // ContentXml and added after the inline ones, tagged with that item's ProjectNo.
            SecDevItem[] items = SecDevUtil.FindByXPath(owner.SecDevItems, funcXPath);
            foreach (SecDevItem item in items)
            {
                XDocument funcDoc = XDocument.Parse(item.ContentXml);
                Function function = this.DeserializeFunction(funcDoc.Root, funcXPath);
                this.Functions.Add(function, item.ProjectNo);
            }
        }

        public string Serialize()
        {
            IXmlFormatter owner = this;
            // Emptied before the functions are written, so items from an earlier Deserialize or
            // Serialize do not carry over into this pass.
            owner.SecDevItems.Clear();

            string funcXPath = GetFunctionXPath();

            StringBuilder funcs = new StringBuilder();

            foreach (Function function in this.Functions)
            {
                IXmlFormatter child = function;
                bool skip = false;
                string xml = SecDevUtil.Serialize(child, owner, funcXPath, ref skip);
                // A function is kept when SecDevUtil does not flag it as skipped, or when it is
                // flagged but IncludeSecDevInfo is true; only skip=true with
                // IncludeSecDevInfo=false drops it.
                if ((skip && owner.IncludeSecDevInfo) || !skip)
                {
                    funcs.Append(xml);
                }
            }

            // Name and EntityID are encoded like the descriptions, so a quote or ampersand in them
            // still produces XML that Deserialize can parse.
            return string.Format("<BusinessObject name=\"{0}\" description=\"{1}\" descriptionCN=\"{2}\" descriptionTW=\"{3}\" descriptionUS=\"{4}\" entityID=\"{5}\">\r\n{6}</BusinessObject>",
                XmlEncodingUtil.Encode(this.Name),
                XmlEncodingUtil.Encode(this.Description),
                XmlEncodingUtil.Encode(this.DescriptionCN),
                XmlEncodingUtil.Encode(this.DescriptionTW),
                XmlEncodingUtil.Encode(this.DescriptionUS),
                XmlEncodingUtil.Encode(this.EntityID),
                funcs.ToString());
        }

        private Function DeserializeFunction(XElement node, string xpath)
        {
            Function function = null;

            FunctionTypeEnum type = FunctionTypeEnum.Query;
            // A missing type attribute means Query. The value is parsed ignoring case, so "query"
            // also gives a QueryFunction, any other valid member gives a PersistFunction, and a
            // name not in FunctionTypeEnum makes Enum.Parse throw.
            if (node.Attribute("type") != null)
            {
                type = (FunctionTypeEnum)Enum.Parse(typeof(FunctionTypeEnum), node.Attribute("type").Value, true);
            }

            if (type == FunctionTypeEnum.Query)
            {
                function = new QueryFunction();
            }
            else
            {
                function = new PersistFunction();
            }

            // The function's own content is read by SecDevUtil with this object as owner and the
            // function path.
            SecDevUtil.Deserialize(function, this, xpath, node);

            return function;
        }

        private string GetFunctionXPath()
        {
            // A fixed path, unlike the query paths in QuerySetting, which embed a name.
            return "//BusinessObject/Function";
        }

        #endregion
        public BusinessObject Clone()
        {
            // The copy is rebuilt from Serialize output. It gets a new GUID as MetaID from the
            // parameterless constructor and keeps IncludeSecDevInfo at true, and functions dropped
            // by the original's Serialize are missing from it.
            BusinessObject bo = new BusinessObject();
            bo.Deserialize(this.Serialize());
            // SubNo, ProjectNo, CatagoryID and VoucherType are not in the XML, so they are copied
            // by hand after the round trip.
            bo.SubNo = this.SubNo;
            bo.ProjectNo = this.ProjectNo;
            bo.CatagoryID = this.CatagoryID;
            bo.VoucherType = this.VoucherType;
            return bo;
        }
    }
}
