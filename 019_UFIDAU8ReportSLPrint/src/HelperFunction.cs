/*
 * Shared conversions that turn report objects into the text values written into the print XML,
 * plus file and string output and a style-merging routine. Fonts and paper settings are gathered
 * into string-keyed dictionaries, and appendAttribute then writes each entry onto an element. The
 * static SyncXML walks a source document recursively. For each element it builds an absolute name
 * path with GetXPath, finds the matching element in a target document (narrowing 字段 elements by
 * their 关键字 attribute), and replaces the source element's attributes with the target's.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Windows.Browser;
using UFIDA.U8.Report.SLElements;

namespace UFIDA.U8.Report.SLPrint
{
    /// <summary>
    /// 辅助函数，提供不属于任何类但有广泛使用前提的函数
    /// </summary>
    public class HelperFunction
    {
        /// <summary>
        /// 将字典类型的值赋给属性
        /// </summary>
        /// <param name="xmlElement">XML元素</param>
        /// <param name="hashTable">字典类型值</param>
        public void appendAttribute(XElement xmlElement, Dictionary<String, Object> hashTable)
        {
            // A null dictionary adds nothing; otherwise each key becomes an attribute, replacing
            // any attribute of the same name.
            if (hashTable == null)
                return;
            
            ICollection<String> keys = hashTable.Keys;
            foreach (String key in keys)
            {
                // A null value is written as an empty string, because SetAttributeValue with null
                // would remove the attribute instead of setting it.
                xmlElement.SetAttributeValue(key, hashTable[key] == null ? "" : hashTable[key].ToString());
            }
        }
        //对齐方式的值
        public String parseAlignValue(U8ContentAlignment aligenment)
        {
            String HorizontalAlignment = null;
            switch (aligenment)
            {
                case U8ContentAlignment.MiddleLeft:
                    //水平对齐
                    HorizontalAlignment = "左";
                    break;
                case U8ContentAlignment.MiddleRight:
                    HorizontalAlignment = "右";
                    break;
                case U8ContentAlignment.MiddleCenter:
                    HorizontalAlignment = "中";
                    break;
                // Any alignment other than the three Middle values is written as centred.
                default:
                    HorizontalAlignment = "中";
                    break;
            }
            return HorizontalAlignment;
        }

        /// <summary>
        /// 获取字体属性
        /// </summary>
        /// <param name="u8Font">字体属性</param>
        /// <returns>哈希表</returns>
        public Dictionary<String, Object> parseFontValue(U8Font u8Font)
        {
            // A null font yields an empty dictionary, so appendAttribute then adds no font
            // attributes.
            if (u8Font == null)
                return new Dictionary<String, object>();
            Dictionary<String, Object> unionDic = new Dictionary<String, Object>();
            unionDic.Add("字体名", u8Font.Name);
            unionDic.Add("字体大小", u8Font.Size.ToString());
            // Flags are written as 是 or 否, the same yes/no text used in the print settings.
            unionDic.Add("粗体", u8Font.Bold ? "是" : "否");
            unionDic.Add("下划线", u8Font.Underline ? "是" : "否");
            unionDic.Add("斜体", u8Font.Italic ? "是" : "否");
            return unionDic;
        }

        /// <summary>
        /// 转换U8单位到常规单位(厘米)
        /// </summary>
        /// <param name="dReportUnit">U8单位值</param>
        /// <returns>返回厘米</returns>
        public String convertUnit(Double dReportUnit)
        {
            // Multiplies by 2.54 and rounds to a whole number before formatting; 10 becomes 25.4
            // and then "25".
            return Convert.ToInt32(dReportUnit * 2.54).ToString();
        }

        /// <summary>
        /// 转换常规单位(厘米)到报表单位
        /// </summary>
        /// <param name="dUnit">厘米值</param>
        /// <returns>返回报表单位值</returns>
        public double convertBackUnit(Double dUnit)
        {
            // The factor is 1/2.54, so this reverses convertUnit apart from its rounding: 25 gives
            // about 9.84.
            return dUnit * 0.39370078740157;
        }

        /// <summary>
        /// 边框属性转换
        /// </summary>
        /// <returns></returns>
        public String parseBorder(BorderSide bsBorder)
        {
            // Each side adds one bit: top 1, right 2, bottom 4, left 8. Top and bottom together
            // give "5", all four give "15", none gives "0".
            int nTop = bsBorder.Top ? 1 : 0;
            int nRight = bsBorder.Right ? 2 : 0;
            int nBottom = bsBorder.Bottom ? 4 : 0;
            int nLeft = bsBorder.Left ? 8 : 0;
            return (nTop + nRight + nBottom + nLeft).ToString();
        }

        public String[] parsePagerValue(String sPaper)
        {
            // Returns two strings, [0] a paper type code and [1] a comma-separated size pair, both
            // starting at the A4 values.
            String[] pagerarray = new String[] { "9", "2100,2970" };
            // The checks are independent ifs, so when a name contains more than one token, the
            // last match in this order (A4, A2, A3, A5, B4, B5) wins. A name with no match keeps
            // the A4 values.
            if (sPaper != null)
            {
                // Contains is an ordinal, case-sensitive match, so a name such as "b5" matches
                // nothing and keeps the A4 values.
                if (sPaper.Contains("A4"))
                {
                    pagerarray[0] = "9";
                    pagerarray[1] = "2100,2970";
                }
                if (sPaper.Contains("A2"))
                {
                    pagerarray[0] = "66";
                    pagerarray[1] = "4200,5940";
                }
                if (sPaper.Contains("A3"))
                {
                    pagerarray[0] = "8";
                    pagerarray[1] = "2970,4200";
                }
                if (sPaper.Contains("A5"))
                {
                    pagerarray[0] = "11";
                    pagerarray[1] = "1480,2100";
                }
                if (sPaper.Contains("B4"))
                {
                    pagerarray[0] = "12";
                    pagerarray[1] = "2500,3540";
                }
                if (sPaper.Contains("B5"))
                {
                    pagerarray[0] = "13";
                    pagerarray[1] = "1820,2570";
                }
            }
            else
            {
                // A null name gets the same A4 pair as the defaults, so null does not throw here.
                pagerarray[0] = "9";
                pagerarray[1] = "2100,2970";
            }
            return pagerarray;
        }

        public static void saveXMLToFile(XDocument xmlDocument, string filePath)
        {
            // The document is serialized to a string before the old file is touched, so a failure
            // while saving leaves the existing file in place.
            TextWriter tw = new StringWriter();
            xmlDocument.Save(tw);
            //删除以前的文件
            if (System.IO.File.Exists(filePath))
            {
                // Deleting first matters because AppendAllText would otherwise add the new text
                // after the old content; the text is written with Encoding.Unicode, i.e. UTF-16.
                System.IO.File.Delete(filePath);
            }
            //重新生成文件
            System.IO.File.AppendAllText(filePath, ((StringWriter)tw).ToString(), Encoding.Unicode);
        }

        public static String convertXMLToString(XDocument xmlDocument)
        {
            // Serializes the document, declaration included, into the same text that saveXMLToFile
            // writes.
            TextWriter tw = new StringWriter();
            xmlDocument.Save(tw);
            return ((StringWriter)tw).ToString();
        }

        /// <summary>
        /// 按位置排序报表栏目
        /// </summary>
        /// <param name="Cells"></param>
        public void sortCellByPosition(ref Cells cells)
        {
            // The Cells collection does the sorting itself; the ref parameter is not reassigned
            // here.
            cells.SortByPositon();
        }

        /// <summary>
        /// 按位置排序超级表头的每行
        /// </summary>
        /// <param name="superLable"></param>
        public void sortLabelByPosition(ref SuperLabel superLable)
        {
            // A null label leaves the caller's variable as it is. Otherwise the labels are copied
            // in enumeration order into a new SuperLabel, and through ref the caller's variable
            // then refers to that new object.
            if (superLable == null)
                return;
            SuperLabel sortedEleSuperLable = new SuperLabel();
            foreach (Label label in superLable.Labels)
            {
                sortedEleSuperLable.Labels.Add(label);
            }
            superLable = sortedEleSuperLable;
        }

        public Boolean bPageSumRelated(String name)
        {
            // name must be non-null. Lowercasing makes the match case-insensitive, so PageSum("x")
            // counts, while a space before the parenthesis or a missing quote does not.
            name = name.ToLower();

            if (name.StartsWith("pagesum(\"") || name.StartsWith("pageaccsum(\"")
             || name.StartsWith("grouppageaccsum(\""))
                return true;
            return false;
        }

        /// <summary>
        /// 可见的栏目数
        /// </summary>
        /// <param name="pageTitleSection"></param>
        /// <returns></returns>
        public Int32 VisibleCoLLen(Section pageTitleSection)
        {
            // A null section counts as zero columns.
            if (pageTitleSection == null)
                return 0;

            Int32 nVisibleCount = 0;
            Cells cells = pageTitleSection.Cells;
            if (cells != null)
            {
                foreach (Cell cell in cells)
                {
                    if (cell.Visible)
                    {
                        // A visible Label counts once. A visible SuperLabel adds each of its own
                        // visible labels, so one holding three labels with two visible adds 2. A
                        // hidden SuperLabel, and any other cell type, adds nothing.
                        if (cell.Type == "Label")
                            nVisibleCount++;
                        if (cell.Type == "SuperLabel")
                        {
                            SuperLabel sl = cell as SuperLabel;
                            foreach (Label label in sl.Labels)
                            {
                                if (label.Visible)
                                    nVisibleCount++;
                            }
                        }
                    }
                }
            }
            return nVisibleCount;
        }

        /// <summary>
        /// 构建样式文档
        /// </summary>
        /// <param name="localsettings"></param>
        /// <param name="modulesettings"></param>
        /// <returns></returns>
        public static XDocument constructStyleXML(String localsettings, String modulesettings)
        {
            XDeclaration xmlDeclaration = new XDeclaration("1.0", null, null);
            // The one root holds the local settings followed by the module settings.
            XDocument styleDocument = new XDocument(xmlDeclaration, new XElement("格式"));
            // The root gets the same version attribute that ComposeXML writes.
            XElement eleStyle = styleDocument.Root;
            eleStyle.SetAttributeValue("版本", "2.0");
            XElement eleLocalsettings = styleDocument.Element("格式");
            // Element("格式") returns that same root. Setting Value replaces the root's content with
            // localsettings as text, and Add then appends modulesettings as text after it. Neither
            // string is parsed as XML, so any markup in them is escaped when saved.
            eleLocalsettings.Value = localsettings;
            XElement eleModulesettings = styleDocument.Element("格式");
            eleModulesettings.Add(modulesettings);
            return styleDocument;
        }

        /// <summary>
        /// 由格式文档来构建样式文档
        /// </summary>
        /// <param name="srcXML"></param>
        /// <param name="targetXML"></param>
        /// <returns></returns>
        public static void SyncXML(XDocument srcXML, XDocument targetXML)
        {

            // Source attributes are overwritten in place; the target document is only read.
            ProcessNode(srcXML.Root, targetXML);

        }

        /// <summary>
        /// 过滤位置节点的属性,一般来讲是关键字的值
        /// </summary>
        /// <param name="xpath">节点的xpath子路径</param>
        /// <param name="docTarget">关联的目标对象格式文件</param>
        /// <param name="node">当前节点</param>
        /// <returns>null,找不到合适的关联节点；否则返回合适的节点对象.</returns>
        private static XElement filterAttrib(String xpath, XDocument docTarget, XElement node)
        {
            // Only 字段 elements are narrowed, and one without 关键字 gives null. For keyword abc and
            // path /格式/字段 the query becomes /格式/字段[@关键字='abc'].
            if ("字段" == node.Name)
            {
                if (node.Attribute("关键字") == null)
                    return null;

                StringBuilder sb = new StringBuilder();
                sb.Append(xpath);
                sb.Append("[@关键字='");
                //key = 关键字，
                sb.Append(node.Attribute("关键字").Value);
                sb.Append("']");
                return docTarget.XPathSelectElement(sb.ToString());
            }
            return null;
        }
        /// <summary>
        /// 处理当前节点,递归调用
        /// </summary>
        /// <param name="node"></param>
        /// <param name="docTarget"></param>
        public static void ProcessNode(XElement node, XDocument docTarget)
        {
            // The path has no positional indexes, so same-named siblings share one path and
            // XPathSelectElement returns the first match in the target.
            String xpath = GetXPath(node);

            // A path the target lacks gives null, and the node keeps its own attributes.
            XElement targetEle = docTarget.XPathSelectElement(xpath);
            // When the first match is a 字段, it is replaced by the match with the same 关键字. If
            // there is none, or the source node has no 关键字, the method returns and the node's
            // children are not visited either.
            if (targetEle != null && "字段" == targetEle.Name)
            {

                XNode xNode =  filterAttrib(xpath, docTarget, node);
                if (xNode != null)
                {
                    targetEle = xNode as XElement;
                }
                else
                {
                    return;
                }
            }           
            if (targetEle != null)
                ReplaceAttribute(node, targetEle);


            // Only element children are followed; text and comments carry no attributes.
            foreach (XElement childrenNode in node.Elements())
            {
                ProcessNode(childrenNode, docTarget);
            }
        }
        public static void ReplaceAttribute(XElement eleSrc, XElement eleTarget)
        {
            //将目标属性覆盖源属性
            eleSrc.RemoveAttributes();
            // Every source attribute is removed first, so attributes the target lacks are dropped,
            // not kept.
            foreach (XAttribute attrib in eleTarget.Attributes())
                eleSrc.SetAttributeValue(attrib.Name, attrib.Value);
        }
        /// <summary>
        /// 返回XML节点的xpath路径
        /// </summary>
        /// <returns></returns>
        public static String GetXPath(XNode node)
        {
            // Recurses up through the parents to the document root, so the node must be an element
            // inside a document; element b under root a gives "/a/b".
            if (node == node.Document.Root)
                return "/" + (node as XElement).Name;

            return GetXPath(node.Parent) + "/" + (node as XElement).Name;
        }
    }
}
