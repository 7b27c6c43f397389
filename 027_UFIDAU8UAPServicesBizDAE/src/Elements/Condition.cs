/*
 * Holds one query condition: its text content and a flag marking it as a system condition, plus
 * the secondary-development state required by IXmlFormatter. Serialize writes a Condition element
 * whose beSystemCondion attribute carries the flag and whose text is the content, and Deserialize
 * reads that element back. The project number falls back to the owning formatter when the
 * condition has none of its own, which is how conditions placed in a ConditionCollection can take
 * the owner's number.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Linq;
using System.IO;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    /// <summary>
    /// 条件实体类
    /// </summary>
    [DataContract]
    [KnownType(typeof(List<SecDevItem>))]
    public class Condition : IXmlFormatter
    {
        #region 属性
        /// <summary>
        /// 是否是系统条件
        /// </summary>
        private bool _beSystemCondition;
        [DataMember]
        public bool BeSystemCondition
        {
            get { return _beSystemCondition; }
            set { _beSystemCondition = value; }
        }

        private string _content;
        [DataMember]
        public string Content
        {
            get { return _content; }
            set { _content = value; }
        }

        private string _xpath;
        private List<SecDevItem> _secDevItems;
        private string _secDevProjectNo;

        private bool _includeSecDevInfo;
        /// <summary>
        /// Set by ConditionCollection on insertion; in this class it is read only as the fallback
        /// source of the project number.
        /// </summary>
        private IXmlFormatter _owner;


        IXmlFormatter IXmlFormatter.Owner
        {
            get { return _owner; }
            set { _owner = value; }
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

        //如果为""则依赖Owner提供的参数
        [DataMember]
        string IXmlFormatter.SecDevProjectNo
        {
            get
            {
                // Null, empty or whitespace-only text counts as unset. In that case the owner's
                // value is returned, which may itself fall back further up, or empty when there is
                // no owner.
                if (_secDevProjectNo == null || _secDevProjectNo.Trim() == "")
                {
                    if (((IXmlFormatter)this).Owner != null)
                    {
                        return ((IXmlFormatter)this).Owner.SecDevProjectNo;
                    }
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

        #region 构造函数
        /// <summary>
        /// 无参数构造函数
        /// </summary>
        public Condition() : this("", false) { }

        /// <summary>
        /// 构造函数
        /// </summary>
        public Condition(string content, bool beSystemCondition)
        {
            // The secondary-development fields start non-null, so the item list is ready for
            // adding and the project number reads as unset; IncludeSecDevInfo defaults to true.
            this._includeSecDevInfo = true;
            this._secDevItems = new List<SecDevItem>();
            this._secDevProjectNo = "";
            this._xpath = "";

            this.Content = content;
            this.BeSystemCondition = beSystemCondition;
        }
        #endregion

        #region deserialize/serialize
        /// <summary>
        /// 把XML存储的实体反序列化为实体
        /// </summary>
        /// <param name="xml">序列化内容</param>
        public virtual void Deserialize(string xml)
        {
            var root = XDocument.Parse(xml);
            Deserialize(root.Root);
        }

        public virtual void Deserialize(XElement node)
        {
            // The flag can only be turned on here. An absent attribute, or any value other than
            // yes or true (case and surrounding spaces ignored), leaves BeSystemCondition as it
            // was, so a reused instance keeps an earlier true.
            if (node.Attribute("beSystemCondion") != null)
            {
                string beSystemCondition = node.Attribute("beSystemCondion").Value.ToLower().Trim();
                if (beSystemCondition == "yes" || beSystemCondition == "true")
                {
                    this.BeSystemCondition = true;
                }
            }

            // XElement.Value joins all descendant text, so the whole element body becomes the
            // content.
            this.Content = node.Value;
        }
        /// <summary>
        /// 业务实体序列化为XML实体
        /// </summary>
        public virtual string Serialize()
        {
            StringWriter sr = new StringWriter();
            // No XML declaration: the condition is written as a fragment inside the query's XML.
            var writer = XmlWriter.Create(sr, new XmlWriterSettings { OmitXmlDeclaration = true });
            writer.WriteStartElement("Condition");
            // bool.ToString gives "True" or "False"; Deserialize lower-cases the value before
            // comparing, so "True" reads back as true.
            writer.WriteAttributeString("beSystemCondion", this.BeSystemCondition.ToString());

            // WriteString escapes markup characters, for example < becomes &lt;, and
            // XElement.Value unescapes them again on reading.
            writer.WriteString(this.Content);
            writer.WriteFullEndElement();
            // Without Flush the buffered output would not yet be in the StringWriter.
            writer.Flush();

            return sr.ToString();
        }

        #endregion
    }
}
