/*
 * References an entity as a data source, optionally narrowed to a child query given by a child
 * BOID, function name and query name. EntityID is the inherited DataSourceId under another name. A
 * non-blank child BOID makes the reference a child query, and that decides both the XML shape
 * Serialize writes and which fields Equals and GetHashCode use. Deserialize reads the same Entity
 * element shape, taking the child values from a nested Query element.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    /// <summary>
    /// 实体的引用
    /// </summary>
    [DataContract]
    public class EntityRef : DataSourceRef
    {
        #region 属性

        /// <summary>
        /// 实体标识
        /// </summary>
        [DataMember]
        public string EntityID
        {
            // Reads and writes the base DataSourceId, so setting either one changes both.
            get { return this.DataSourceId; }
            set { this.DataSourceId = value; }
        }

        private string _childBOID;
        /// <summary>
        /// 子表对应的BOID
        /// </summary>
        [DataMember]
        public string ChildBOID
        {
            get { return _childBOID; }
            set { _childBOID = value; }
        }

        private string _cfunctionName;
        /// <summary>
        /// 子表对应的查询功能名称
        /// </summary>
        [DataMember]
        public string ChildFunctionName
        {
            get { return _cfunctionName; }
            set { _cfunctionName = value; }
        }

        private string _cqueryName;
        /// <summary>
        /// 子表对应的查询名称
        /// </summary>
        [DataMember]
        public string ChildQueryName
        {
            get { return _cqueryName; }
            set { _cqueryName = value; }
        }

        /// <summary>
        /// 是否是子查询
        /// </summary>
        [DataMember]
        public bool bChildQuery
        {
            get
            {
                // Whitespace-only counts as blank: " " gives false while "b" gives true; the
                // function and query names play no part.
                if (this.ChildBOID != null && this.ChildBOID.Trim().Length > 0)
                {
                    return true;
                }
                return false;
            }
            // Computed from ChildBOID, which is a data member itself; the value read back is not needed.
            private set { }
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// 无参数构造函数
        /// </summary>
        public EntityRef()
        {
            // The base constructor has already set the alias and id to empty and prepared the
            // secondary-development fields; these lines assign the same empty values again.
            this.Alias = "";
            this.EntityID = "";
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="alias">别名</param>
        /// <param name="entityID">实体标识</param>
        public EntityRef(string alias, string entityID)
        {
            this.Alias = alias;
            this.EntityID = entityID;
        }

        /// <summary>
        /// 构造函数(支持子查询)
        /// </summary>
        /// <param name="alias">别名</param>
        /// <param name="entityID">实体标识</param>
        public EntityRef(string alias, string entityID, string childBOID, string childFuncName, string childQueryName)
        {
            // With an empty or blank childBOID the reference still behaves as a plain entity,
            // whatever the function and query names are.
            this.Alias = alias;
            this.EntityID = entityID;
            this.ChildBOID = childBOID;
            this.ChildFunctionName = childFuncName;
            this.ChildQueryName = childQueryName;
        }
        #endregion

        public override void Deserialize(string xml)
        {
            var root = XDocument.Parse(xml);
            Deserialize(root.Root);
        }

        public override void Deserialize(XElement node)
        {
            // Only present attributes overwrite. A missing Query element leaves the child values
            // unchanged, so bChildQuery keeps its previous answer.
            if (node.Attribute("alias") != null)
            {
                this.Alias = node.Attribute("alias").Value;
            }

            if (node.Attribute("id") != null)
            {
                this.EntityID = node.Attribute("id").Value;
            }

            if (node.HasElements && node.Element("Query") != null)
            {
                XElement childQueryNode = node.Element("Query");

                if (childQueryNode.Attribute("boid") != null)
                {
                    this.ChildBOID = childQueryNode.Attribute("boid").Value;
                }

                if (childQueryNode.Attribute("function") != null)
                {
                    this.ChildFunctionName = childQueryNode.Attribute("function").Value;
                }

                if (childQueryNode.Attribute("query") != null)
                {
                    this.ChildQueryName = childQueryNode.Attribute("query").Value;
                }


            }
        }

        public override string Serialize()
        {
            // The child form is <Entity alias="a" id="e"><Query boid="b" function="f" query="q"
            // /></Entity> and the plain form is <Entity alias="a" id="e"/>; both end with CRLF.
            if (this.bChildQuery)
            {
                string childquery = string.Format("<Query boid=\"{0}\" function=\"{1}\" query=\"{2}\" />", this.ChildBOID, this.ChildFunctionName, this.ChildQueryName);

                return string.Format("<Entity alias=\"{0}\" id=\"{1}\">{2}</Entity>\r\n", this.Alias, this.EntityID, childquery);
            }

            return string.Format("<Entity alias=\"{0}\" id=\"{1}\"/>\r\n", this.Alias, this.EntityID);
        }

        public override bool Equals(object obj)
        {
            EntityRef er = obj as EntityRef;
            if (er == null)
            {
                return false;
            }
            bool theSame = false;
            // For non-child references, equality needs the other to be non-child too and then looks
            // only at alias and id; differences in function or query names are ignored. The hash
            // below splits the same way.
            if (!this.bChildQuery)
            {
                theSame = !er.bChildQuery && er.Alias == this.Alias && er.EntityID == this.EntityID;
            }
            else
            {
                // A child reference compares all five values. It never equals a plain one, because
                // a plain reference's BOID is blank and so cannot match this non-blank BOID.
                theSame = er.Alias == this.Alias && er.EntityID == this.EntityID
                    && er.ChildBOID == this.ChildBOID && er.ChildFunctionName == this.ChildFunctionName
                    && er.ChildQueryName == this.ChildQueryName;
            }

            return theSame;
        }

        public override int GetHashCode()
        {
            // Alias a and id e hash the text EntityRef_a_e; a child reference also adds its BOID,
            // function and query names to the text.
            if (!this.bChildQuery)
            {
                string currentObjInfo = string.Format("EntityRef_{0}_{1}", this.Alias, this.EntityID);

                return currentObjInfo.GetHashCode();
            }
            string currentObjInfoNew = string.Format("EntityRef_{0}_{1}_{2}_{3}_{4}", this.Alias, this.EntityID, this.ChildBOID, this.ChildFunctionName, this.ChildQueryName);
            return currentObjInfoNew.GetHashCode();
        }
    }
}
