/*
 * Holds an optional custom join for a relation: the joined data object's name, an ON expression
 * and an Enable flag. It round-trips through a self-closing CustomSetting XML element. Equals
 * compares the two texts trimmed and case-insensitively. Its IXmlFormatter members work the same
 * way as in PhysicsTableRelation, with the project number falling back to the owner's when blank.
 * EntityRelation and PhysicsTableRelation both call Equals and Serialize on it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    /// <summary>
    /// 这个类意义不大，因为Relation类很简单，实际起作用是查询“视图交互器”（JVE）JoinViewEntity
    /// </summary>
    [DataContract]
    [KnownType(typeof(System.Collections.Generic.List<SecDevItem>))]
    public class RelationCustomSetting:IXmlFormatter
    {
        private bool _enable;
        /// <summary>
        /// The field name differs from its property, JoinObjectName, and the XML attribute is
        /// joinObjectName.
        /// </summary>
        private string _joinSourceName;
        private string _onExpression;

        /// <summary>
        /// 数据来源OBJECT_NAME， 关联数据来源
        /// </summary>
        [DataMember]
        public string JoinObjectName
        {
            get { return _joinSourceName; }
            set { _joinSourceName = value; }
        }

        /// <summary>
        /// 用于相关表呢过关连的，ON表达式。
        /// </summary>
        [DataMember]
        public string OnExpression
        {
            get { return _onExpression; }
            set { _onExpression = value; }
        }

        /// <summary>
        /// 本定制关系设置是否生效（作用）
        /// </summary>
        [DataMember]
        public bool Enable
        {
            get { return _enable; }
            set { _enable = value; }
        }

        public RelationCustomSetting()
            : this("", "")
        { }

        /// <summary>
        /// Enable starts true here. The relation classes that own a setting switch it off right
        /// after creating it.
        /// </summary>
        public RelationCustomSetting(string joinObjectName, string onExpression)
        {
            this.JoinObjectName = joinObjectName;
            this.OnExpression = onExpression;
            this.Enable = true;
            // 序列化框架相关
            _includeSecDevInfo = true;
            // Starts with an empty, non-null item list and blank project number and XPath; Owner
            // stays null.
            _secDevItems = new List<SecDevItem>();
            _secDevProjectNo = "";
            _xpath = "";
        }

        #region 序列化方面
        public void Deserialize(string xml)
        {
            XDocument xd = XDocument.Parse(xml);
            XElement node = xd.Root;
            this.Deserialize(node);
        }

        /// <summary>
        /// Attributes that are missing keep their current values. enable goes through
        /// Convert.ToBoolean, which accepts "True" or "False" in any case and throws
        /// FormatException otherwise.
        /// </summary>
        public void Deserialize(XElement node)
        {
            if (node.Attribute("joinObjectName") != null)
            {
                this.JoinObjectName = node.Attribute("joinObjectName").Value;
            }

            if (node.Attribute("onExpression") != null)
            {
                this.OnExpression = node.Attribute("onExpression").Value;
            }

            if (node.Attribute("enable") != null)
            {
                this.Enable = Convert.ToBoolean(node.Attribute("enable").Value);
            }
        }

        public string Serialize()
        {
            // Both strings are encoded, and Enable is written as "True" or "False". No line break
            // follows, unlike the Relation and Column elements.
            return string.Format("<CustomSetting joinObjectName=\"{0}\" onExpression=\"{1}\" enable=\"{2}\"/>",
                          XmlEncodingUtil.Encode(this.JoinObjectName), XmlEncodingUtil.Encode(this.OnExpression), this.Enable);
        }
        #endregion

        #region 重写方法
        public override bool Equals(object obj)
        {
            RelationCustomSetting r = obj as RelationCustomSetting;
            if (r == null)
            {
                return false;
            }

            // Null texts on both this object and the argument are replaced with "" in place, so a
            // call to Equals can change either object.
            if (r.JoinObjectName == null)
            {
                r.JoinObjectName = "";
            }
            if (r.OnExpression == null)
            {
                r.OnExpression = "";
            }
            if (this.JoinObjectName == null)
            {
                this.JoinObjectName = "";
            }
            if (this.OnExpression == null)
            {
                this.OnExpression = "";
            }

            // Example: JoinObjectName " Orders " and "orders" with the same expression and Enable
            // match, while differing Enable values never match.
            return (r.Enable == this.Enable) &&
                (
                    (r.JoinObjectName.Trim().ToLower() == this.JoinObjectName.Trim().ToLower()) &&
                    (r.OnExpression.Trim().ToLower() == this.OnExpression.Trim().ToLower())
                );
        }

        public override string ToString()
        {
            return string.Format("Enable:{0},JoinObjectName:{1},OnExpression:{2}", this.Enable, this.JoinObjectName, this.OnExpression);
        }

        public override int GetHashCode()
        {
            // The hash comes from ToString, which includes Enable and both texts as they stand.
            return ToString().GetHashCode();
        }
        #endregion        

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
                // A null or blank value defers to the Owner's project number, or gives "" when
                // there is no Owner.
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
    }
}
