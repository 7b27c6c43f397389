/*
 * Defines XML round-tripping for element objects: each knows its owning formatter and an XPath,
 * carries secondary-development items and a project number with a flag for including them, and
 * loads itself from an XML string or XElement or writes itself back to a string.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    public interface IXmlFormatter
    {
        /// <summary>
        /// 实体容器
        /// </summary>
        IXmlFormatter Owner
        {
            get;
            set;
        }

        string XPath
        {
            get;
            set;
        }

        List<SecDevItem> SecDevItems
        {
            get;
            set;
        }

        string SecDevProjectNo
        {
            get;
            set;
        }

        bool IncludeSecDevInfo
        {
            get;
            set;
        }

        /// <summary>
        /// 反序列化实体对象
        /// </summary>
        void Deserialize(string xml);
        /// <summary>
        /// 反序列化实体对象
        /// </summary>
        void Deserialize(XElement node);
        /// <summary>
        /// 序列化对象为xml字符串字符串
        /// </summary>
        string Serialize();
    }
}
