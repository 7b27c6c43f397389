/*
 * Holds one SecDev entry made of a project number, the XPath that locates the element it belongs
 * to, and that element's serialized XML. ToString writes it as an <Item> element, which SecDevUtil
 * joins into a <SecDevItems> block and reads back with GetSecDevItemFromXml. Equality and hashing
 * both compare that rendered string.
 */
using UFIDA.U8.UAP.Services.BizDAE.Elements;
using System;
using System.Runtime.Serialization;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    /// <summary>
    /// 二开SecDevItem。
    /// </summary>
    [DataContract]
    public class SecDevItem
    {
        private string _projectNo;

        /// <summary>
        /// 二开工程号。
        /// </summary>
        [DataMember]
        public string ProjectNo
        {
            get
            {
                return _projectNo;
            }
            set
            {
                _projectNo = value;
            }
        }

        private string _xpath;

        /// <summary>
        /// XPath。
        /// </summary>
        [DataMember]
        public string XPath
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

        private string _contentXml;

        /// <summary>
        /// 内容XML。
        /// </summary>
        [DataMember]
        public string ContentXml
        {
            get
            {
                return _contentXml;
            }
            set
            {
                _contentXml = value;
            }
        }

        /// <summary>
        /// 构造方法。
        /// </summary>
        public SecDevItem()
            : this("", "", null)
        { }

        /// <summary>
        /// 构造方法。
        /// </summary>
        /// <param name="projectNo">二开工程号。</param>
        /// <param name="xpath">XPath。</param>
        /// <param name="contextXml">内容XML。</param>
        public SecDevItem(string projectNo, string xpath, string contextXml)
        {
            // ContentXml may be null. The parameterless constructor passes null, and
            // GetSecDevItemFromXml leaves it null for an Item with no child elements.
            ProjectNo = projectNo;
            XPath = xpath;
            ContentXml = contextXml;
        }

        /// <summary>
        /// 序列化为XML。
        /// </summary>
        public override string ToString()
        {
            // Only XPath is XML-encoded. ContentXml is inserted as raw markup, so it must already
            // be well-formed XML, and null yields an empty Item element.
            return string.Format("<Item projectNo=\"{0}\" xpath=\"{1}\">{2}</Item>", ProjectNo, XmlEncodingUtil.Encode(XPath), ContentXml);
        }

        /// <summary>
        /// 判断相等。
        /// </summary>
        /// <param name="obj">待判断对象。</param>
        /// <returns>是否相等。</returns>
        public override bool Equals(object obj)
        {
            SecDevItem objItem = obj as SecDevItem;
            if (objItem == null)
                return false;
            // Two items are equal only when all three values render to the same text, which is a
            // case-sensitive comparison.
            return objItem.ToString() == this.ToString();
        }

        /// <summary>
        /// 返回HashCode。
        /// </summary>
        /// <returns>HashCode。</returns>
        public override int GetHashCode()
        {
            // Follows the same string as Equals, so the hash changes whenever a property changes.
            return this.ToString().GetHashCode();
        }
    }
}
