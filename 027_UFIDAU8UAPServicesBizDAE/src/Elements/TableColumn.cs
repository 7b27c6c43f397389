/*
 * Keeps the name, data type and descriptions of a table column and reads and writes them as
 * attributes of a Column element. Deserialize and Serialize are virtual, and subclasses add their
 * own attributes or children around the shared SerializeAttributes text. A rename raises
 * NameChanging first, which may cancel it, and NameChanged afterwards with the old name. _table is
 * set inside the assembly and backs Owner and the SecDevProjectNo fallback.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    /// <summary>
    /// Column of a table, saved as a Column element with its name, data type and descriptions.
    /// PhysicsTableColumn and the query result columns extend it.
    /// </summary>
    [DataContract]
    [KnownType(typeof(List<SecDevItem>))]
    [KnownType(typeof(DataTypeEnum))]
    public class TableColumn : IXmlFormatter, IComparable
    {
        private string _name;
        private DataTypeEnum _dataType;
        private string _description;
        private string _descriptionCN;
        private string _descriptionTW;
        private string _descriptionUS;
        /// <summary>
        /// Null until the column is added to a table; while null, Owner is null and a blank
        /// SecDevProjectNo reads as an empty string.
        /// </summary>
        internal Table _table;

        /// <summary>
        /// Initializers run before any constructor body, so both constructors start with these
        /// values, secondary development info included.
        /// </summary>
        private string _xpath = "";
        private List<SecDevItem> _secDevItems = new List<SecDevItem>();
        private string _secDevProjectNo = "";
        private bool _includeSecDevInfo = true;

        /// <summary>Raised before a rename with PropertyChangingArgs; the table throws on a taken name.</summary>
        public event CancelEventHandler NameChanging;
        /// <summary>Raised after a rename with PropertyChangedArgs carrying the previous name.</summary>
        public event EventHandler NameChanged;

        #region 属性
        [DataMember]
        public string Name
        {
            get { return _name; }
            set
            {
                // Setting the current name returns at once, so neither event fires.
                if (_name == value)
                    return;
                if (NameChanging != null)
                {
                    PropertyChangingArgs args = new PropertyChangingArgs(this, value);
                    NameChanging(this, args);
                    if (args.Cancel)
                        return;
                }
                // The old name is kept for NameChanged, which fires only after the new name is
                // stored, never on a cancelled or unchanged rename.
                string oldName = _name;
                _name = value;
                if (NameChanged != null)
                    NameChanged(this, new PropertyChangedArgs(this, oldName));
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
                // Falls back to Description when no Chinese text is set, as Table does.
                if (_descriptionCN == null || _descriptionCN == "")
                {
                    // Example: with DescriptionCN null and Description "Amount" this returns
                    // "Amount"; if Description is empty, the stored value is returned, null or
                    // empty.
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
        /// <summary>The table whose Columns hold this column; set by ColumnCollection.</summary>
        public Table Table
        {
            get { return _table; }
        }
        #endregion

        #region IXmlFormatter
        /// <summary>
        /// The owner is the table the collection attached this column to; it cannot be set.
        /// </summary>
        IXmlFormatter IXmlFormatter.Owner
        {
            get { return _table; }
            // A column gets its owner only through _table, so the setter throws
            // NotSupportedException.
            set { throw new NotSupportedException("Error TableColumn Owner.Set Invoke!"); }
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
                // Null, empty or whitespace-only values inherit the owning table's project number,
                // or become an empty string when there is no table.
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
        public TableColumn()
            : this("", DataTypeEnum.String, "")
        {
        }

        public TableColumn(string name, DataTypeEnum dataType, string description)
        {
            // DescriptionCN, DescriptionTW and DescriptionUS stay null until set.
            _name = name;
            _dataType = dataType;
            _description = description;
        }
        #endregion

        #region 序列化
        public virtual void Deserialize(string xml)
        {
            // Parsing a string ends in the virtual XElement overload, so a subclass override such
            // as ERQueryResultColumn's still runs.
            XDocument xd = XDocument.Parse(xml);
            this.Deserialize(xd.Root);
        }

        public virtual void Deserialize(XElement node)
        {
            // Absent attributes keep the current values; Name goes through its setter, so the
            // rename events fire during loading.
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
        }

        public virtual string Serialize()
        {
            // A plain column is a self-closing Column element; subclasses override this to add
            // their own attributes or content.
            return string.Format("<Column {0}/>\r\n", this.SerializeAttributes());
        }

        /// <summary>The attributes every column writes: name, dataType and the descriptions.</summary>
        protected string SerializeAttributes()
        {
            // DataType is written as its enum name and the descriptions through
            // XmlEncodingUtil.Encode; DescriptionCN uses the getter, so the Description fallback
            // is saved as well.
            return string.Format("name=\"{0}\" dataType=\"{1}\" description=\"{2}\" descriptionCN=\"{3}\" descriptionTW=\"{4}\" descriptionUS=\"{5}\"",
                Name, this.DataType.ToString(), XmlEncodingUtil.Encode(Description), XmlEncodingUtil.Encode(DescriptionCN), XmlEncodingUtil.Encode(DescriptionTW), XmlEncodingUtil.Encode(DescriptionUS));
        }
        #endregion

        /// <summary>Orders columns by name, ignoring case (ColumnCollection.Sort).</summary>
        public int CompareTo(object obj)
        {
            // A null or non-column argument sorts before this one; names compare ordinally without
            // case, so "Code" equals "CODE".
            TableColumn other = obj as TableColumn;
            if (other == null)
                return 1;
            return string.Compare(this.Name, other.Name, StringComparison.OrdinalIgnoreCase);
        }
    }
}
