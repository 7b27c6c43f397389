/*
 * Describes a join between a column of one table and a column of a reference table, optionally
 * refined by a RelationCustomSetting. It reads and writes a Relation XML element. The
 * CustomSetting is nested as a child only when it is enabled. The IXmlFormatter members are
 * implemented explicitly, so they are reached only through an IXmlFormatter reference. An empty
 * sec-dev project number falls back to the owner's.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Linq;
using UFIDA.U8.UAP.Services.BizDAE;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    [DataContract]
    [KnownType(typeof(System.Collections.Generic.List<SecDevItem>))]
    [KnownType(typeof(RelationCustomSetting))]
    public class PhysicsTableRelation:IXmlFormatter
    {
        private string _id;
        /// <summary>
        /// 关系Id
        /// </summary>
        [DataMember]
        public string ID
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _tableName;
        /// <summary>
        /// 主表表名
        /// </summary>
        [DataMember]
        public string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        private string _columnName;
        /// <summary>
        /// 主表中用于关连的字段名
        /// </summary>
        [DataMember]
        public string ColumnName
        {
            get { return _columnName; }
            set { _columnName = value; }
        }

        private string _referenceTableName;
        /// <summary>
        /// 相关表表名
        /// </summary>
        [DataMember]
        public string ReferenceTableName
        {
            get { return _referenceTableName; }
            set { _referenceTableName = value; }
        }

        private string _referenceColumnName;
        /// <summary>
        /// 相关表中用于关连的字段名
        /// </summary>
        [DataMember]
        public string ReferenceColumnName
        {
            get { return _referenceColumnName; }
            set { _referenceColumnName = value; }
        }

        /// <summary>
        /// The setter is private. The constructor creates the object, and Deserialize fills that
        /// same instance rather than replacing it.
        /// </summary>
        private RelationCustomSetting _customSetting;
        /// <summary>
        /// 自定义设置
        /// </summary>
        [DataMember]
        public RelationCustomSetting CustomSetting
        {
            get { return _customSetting; }
            private set { _customSetting = value; }
        }

        public PhysicsTableRelation()
            : this("", "", "", "", "")
        { }

        public PhysicsTableRelation(string id, string tableName, string columnName, string referenceTableName, string referenceColumnName)
        {
            this.ID = id;
            this.TableName = tableName;
            this.ColumnName = columnName;
            this.ReferenceTableName = referenceTableName;
            this.ReferenceColumnName = referenceColumnName;

            _customSetting = new RelationCustomSetting();
            // RelationCustomSetting enables itself by default, so a new relation starts with its
            // custom join switched off.
            _customSetting.Enable = false;

            // Sets the sec-dev state to defaults: info included, no items, blank project number
            // and blank XPath. Owner stays null.
            _includeSecDevInfo = true;
            _secDevItems = new List<SecDevItem>();
            _secDevProjectNo = "";
            _xpath = "";
        }

        #region IXmlFormatter 成员

        //处理序列化因素
        private string _xpath;       
        [DataMember]
        string IXmlFormatter.XPath
        {
            get
            {
                return _xpath;
            }
            set
            {
                _xpath = value;
            }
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

        private string _secDevProjectNo;
        [DataMember]
        string IXmlFormatter.SecDevProjectNo
        {
            get
            {
                // A null or blank value defers to the Owner's project number. With no Owner it
                // yields "". A value set here therefore takes precedence over the owner's.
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

        private IXmlFormatter _owner;
        /// <summary>
        /// Owner carries no [DataMember], so it is not part of the data contract.
        /// </summary>
        IXmlFormatter IXmlFormatter.Owner
        {
            get
            {
                return _owner;
            }
            set
            {
                _owner = value;
            }
        }
        #endregion

        #region 序列化方面
        public void Deserialize(string xml)
        {
            XDocument xd = XDocument.Parse(xml);
            XElement node = xd.Root;
            this.Deserialize(node);
        }

        /// <summary>
        /// Each attribute is applied only if present, so missing ones keep the constructor's "" or
        /// any earlier value.
        /// </summary>
        public void Deserialize(XElement node)
        {
            if (node.Attribute("id") != null)
            {
                this.ID = node.Attribute("id").Value;
            }
            if (node.Attribute("table") != null)
            {
                this.TableName = node.Attribute("table").Value;
            }
            if (node.Attribute("column") != null)
            {
                this.ColumnName = node.Attribute("column").Value;
            }
            if (node.Attribute("referenceTable") != null)
            {
                this.ReferenceTableName = node.Attribute("referenceTable").Value;
            }
            if (node.Attribute("referenceColumn") != null)
            {
                this.ReferenceColumnName = node.Attribute("referenceColumn").Value;
            }
            // Every child named CustomSetting is applied in turn, so a later one overwrites
            // attributes set by an earlier one; other children are ignored. The enable attribute
            // read here later decides whether Serialize nests the setting.
            foreach (XElement xe in node.Elements()) {
                if (xe.Name == "CustomSetting")
                {
                    if (xe != null)
                    {
                        this.CustomSetting.Deserialize(xe);
                    }
                }
            }
        }

        public string Serialize()
        {
            string xml = string.Format("<Relation id=\"{0}\" table=\"{1}\" column=\"{2}\" referenceTable=\"{3}\" referenceColumn=\"{4}\"", ID, TableName, ColumnName, ReferenceTableName, ReferenceColumnName);
            // Example: with Enable false the output is <Relation id="r1" table="A" column="x"
            // referenceTable="B" referenceColumn="y"/> plus a CRLF. With Enable true the
            // CustomSetting element sits inside <Relation>…</Relation>.
            if (!this.CustomSetting.Enable)
            {
                xml += "/>\r\n";
            }
            else
            {
                xml += string.Format(">{0}</Relation>\r\n", this.CustomSetting.Serialize());
            }
            return xml;
        }
        #endregion
    }
}
