/*
 * Builds two XML documents for printing a report: a style document rooted at 格式 and a data
 * document rooted at 数据. The constructor adds three things to the style root: a version attribute,
 * a fixed 打印设置 element, and a 纸张设置 element taken from the report's margins, paper name and
 * orientation. It then creates the empty data root. Callers add more content by passing whole
 * documents to insertToStyleXML or insertToDataXML, and read the results through returnStyleXML
 * and returnDataXML. Attribute writing and the paper lookup come from HelperFunction.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using UFIDA.U8.Report.SLElements;

namespace UFIDA.U8.Report.SLPrint
{
    /// <summary>
    /// 合成XML类, 基本上是提供报表中纸张设置及拼装报表XML的支持
    /// </summary>
    public class ComposeXML : HelperFunction
    {
        /// <summary>
        /// 样式XML文档
        /// </summary>
        private XDocument styleXmlDocument;
        /// <summary>
        /// 数据XML文档
        /// </summary>
        private XDocument dataXmlDocument;
        /// <summary>
        /// 样式XML文档的插入节点
        /// </summary>
        private XElement styleInsertPosionNode;
        /// <summary>
        /// 数据XML文档的插入节点
        /// </summary>
        private XElement dataInsertPosionNode;
        /// <summary>
        /// 根据报表初始化样式XML和数据XML
        /// </summary>
        /// <param name="report"></param>
        public ComposeXML(Report2 report)
	    {
            //初始化样式XML
            XDeclaration xmlDeclaration = new XDeclaration("1.0", null, null);
            styleXmlDocument = new XDocument(xmlDeclaration, new XElement("格式"));

            // Both insert-position fields point at the roots, so every element added later hangs
            // directly under a root.
            styleInsertPosionNode = styleXmlDocument.Root;
            //从报表类源转换
            initStyleXML(report);

            //初始化数据XML
            xmlDeclaration = new XDeclaration("1.0", null, null);
            dataXmlDocument = new XDocument(xmlDeclaration, new XElement("数据"));
            dataInsertPosionNode = dataXmlDocument.Root;
         }

        /// <summary>
        /// 样式XML的初始化
        /// </summary>
        private void initStyleXML(Report2 report)
        {
            // With no report, the style root gets no version attribute and no print or paper
            // elements; the data document is still created.
            if (report == null)
                return;

            styleInsertPosionNode.SetAttributeValue("版本", "2.0");
            // Print settings are added before paper settings, so 打印设置 comes before 纸张设置 in the
            // output.
            setPrintParm(report);
            setPaperParm(report);
        }
        /// <summary>
        /// 设置纸张属性
        /// </summary>
        /// <param name="report"></param>
        private void setPaperParm(Report2 report)
        {
            XElement paperEle = new XElement("纸张设置");
            styleInsertPosionNode.Add(paperEle);
            //记录以前的属性
            List<XAttribute> xAttribs = new List<XAttribute>(paperEle.Attributes());
            //从U8库中读取页面边界设置,提供给纸张设置结点
            PageMargins pageMargins = report.PageMargins;
            // Margins are joined in the order top, right, bottom, left; Top 1, Right 2, Bottom 3,
            // Left 4 gives "1,2,3,4".
            String sMargin = null;
            sMargin = pageMargins.Top.ToString();
            sMargin += ",";
            sMargin += pageMargins.Right.ToString();
            sMargin += ",";
            sMargin += pageMargins.Bottom.ToString();
            sMargin += ",";
            sMargin += pageMargins.Left.ToString();

            //得到纸张的尺寸
            String sPaper = report.PaperName;

            // An unmatched paper name gets the A4 values.
            String[] pagerarray = parsePagerValue(sPaper);
            //纸张属性有纸张大小、纸张类型、页边距、打印方向
            #region 纸张属性
            Dictionary<String, Object> hashTable = new Dictionary<string, object>();
            // pagerarray[0] is the paper type code and [1] is the size pair; a name containing A3
            // gives "8" and "2970,4200".
            hashTable.Add("纸张类型", pagerarray[0]);
            hashTable.Add("纸张大小", pagerarray[1]);
            hashTable.Add("页边距", sMargin);
            // Orientation is written as the text 横向 when bLandScape is set and 纵向 otherwise.
            hashTable.Add("打印方向", report.bLandScape ? "横向" : "纵向");
            #endregion

            appendAttribute(paperEle, hashTable);
        }
        /// <summary>
        /// 设置纸张属性--(用于toTaoDa)
        /// </summary>
        /// <param name="taodaStyle"></param>
        public void setPaperParm(TaoDaStyle taodaStyle)
        {
            //页边距
            String sMargin = null;
            // Uses the same margin order as the report overload. Nothing removes an existing 纸张设置,
            // so calling this on an instance built from a report adds a second one beside the
            // first.
            sMargin = taodaStyle.MarginTop.ToString();
            sMargin += ",";
            sMargin += taodaStyle.MarginRight.ToString();
            sMargin += ",";
            sMargin += taodaStyle.MarginBottom.ToString();
            sMargin += ",";
            sMargin += taodaStyle.MarginLeft.ToString();
            Dictionary<String, Object> hashTable = new Dictionary<String, Object>();
            hashTable.Add("纸张类型", taodaStyle.PaperType);
            hashTable.Add("纸张大小", taodaStyle.PaperSize);
            hashTable.Add("页边距", sMargin);
            // Unlike the report overload, the direction is the enum member's name from ToString,
            // not 横向 or 纵向.
            hashTable.Add("打印方向", taodaStyle.PrintDirection.ToString());
            //对样式文档中的修改写到样式文档树中
            XElement paperEle = new XElement("纸张设置");
            styleInsertPosionNode.Add(paperEle);
            appendAttribute(paperEle, hashTable);
        }

        /// <summary>
        /// 设置打印属性
        /// 
        /// 打印机相关参数，目前为固定值
        /// 
        /// </summary>
        /// <param name="report"></param>
        private void setPrintParm(Report2 report)
        {
            XElement printEle = new XElement("打印设置");
            styleInsertPosionNode.Add(printEle);

            Dictionary<String, Object> hashTable = new Dictionary<string, object>();
            hashTable.Add("打印范围", "全部");
            hashTable.Add("打印份数", "1");
            hashTable.Add("压缩", "否");
            hashTable.Add("多任务强制分页", "是");
            hashTable.Add("分单小计转合计", "否");
            hashTable.Add("打印次数", "1");

            appendAttribute(printEle, hashTable);
        }


        //插入到已有的XML
        //model为插入模式, xmlDocument为须插入的XML文档, XElement为要插入的XML文档节点
        private void insertToXML(XDocument TotalXmlDocument, XDocument insertXmlDocument, XElement xmlNode)
        {
            // The inserted document's root is appended as the last child of the target root, after
            // any print and paper elements already there.
            TotalXmlDocument.Root.Add(insertXmlDocument.Root);
        }
        /// <summary>
        /// 插入XML文档到样式XML
        /// </summary>
        /// <param name="xmlDocument">要插入的XML文档</param>
        public void insertToStyleXML(XDocument xmlDocument)
        {
            insertToXML(styleXmlDocument, xmlDocument, styleInsertPosionNode);
        }
        /// <summary>
        /// 插入XML文档到数据XML
        /// </summary>
        /// <param name="xmlDocument">要插入的XML文档</param>
        public void insertToDataXML(XDocument xmlDocument)
        {
            insertToXML(dataXmlDocument, xmlDocument, dataInsertPosionNode);
        }
        //返回数据XML
        public XDocument returnDataXML()
        {
            // Returns the live document, so content inserted later also appears in a reference
            // taken earlier.
            return dataXmlDocument;
        }
        //返回样式XML
        public XDocument returnStyleXML()
        {
            return styleXmlDocument;
        }
    }
}
