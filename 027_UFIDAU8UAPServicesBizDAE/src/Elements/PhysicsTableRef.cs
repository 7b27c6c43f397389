/*
 * References one physical table under an alias within an entity, together with its table id,
 * physical name and role, and converts it to and from a Table XML element. Renaming the alias
 * first raises a cancellable AliasChanging event and then AliasChanged carrying the old value;
 * EntityBaseSetting hooks both to its entity when the table is added. Equality and hashing use
 * only the alias and the table id.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    [KnownType(typeof(TableTypeEnum))]
    [KnownType(typeof(List<SecDevItem>))]
    [DataContract()]
    public class PhysicsTableRef : IXmlFormatter
    {
        #region IXmlFormatter 成员
        private string _xpath;
        private List<SecDevItem> _secDevItems;
        private string _secDevProjectNo;
        private bool _includeSecDevInfo;
        /// <summary>
        /// Internal, so code in the assembly can read it directly. EntityBaseSetting.AddTable sets
        /// it to the entity and RemoveTable clears it.
        /// </summary>
        internal IXmlFormatter _owner;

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
                // A null or whitespace value counts as unset. A table added through
                // AddTable(table) gets "" and therefore reports the entity's project number.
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

        #region 属性
        private string _alias;
        private string _tableID;
        private string _tableName;
        private TableTypeEnum _type;
        [DataMember()]
        public string Alias
        {
            get
            {
                return _alias;
            }
            set
            {
                // Setting the same alias again returns early and raises no events.
                if (_alias == value) return;
                if (AliasChanging != null) //只在不相同的时候触发
                {
                    // Handlers receive the proposed alias and can set Cancel. When they do, the
                    // alias keeps its old value and AliasChanged is not raised.
                    PropertyChangingArgs e = new PropertyChangingArgs(this, value);
                    AliasChanging(this, e);
                    if (e.Cancel) return;
                }
                // The old alias is captured before it is overwritten so that AliasChanged handlers
                // receive it.
                string old = _alias;
                _alias = value;
                if (AliasChanged != null)
                {
                    PropertyChangedArgs args = new PropertyChangedArgs(this, old);
                    AliasChanged(this, args);
                }
            }
        }

        /// <summary>
        /// 别名更改事件
        /// </summary>
        public event CancelEventHandler AliasChanging;
        public event EventHandler AliasChanged;

        [DataMember()]
        public string TableID
        {
            get
            {
                return _tableID;
            }
            set
            {
                _tableID = value;
            }
        }
        [DataMember()]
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
        [DataMember()]
        public TableTypeEnum Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }
        #endregion
        #region 构造函数
        /// <summary>
        /// The default constructor uses empty strings and UnKnown, which Deserialize then
        /// overwrites attribute by attribute.
        /// </summary>
        public PhysicsTableRef():this("","","", TableTypeEnum.UnKnown) {}
        public PhysicsTableRef(string alias, string tableID, string tableName, TableTypeEnum type)
        {
            _includeSecDevInfo = true;
            _secDevItems = new List<SecDevItem>();
            _secDevProjectNo = "";
            _xpath = "";
            // No handler can be attached during construction, so assigning Alias here raises no
            // events.
            this.Alias = alias;
            this.TableID = tableID;
            this.Type = type;
            this.TableName = tableName;
        }       
        #endregion
        #region 序列化
        public void Deserialize(string xml)
        {
            XDocument xdoc = XDocument.Parse(xml);
            this.Deserialize(xdoc.Root);
        }
        public void Deserialize(XElement node)
        {
            // Each attribute is optional; a missing attribute leaves the current value in place.
            if (node.Attribute("alias") != null) this.Alias = node.Attribute("alias").Value;
            if (node.Attribute("id") != null) this.TableID = node.Attribute("id").Value;
            if (node.Attribute("tableName") != null) this.TableName = node.Attribute("tableName").Value;
            if (node.Attribute("type") != null)
                this.Type = (TableTypeEnum)Enum.Parse(typeof(TableTypeEnum), node.Attribute("type").Value, true);
        }
        public string Serialize()
        {
            // Type is written by its enum name, which Deserialize parses back. The trailing line
            // break separates entries when EntityBaseSetting concatenates them.
            return string.Format(@"<Table alias=""{0}"" id=""{1}"" tableName=""{2}"" type=""{3}""/>
", this.Alias, this.TableID, this.TableName, this.Type);
        }
        #endregion
        public override bool Equals(object obj)
        {
            PhysicsTableRef pt = obj as PhysicsTableRef;
            if (pt == null) return false;
            // Compares Alias and TableID exactly (case-sensitive). TableName and Type are ignored,
            // so two references differing only in those are equal.
            if (pt.Alias == this.Alias && pt.TableID == this.TableID) return true;
            return false;
        }
        public override int GetHashCode()
        {
            // Built from the same two fields as Equals, so equal references always produce equal
            // hash codes.
            return string.Format("{0}{1}", this.Alias, this.TableID).GetHashCode();
        }
    }
}
