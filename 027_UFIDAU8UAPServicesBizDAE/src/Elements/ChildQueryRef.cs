/*
 * Describes a data source that comes from a child query. On top of the alias and id held by
 * DataSourceRef, it keeps the child BOID, the function name and the query name. Deserialize reads
 * the alias and id from attributes of the element and the three child values from a nested Query
 * element. Serialize writes the same shape back as a ChildQuery element. Equals and GetHashCode
 * both use all five values, so references that Equals treats as the same also hash alike.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    /// <summary>
    /// 从子查询数据源来的属性
    /// </summary>
    [DataContract]
    public class ChildQueryRef : DataSourceRef
    {
        #region 属性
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

        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public ChildQueryRef()
            : this("", "", "", "", "")
        {
        }

        /// <summary>
        /// 第二个构造函数
        /// </summary>
        /// <param name="alias">别名</param>
        /// <param name="boid">boid</param>
        /// <param name="functionName">功能名</param>
        /// <param name="queryName">查询名</param>
        public ChildQueryRef(string alias, string boid, string functionName, string queryName)
            : this(alias, Guid.NewGuid().ToString(), boid, functionName, queryName)
        {
            
        }

        /// <summary>
        /// 第三个构造函数
        /// </summary>
        /// <param name="alias">别名</param>
        /// <param name="datasourceId">dataid</param>
        /// <param name="boid">boid</param>
        /// <param name="functionName">功能名</param>
        /// <param name="queryName">查询名</param>
        public ChildQueryRef(string alias, string datasourceId, string boid, string functionName, string queryName)
        {
            // The base constructor DataSourceRef() runs first and has already prepared the
            // secondary-development fields. The 4-argument constructor reaches this point with a
            // freshly generated Guid string as the id, so each such call gets a distinct id, while
            // the default constructor passes empty strings for all five values.
            this.Alias = alias;
            this.DataSourceId = datasourceId;
            this.ChildBOID = boid;
            this.ChildFunctionName = functionName;
            this.ChildQueryName = queryName;
        }
        #endregion

        #region from/to xml
        public override void Deserialize(string xml)
        {
            // Parsing throws on malformed XML; the root element is then read by the XElement
            // overload.
            XDocument doc = XDocument.Parse(xml);
            Deserialize(doc.Root);
        }

        public override void Deserialize(XElement node)
        {
            // Each value is copied only when its attribute is present, so a missing attribute
            // keeps what the object already holds instead of clearing it.
            if (node.Attribute("alias") != null)
            {
                this.Alias = node.Attribute("alias").Value;
            }

            if (node.Attribute("id") != null)
            {
                this.DataSourceId = node.Attribute("id").Value;
            }

            // Only the first Query child is read; if there is none, the three child values stay as
            // they were.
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
            // For alias a, id 1, BOID b, function f and query q this yields <ChildQuery alias="a"
            // id="1"><Query boid="b" function="f" query="q" /></ChildQuery>, the shape Deserialize
            // reads back; a null value formats as empty text.
            string childquery = string.Format("<Query boid=\"{0}\" function=\"{1}\" query=\"{2}\" />",this.ChildBOID,this.ChildFunctionName,this.ChildQueryName);

            return string.Format("<ChildQuery alias=\"{0}\" id=\"{1}\">{2}</ChildQuery>",this.Alias,this.DataSourceId,childquery);
        }
        #endregion

        public override bool Equals(object obj)
        {
            // Any object that is not a ChildQueryRef, including null, is unequal; the string
            // comparisons below are ordinal and case-sensitive.
            ChildQueryRef qr = obj as ChildQueryRef;
            if (qr == null)
            {
                return false;
            }
            if (qr.Alias == this.Alias && qr.DataSourceId == this.DataSourceId && qr.ChildBOID == this.ChildBOID
                && qr.ChildFunctionName == this.ChildFunctionName && qr.ChildQueryName == this.ChildQueryName)
            {
                return true;
            }            
            return false;
        }

        public override int GetHashCode()
        {
            // Joins the same five values that Equals compares, behind a type prefix, so objects
            // that Equals treats as the same produce the same hash.
            string currentObjInfo = string.Format("ChildQueryRef_{0}_{1}_{2}_{3}_{4}", this.Alias, this.DataSourceId, this.ChildBOID, this.ChildFunctionName, this.ChildQueryName);

            return currentObjInfo.GetHashCode();
        }
    }
}
