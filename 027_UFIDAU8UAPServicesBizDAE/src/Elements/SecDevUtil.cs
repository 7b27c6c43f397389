/*
 * Connects IXmlFormatter objects to SecDev items. Serialize and Deserialize first copy the owner's
 * IncludeSecDevInfo flag and SecDevItems list into the child, set its XPath, and only then call
 * the child's own method. When the child's project number differs from the owner's, Serialize also
 * records the child's XML as a SecDevItem in the owner's list. GetSecDevItemFromXml reads the
 * <SecDevItems><Item> block back from XML, ToSecDevItemXml writes it, and AddSecDevInfo appends it
 * to an element. The FindBy methods filter items by XPath or project number, and BeSameProjectNo
 * compares project numbers trimmed and case-insensitively.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    /// <summary>
    /// 二开节点的工具类。
    /// </summary>
    public class SecDevUtil
    {
        /// <summary>
        /// SecDevItems节点。
        /// </summary>
        public const string SECDEVITEMS = "SecDevItems";
        /// <summary>
        ///Item节点。
        /// </summary>
        public const string ITEM = "Item";

        /// <summary>
        /// Item定位的XPath。
        /// </summary>
        public const string ITEMXPATH = "//SecDevItems/Item";

        /// <summary>
        /// 反序列化。
        /// </summary>
        /// <param name="iItem">要反序列化的对象。</param>
        /// <param name="iOwner">iItem的拥有者。</param>
        /// <param name="xpath">指定对象定位的XPath。</param>
        /// <param name="node">指定节点。</param>
        public static void Deserialize(IXmlFormatter iItem, IXmlFormatter iOwner, string xpath, XElement node)
        {
            // The child gets the owner's list object itself, not a copy, so anything added through
            // either one is seen by both.
            iItem.IncludeSecDevInfo = iOwner.IncludeSecDevInfo;
            iItem.SecDevItems = iOwner.SecDevItems;
            // XPath must be in place before the child's Deserialize runs, because it is set only
            // here.
            iItem.XPath = xpath;
            iItem.Deserialize(node);
        }

        /// <summary>
        /// 反序列化。
        /// </summary>
        /// <param name="iItem">要反序列化的对象。</param>
        /// <param name="iOwner">iItem的拥有者。</param>
        /// <param name="xpath">指定对象定位的XPath。</param>
        /// <param name="xml">XML字符串。</param>
        public static void Deserialize(IXmlFormatter iItem, IXmlFormatter iOwner, string xpath, string xml)
        {
            // Only the root element of the parsed document is passed on. Malformed XML throws in
            // XDocument.Parse.
            XDocument doc = XDocument.Parse(xml);
            SecDevUtil.Deserialize(iItem, iOwner, xpath, doc.Root);
        }

        /// <summary>
        /// 序列化。
        /// </summary>
        /// <param name="iItem">要序列化的对象。</param>
        /// <param name="iOwner">该对象的拥有者。</param>
        /// <param name="xpath">指定对象定位的XPath。</param>
        /// <param name="beSecDevItem">是否将对象的信息序列化到拥有者的二开节点上。</param>
        /// <returns>序列化后的XML字符串。</returns>
        public static string Serialize(IXmlFormatter iItem, IXmlFormatter iOwner, string xpath, ref bool beSecDevItem)
        {
            // Same preparation order as in Deserialize, so the child's Serialize sees the owner's
            // list and its own XPath.
            iItem.IncludeSecDevInfo = iOwner.IncludeSecDevInfo;
            iItem.SecDevItems = iOwner.SecDevItems;
            iItem.XPath = xpath;
            // Reset first, so the caller's previous value never survives a call that records
            // nothing.
            beSecDevItem = false;
            // The XML is built before the project-number check and is returned either way.
            // beSecDevItem tells the caller whether it was also recorded as a SecDev item.
            string ret = iItem.Serialize();
            // The item is recorded only when the child's number is non-blank and differs from the
            // owner's after trimming and lower-casing. Example: child "P2" and owner "P1" give a
            // new item ("P2", xpath, xml) and true. A RowAuthInfo with a blank number inherits
            // "P1" and is not recorded. A null owner number throws here.
            if (iItem.SecDevProjectNo != null && iItem.SecDevProjectNo.Trim() != "" &&
                iItem.SecDevProjectNo.Trim().ToLower() != iOwner.SecDevProjectNo.Trim().ToLower())
            {
                SecDevItem secDevItem = new SecDevItem(iItem.SecDevProjectNo, xpath, ret);
                // Entries are appended without any duplicate check, so serializing the same child
                // twice adds two equal entries.
                iOwner.SecDevItems.Add(secDevItem);
                beSecDevItem = true;
            }
            return ret;
        }

        /// <summary>
        /// 从XML节点上获得二开XML节点信息。
        /// </summary>
        /// <param name="node">XML节点。</param>
        /// <returns>二开XML节点信息。</returns>
        public static List<SecDevItem> GetSecDevItemFromXml(XElement node)
        {
            // Returns an empty list for a null node, never null.
            List<SecDevItem> alSecDevItems = new List<SecDevItem>();
            if (node == null)
                return alSecDevItems;
            if (node.Element(SECDEVITEMS) != null)
            {
                // Looks only at the first direct SecDevItems child and its direct Item children.
                // Deeper nodes are ignored.
                foreach (XElement root in node.Element(SECDEVITEMS).Elements(ITEM))
                {
                    SecDevItem item = new SecDevItem();
                    // A missing attribute leaves the "" set by the parameterless constructor.
                    if (root.Attribute("projectNo") != null)
                        item.ProjectNo = root.Attribute("projectNo").Value;
                    if (root.Attribute("xpath") != null)
                        item.XPath = root.Attribute("xpath").Value;
                    // Content is kept only when the Item has child elements. All child nodes, text
                    // included, are joined in order, which reverses how SecDevItem.ToString embeds
                    // ContentXml.
                    if (root.HasElements)
                    {
                        item.ContentXml = string.Concat(root.Nodes().Select(n => n.ToString()).ToArray());
                    }
                    alSecDevItems.Add(item);
                }
            }
            return alSecDevItems;
        }

        /// <summary>
        /// 将二开节点转化成序列化好得XML节点。
        /// </summary>
        /// <param name="alItems">二开节点的集合类。</param>
        /// <param name="needParentElement">是否需要包含SecDevItems节点。</param>
        /// <returns>序列化后的XML节点。</returns>
        public static string ToSecDevItemXml(List<SecDevItem> alItems, bool needParentElement)
        {
            // A null or empty list yields "" even when a wrapper is requested, which AddSecDevInfo
            // treats as "add nothing".
            string ret = "";
            if (alItems == null || alItems.Count == 0)
                return ret;
            foreach (SecDevItem item in alItems)
                ret += item.ToString();
            // Two items give "<SecDevItems><Item .../><Item .../></SecDevItems>". Without the
            // wrapper, more than one item leaves several roots, which XElement.Parse in
            // AddSecDevInfo rejects.
            if (needParentElement)
                return string.Format("<{0}>{1}</{0}>", SECDEVITEMS, ret);
            else
                return ret;
        }

        /// <summary>
        /// 将二开节点转化成序列化好得XML节点。
        /// </summary>
        /// <param name="iterms">要转成XML的对象。</param>
        /// <param name="needParentElement">是否需要包含SecDevItems节点。</param>
        /// <returns>序列化后的XML节点。</returns>
        public static string ToSecDevItemXml(SecDevItem[] iterms, bool needParentElement)
        {
            // The array is copied into a new list, so the list overload receives its own copy.
            if (iterms == null || iterms.Length == 0)
                return "";
            return ToSecDevItemXml(new List<SecDevItem>(iterms), needParentElement);
        }

        /// <summary>
        /// 在二开节点中搜素定位于指定XPath的二开节点。
        /// </summary>
        /// <param name="items">搜索范围。</param>
        /// <param name="xpath">要查找的XPath。</param>
        /// <returns>符合条件的二开节点数组。</returns>
        public static SecDevItem[] FindByXPath(SecDevItem[] items, string xpath)
        {
            // A blank xpath returns an empty array. The comparison trims and lower-cases both
            // sides, and a null item XPath throws.
            if (items == null || items.Length == 0 || xpath == null || xpath.Trim() == "")
                return new SecDevItem[] { };
            List<SecDevItem> alFindItems = new List<SecDevItem>();
            foreach (SecDevItem item in items)
            {
                if (item.XPath.Trim().ToLower() == xpath.Trim().ToLower())
                    alFindItems.Add(item);
            }
            // The result keeps the input order and holds the same item references.
            SecDevItem[] findItems = new SecDevItem[alFindItems.Count];
            alFindItems.CopyTo(findItems);
            return findItems;
        }

        /// <summary>
        /// 在二开节点中搜素定位于指定XPath的二开节点。
        /// </summary>
        /// <param name="alItems">搜索范围。</param>
        /// <param name="xpath">要查找的XPath。</param>
        /// <returns>符合条件的二开节点数组。</returns>
        public static SecDevItem[] FindByXPath(List<SecDevItem> alItems, string xpath)
        {
            // An empty list is not short-circuited here, but the array overload returns an empty
            // result for it.
            if (alItems == null || xpath == null || xpath.Trim() == "")
                return new SecDevItem[] { };
            SecDevItem[] items = new SecDevItem[alItems.Count];
            alItems.CopyTo(items);
            return FindByXPath(items, xpath);
        }

        /// <summary>
        /// 在二开节点中搜素指定二开工程号的二开节点。
        /// </summary>
        /// <param name="items">搜索范围。</param>
        /// <param name="projectNo">要查找的二开工程号。</param>
        /// <returns>符合条件的二开节点数组。</returns>
        public static SecDevItem[] FindByProjectNo(SecDevItem[] items, string projectNo)
        {
            // Same matching rules as FindByXPath, applied to ProjectNo.
            if (items == null || items.Length == 0 || projectNo == null || projectNo.Trim() == "")
                return new SecDevItem[] { };
            List<SecDevItem> alFindItems = new List<SecDevItem>();
            foreach (SecDevItem item in items)
            {
                if (item.ProjectNo.Trim().ToLower() == projectNo.Trim().ToLower())
                    alFindItems.Add(item);
            }
            SecDevItem[] findItems = new SecDevItem[alFindItems.Count];
            alFindItems.CopyTo(findItems);
            return findItems;
        }

        /// <summary>
        /// 在二开节点中搜素指定二开工程号的二开节点。
        /// </summary>
        /// <param name="alItems">搜索范围。</param>
        /// <param name="projectNo">要查找的二开工程号。</param>
        /// <returns>符合条件的二开节点数组。</returns>
        public static SecDevItem[] FindByProjectNo(List<SecDevItem> alItems, string projectNo)
        {
            // The list is copied to an array and searched by the array overload.
            if (alItems == null || projectNo == null || projectNo.Trim() == "")
                return new SecDevItem[] { };
            SecDevItem[] items = new SecDevItem[alItems.Count];
            alItems.CopyTo(items);
            return FindByProjectNo(items, projectNo);
        }

        /// <summary>
        /// 将二开节点插入到XML字符串中。
        /// </summary>
        /// <param name="elementXml">待处理的工作流元素XML字符串。</param>
        /// <param name="secDevXml">要插入的二开节点。</param>
        /// <returns>处理后的工作流元素XML字符串。</returns>
        public static string AddSecDevInfo(string elementXml, string secDevXml)
        {
            // The returned string comes from the root element only, so any XML declaration in the
            // input is dropped.
            XDocument doc = XDocument.Parse(elementXml);
            return AddSecDevInfo(doc.Root, secDevXml);
        }

        /// <summary>
        /// 将二开节点插入到节点片段中。
        /// </summary>
        /// <param name="elementNode">待处理的工作流元素节点。</param>
        /// <param name="secDevXml">要插入的二开节点。</param>
        /// <returns>处理后的工作流元素XML字符串。</returns>
        public static string AddSecDevInfo(XElement elementNode, string secDevXml)
        {
            // "" from ToSecDevItemXml (an empty add-on list) leaves the element as it is.
            if (!string.IsNullOrEmpty(secDevXml))
                elementNode.Add(XElement.Parse(secDevXml));
            // The element passed in is modified in place as well as returned as text.
            return elementNode.ToString();
        }

        /// <summary>
        /// 将二开节点插入到节点片段中。
        /// </summary>
        /// <param name="elementNode">带处理的工作流元素节点。</param>
        /// <param name="secDevItems">要插入的二开节点集合。</param>
        /// <returns>处理后的工作流元素XML字符串。</returns>
        public static string AddSecDevInfo(XElement elementNode, List<SecDevItem> secDevItems)
        {
            // The wrapper is requested, so a non-empty result is a single SecDevItems element that
            // XElement.Parse can read.
            return AddSecDevInfo(elementNode, ToSecDevItemXml(secDevItems, true));
        }

        /// <summary>
        /// 将二开节点插入到XML字符串中。
        /// </summary>
        /// <param name="elementXml">待处理的工作流元素XML字符串。</param>
        /// <param name="secDevItems">要插入的二开节点集合。</param>
        /// <returns>处理后的工作流元素XML字符串。</returns>
        public static string AddSecDevInfo(string elementXml, List<SecDevItem> secDevItems)
        {
            // Parses the string and passes its root to the element overload, so the same rules
            // apply.
            XDocument doc = XDocument.Parse(elementXml);
            return AddSecDevInfo(doc.Root, secDevItems);
        }

        /// <summary>
        /// 比较二开工程号。
        /// </summary>
        /// <param name="obj">对象。</param>
        /// <param name="projectNo">二开工程号。</param>
        /// <returns>如果两个二开工程号相同，则返回true。</returns>
        public static bool BeSameProjectNo(IXmlFormatter obj, string projectNo)
        {
            // Any null gives false, even when both numbers are null. Otherwise both sides are
            // trimmed and lower-cased, so " p1" equals "P1".
            if (obj == null || obj.SecDevProjectNo == null || projectNo == null)
                return false;
            return obj.SecDevProjectNo.Trim().ToLower() == projectNo.Trim().ToLower();
        }

        /// <summary>
        /// 比较二开工程号。
        /// </summary>
        /// <param name="obj1">对象1。</param>
        /// <param name="obj2">对象2。</param>
        /// <returns>如果两个对象的二开工程号相同，则为true。</returns>
        public static bool BeSameProjectNo(IXmlFormatter obj1, IXmlFormatter obj2)
        {
            // Each object's SecDevProjectNo getter runs here, so a RowAuthInfo with a blank value
            // is compared using its owner's number.
            if (obj1 == null || obj1.SecDevProjectNo == null || obj2 == null || obj2.SecDevProjectNo == null)
                return false;
            return obj1.SecDevProjectNo.Trim().ToLower() == obj2.SecDevProjectNo.Trim().ToLower();
        }
    }
}
