/*
 * Builds an XML print-style document from a Report2 layout: a 表格 root holding 页眉, 表头, 表尾, 表体 and
 * 页脚 nodes whose attributes carry positions, sizes, fonts, colors and borders.
 * generatePrintStyleXML first collects section references, column widths, column alignments and
 * the table's top offset into instance fields, and then initStyleXML walks the sections and adds
 * nodes. Header and summary areas pass their cells to the label, expression and image processors.
 * On the way, semi-row expressions get numbered column links and add zero-width columns, and the
 * table node reads the width string only after that. The instance keeps this state between calls,
 * so a second call adds another set of nodes and keeps extending the column strings.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Windows.Media;
using UFIDA.U8.Report.SLElements;
using UFIDA.U8.Report.SLServiceProxy;


namespace UFIDA.U8.Report.SLPrint
{
    public class XMLStyleGenerater : HelperFunction
    {
        
        /// <summary>
        /// The one output document; TotalTableNode and TableNode point into it, so every node the
        /// methods append ends up in this tree.
        /// </summary>
        private XDocument styleXmlDocument;
        private XNode TotalTableNode;
        private XNode TableNode;

        /// <summary>
        /// Comma-separated lists with a trailing comma, built in setClassVariables (widths also
        /// grow in AnalysePrintSec); the trailing comma is trimmed only when setTableNode and
        /// setTableRowNode write them out.
        /// </summary>
        private string sColumnWidth;
        private string sColumnAlignType;

        private Section pageTitleSection;
        private Section detailSection;
        private Section reportHeaderSection;
        /// <summary>
        /// Sum of the report header and print page title row heights, accumulated in
        /// setClassVariables and used as the table's vertical start in setTableNode.
        /// </summary>
        private int iTableHeaderHeigth;
        private Section printPageTitleSection;
        /// <summary>
        /// Value from VisibleCoLLen on the page title section; the column numbers that semi-row
        /// expressions link to start from this value.
        /// </summary>
        private int m_iVisibleColLenth;
        /// <summary>
        /// Counter added to m_iVisibleColLenth for each semi-row expression; nothing resets it, so
        /// numbering continues across sections and across calls.
        /// </summary>
        private int iHashTbIndex = 0;

        public XMLStyleGenerater()
        {
            // The root 表格 starts with an empty 表体 child, which later receives the table attributes
            // and the 表体头 and 表体行 nodes.
            styleXmlDocument = new XDocument(new XDeclaration("1.0", null, null),
                                                new XElement("表格", new XElement("表体")
                                                    ));
            TotalTableNode = styleXmlDocument.Element("表格").Element("表体");
            TableNode = styleXmlDocument.Element("表格");
        }

        /// <summary>
        /// Returns null for a null report; otherwise it returns the same instance document each
        /// time, now filled with nodes for this report.
        /// </summary>
        public XDocument generatePrintStyleXML(Report2 report,U8PrintTask task)
        {
            if (report == null)
            {
                return null;
            }

            // Must run before initStyleXML, because procPageTable reads the column strings, table
            // offset and sections set here.
            setClassVariables(report);

            initStyleXML(report);

            return styleXmlDocument;
        }

        /// <summary>
        /// 根据报表设计初始化打印样式
        /// </summary>
        /// <param name="report"></param>
        private void initStyleXML(Report2 report)
        {
            // Any of these lookups may give null; each node block below checks for it, and
            // calcHeight treats null as height 0.
            Section pageHeaderSection = report.Sections[SectionType.PageHeader];
            Section reportHeaderSection = report.Sections[SectionType.ReportHeader];
            Section printPageTitleSection = report.Sections[SectionType.PrintPageTitle];

            Section printPageSummarySection = report.Sections[SectionType.PrintPageSummary];
            Section pageFooterSection = report.Sections[SectionType.PageFooter];

            int reportHeaderHeight = calcHeight(reportHeaderSection);
            int printPageTitleHeight = calcHeight(printPageTitleSection);

            string paperInfo = report.PaperName;
            string[] paperInfoArray = parsePagerValue(paperInfo);
            string paperSize = paperInfoArray[1];
            // The second item from parsePagerValue is split on commas, and its second number is
            // taken as the paper height; for example, an item "210,297" yields 297 before
            // convertBackUnit.
            double paperHeigth = Convert.ToDouble(paperSize.Split(new char[] { ',' })[1]);
            paperHeigth = convertBackUnit(paperHeigth);
            // Bottom edge of the summary area: paper height minus footer height, e.g. 1100 - 60 =
            // 1040.
            int calcPrintPageSummaryHeight = Convert.ToInt32(paperHeigth) - calcHeight(pageFooterSection);
            // This subtracts the print page summary section's own height, so the footer fields end
            // at the footer-area top.
            int calcPrintPageTitleTop = calcPrintPageSummaryHeight - calcHeight(printPageSummarySection);

            #region 页眉
            // Nodes are appended in document order: 页眉, 表头, 表尾, then the table data under 表体, then
            // 页脚.
            if (pageHeaderSection != null)
            {
                var PageHeaderNode = new XElement("页眉");
                ((XElement)TableNode).Add(PageHeaderNode);
                procPageHeaderSection(PageHeaderNode, pageHeaderSection);
            }
            #endregion

            #region 表头区
            // One 表头 node serves both sections: report header fields start at offset 0 and print
            // page title fields start below them at reportHeaderHeight.
            if (reportHeaderSection != null || printPageTitleSection != null)
            {
                var HeaderNode = new XElement("表头");
                ((XElement)TableNode).Add(HeaderNode);

                procReportHeaderSection(HeaderNode, reportHeaderSection);
                procPrintPageTitleSection(HeaderNode, printPageTitleSection, reportHeaderHeight);
            }
            #endregion

            #region 表尾
            // Summary fields start at calcPrintPageTitleTop, e.g. 1040 - 80 = 960 for an 80-high
            // summary section.
            if (printPageSummarySection != null)
            {
                var FooterNode = new XElement("表尾");
                ((XElement)TableNode).Add(FooterNode);

                procPrintPageSummarySection(FooterNode, printPageSummarySection, calcPrintPageTitleTop);
            }
            #endregion

            #region 表格
            // The table is set up after the header and summary, so that the zero-width columns
            // AnalysePrintSec appended for semi-row expressions are already in sColumnWidth.
            int iFixedRowsPerPage = report.PrintOption.FixedRowsPerPage;
            procPageTable(iFixedRowsPerPage);
            #endregion

            #region 页脚
            if (pageFooterSection != null)
            {
                var PageFooterNode = new XElement("页脚");
                ((XElement)TableNode).Add(PageFooterNode);
                procPageFooterSection(PageFooterNode, pageFooterSection);
            }
            #endregion


        }

        #region HeaderPart
        /// <summary>
        /// 处理打印页眉部分
        /// </summary>
        /// <param name="pageHeaderNode"></param>
        /// <param name="PageHeaderSection"></param>
        private void procPageHeaderSection(XElement pageHeaderNode, Section PageHeaderSection)
        {
            // Acts only when the section holds more than one cell; then only the first cell's
            // font, height and color are written as attributes of the 页眉 node itself.
            if (PageHeaderSection.Cells.Count > 1)
            {
                Cell cell = PageHeaderSection.Cells[0];
                if (cell != null)
                {
                    parseHdFtNode(pageHeaderNode, cell);
                }
            }
        }

        /// <summary>
        /// 处理报表头部分
        /// </summary>
        /// <param name="HeaderNode"></param>
        /// <param name="ReportHeaderSection"></param>
        private void procReportHeaderSection(XElement HeaderNode, Section ReportHeaderSection)
        {
            Rows rows = new Rows();
            rows.AppendFrom(ReportHeaderSection);


            int iRowHeigth = 0;
            int iRowTopMargin = 0;
            bool bFirstCell = true;
            // First pass finds the smallest Y among all report header cells, starting from the
            // first cell's Y.
            for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
            {
                Cells cells = rows[rowIndex].Cells;

                if (cells != null)
                {
                    foreach (Cell cell in cells)
                    {
                        if (bFirstCell)
                        {
                            iRowHeigth = cell.Y;
                            bFirstCell = false;
                        }

                        if (iRowHeigth > cell.Y)
                        {
                            iRowHeigth = cell.Y;
                        }
                    }
                }
            }

            // Second pass: cells in row 0 keep their offset from the smallest Y, e.g. smallest Y
            // 10 and a cell at Y 14 give a top of 4; later rows are placed by summed row heights.
            for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
            {
                Cells cells = rows[rowIndex].Cells;

                if (cells != null)
                {
                    foreach (Cell cell in cells)
                    {
                        // Hidden cells are skipped, but their row still adds its height below.
                        if (cell.Visible == true)
                        {

                            if (rowIndex == 0)
                            {
                                iRowTopMargin = cell.Y - iRowHeigth;
                            }

                            // Unknown cell types are written as plain labels, like CommonLabel.
                            switch (cell.Type)
                            {
                                case "Image":
                                    processImageLabel(HeaderNode, cell, iRowTopMargin);
                                    break;
                                case "Expression":
                                    processExpression(HeaderNode, cell, iRowTopMargin);
                                    break;
                                case "CommonLabel":
                                    processCommonLabel(HeaderNode, cell, iRowTopMargin);
                                    break;
                                default:
                                    {
                                        processCommonLabel(HeaderNode, cell, iRowTopMargin);
                                    }
                                    break;
                            }
                        }
                    }

                }
                // After row 0 the Y-based offset is dropped, so row 1 starts exactly at row 0's
                // height; e.g. a 30-high row 0 puts row 1 at 30 and, with a 25-high row 1, row 2
                // at 55.
                if (rowIndex == 0)
                {
                    iRowTopMargin = 0;
                }

                iRowTopMargin += rows[rowIndex].Height;

            }

        }
        /// <summary>
        /// 处理打印页表头部分
        /// </summary>
        /// <param name="HeaderNode"></param>
        /// <param name="PrintPageTitleSection"></param>
        private void procPrintPageTitleSection(XElement HeaderNode, Section PrintPageTitleSection, int iHeight)
        {
            Rows rows = new Rows();
            rows.AppendFrom(PrintPageTitleSection);

            // The caller's iHeight is the starting vertical offset for these rows: the report
            // header height for the print page title.
            AnalysePrintSec(HeaderNode, rows, iHeight);
        }

        /// <summary>
        /// 处理打印页表尾部分
        /// </summary>
        /// <param name="FooterNode"></param>
        /// <param name="PrintPageSummarySection"></param>
        private void procPrintPageSummarySection(XElement FooterNode, Section PrintPageSummarySection, int iHeight)
        {
            Rows rows = new Rows();
            rows.AppendFrom(PrintPageSummarySection);

            // Here iHeight is the summary area top computed in initStyleXML, so summary rows stack
            // downward from it.
            AnalysePrintSec(FooterNode, rows, iHeight);
        }

        /// <summary>
        /// 处理表格信息
        /// </summary>
        /// <param name="iFixedRowsPerPage"></param>
        private void procPageTable(int iFixedRowsPerPage)
        {
            // Writes the table attributes first, then appends 表体头 and 表体行 under 表体 in that order.
            setTableNode(iFixedRowsPerPage);

            setTableHeaderNode();

            setTableRowNode();
        }
        #endregion

        #region FooterPart

        /// <summary>
        /// 处理打印页尾部分
        /// </summary>
        /// <param name="pageFooterNode"></param>
        /// <param name="PageFooterSection"></param>
        private void procPageFooterSection(XElement pageFooterNode, Section PageFooterSection)
        {
            if (PageFooterSection.Cells.Count > 1)
            {
                Cell cell = PageFooterSection.Cells[0];
                if (cell != null)
                {
                    parseHdFtNode(pageFooterNode, cell);
                }
            }
        }
        #endregion

        #region 表格设置
        /// <summary>
        /// 表格节点设置
        /// </summary>
        /// <param name="iFixedRowsPerPage"></param>
        private void setTableNode(int iFixedRowsPerPage)
        {
            Dictionary<string, Object> attrDic = new Dictionary<string, Object>();

            // The table starts at X 0 and at the combined report header and print page title
            // height gathered in setClassVariables.
            attrDic.Add("左顶点", "0,"+convertUnit(iTableHeaderHeigth));
            // sColumnWidth stays null when no visible column and no semi-row expression was seen;
            // the attribute is then an empty string.
            attrDic.Add("列宽", sColumnWidth != null ? sColumnWidth.TrimEnd(new char[] { ',' }) : "");
            attrDic.Add("宽", "0");
            attrDic.Add("高", "0");
            // Passed as an int, unlike the string values around it.
            attrDic.Add("固定行数", iFixedRowsPerPage);
            
            appendAttribute((XElement)TotalTableNode, attrDic);
        }

        /// <summary>
        /// 表格表头节点设置
        /// </summary>
        private void setTableHeaderNode()
        {
            XElement TableHeaderNode = new XElement("表体头");
            ((XElement)TotalTableNode).Add(TableHeaderNode);

            Dictionary<string, Object> attrDic = new Dictionary<string, Object>();
            //公共属性
            attrDic.Add("字体名", "宋体");
            attrDic.Add("字体大小", "10pt");
            attrDic.Add("粗体", "是");
            attrDic.Add("下划线", "否");
            attrDic.Add("斜体", "否");

            //边框颜色默认黑色
            string BorderColor = "#";
            // color is read here, but 边框颜色 below is built from the BorderColor string.
            Color color = pageTitleSection.BorderColor;
            BorderColor += BorderColor.ToString() == "#" ? "000000" : BorderColor.ToString().Substring(3);

            Cells cells = pageTitleSection.Cells;
            // After sorting by position, cells[0] supplies the header row height.
            sortCellByPosition(ref cells);

            //行高，应为SL打印页表头行只用第一行的Height作为行高标记，而SL的页表头去掉了原来C/S中的超级表头功能，代之以将表设计为两行，
            //而原来C/s中超级表头也是通过第一行Height作为行高标记的
            int headerHeight = cells.Count == 0 ? 0 : cells[0].Height;

            bool onlyOne = false;
            // Looks for any visible SuperLabel; one is enough to double the height.
            foreach (Cell cell in cells)
            {
                if (cell.Visible && cell.Type == "SuperLabel")
                {
                    onlyOne = true;
                    break;
                }
            }
            if (onlyOne == true)//为兼容C/S打印页超级表头的标题（C/s中是将每个区域设置为2行，在回写时Height用第一行除2作为超级行的行高：iHeight = Math.Round(iHeight * 0.47) / 2
            //从而，在SL这边需要乘以2来兼容
            {
                // Example: a first-cell height of 20 becomes 40 before conversion.
                headerHeight = headerHeight * 2;
            }

            string rowHeigth = convertUnit(headerHeight);

            // The font settings are copied into a new dictionary before the header-specific keys
            // are added to it.
            attrDic = new Dictionary<string, object>(attrDic);
            attrDic.Add("对齐方式", "中");
            attrDic.Add("边框风格", "783");
            attrDic.Add("边框宽度", "1");
            attrDic.Add("行高", rowHeigth);
            attrDic.Add("边框颜色", BorderColor);

            appendAttribute(TableHeaderNode, attrDic);
        }

        /// <summary>
        /// 表格表行节点设置
        /// </summary>
        private void setTableRowNode()
        {
            XElement TableRowNode = new XElement("表体行");
            ((XElement)TotalTableNode).Add(TableRowNode);

            Dictionary<string, Object> attrDic = new Dictionary<string, Object>();

            attrDic.Add("字体名", "宋体");
            attrDic.Add("字体大小", "9pt");
            attrDic.Add("粗体", "否");
            attrDic.Add("下划线", "否");
            attrDic.Add("斜体", "否");

            // Detail rows share one height, taken from the first detail cell, or 0 when the
            // section has no cells.
            Cells cells = detailSection.Cells;

            //行高
            int rowHeightInt = cells.Count == 0 ? 0 : cells[0].Height;
            string rowHeigth = convertUnit(rowHeightInt);

            attrDic = new Dictionary<string, object>(attrDic);
            // One alignment per visible column, in the same order as the widths, so both lists
            // must grow together.
            attrDic.Add("对齐方式", sColumnAlignType != null ? sColumnAlignType.TrimEnd(new char[] { ',' }) : "");
            attrDic.Add("边框风格", "783");
            attrDic.Add("边框宽度", "1");
            attrDic.Add("颜色", "#000000");

            appendAttribute(TableRowNode, attrDic);
        }

        #endregion

        #region 工具方法

        /// <summary>
        /// 处理标签
        /// </summary>
        /// <param name="HeaderNode"></param>
        /// <param name="cell"></param>
        /// <param name="iCellHeight"></param>
        private void processCommonLabel(XElement HeaderNode, Cell cell, int iCellHeight)
        {
            // Each cell becomes one 字段 node appended to the given area node before its attributes
            // are filled.
            XElement fieldNode = new XElement("字段");
            HeaderNode.Add(fieldNode);

            U8Font u8Font = cell.ClientFont;
            var FontDic = parseFontValue(u8Font);

            //坐标
            string cellCoord = convertUnit(cell.X);
            cellCoord += ",";
            cellCoord += convertUnit(iCellHeight);

            //颜色值
            Color color = cell.Forecolor;
            string BorderColor = "#";
            // Media Color prints as #AARRGGBB; dropping the first three characters removes '#' and
            // alpha, e.g. #FF112233 becomes #112233.
            BorderColor += color.ToString() == "#" ? "000000" : color.ToString().Substring(3);

            Dictionary<string, Object> attrDic = new Dictionary<string, Object>();
            attrDic = new Dictionary<string, object>(FontDic);
            attrDic.Add("关键字", cell.Name);
            attrDic.Add("左顶点", cellCoord);
            attrDic.Add("宽", convertUnit(cell.Width));
            attrDic.Add("高", convertUnit(cell.Height));
            attrDic.Add("颜色", BorderColor);

            // The border is added only when BorderSide is set; the expression and image processors
            // always call parseBorder.
            if (cell.BorderSide != null)
            {
                attrDic.Add("边框", parseBorder(cell.BorderSide));
            }

            appendAttribute(fieldNode, attrDic);
        }

        /// <summary>
        /// 处理表达式
        /// </summary>
        /// <param name="HeaderNode"></param>
        /// <param name="cell"></param>
        /// <param name="iCellHeight"></param>
        private void processExpression(XElement HeaderNode, Cell cell, int iCellHeight)
        {
            XElement fieldNode = new XElement("字段");
            HeaderNode.Add(fieldNode);

            U8Font u8Font = cell.ClientFont;
            var FontDic = parseFontValue(u8Font);

            //坐标
            string cellCoord = convertUnit(cell.X);
            cellCoord += ",";
            cellCoord += convertUnit(iCellHeight);

            //颜色值
            Color color = cell.Forecolor;
            string BorderColor = "#";
            BorderColor += color.ToString() == "#" ? "000000" : color.ToString().Substring(3);

            Dictionary<string, Object> attrDic = new Dictionary<string, Object>();
            attrDic = new Dictionary<string, object>(FontDic);
            attrDic.Add("关键字", cell.Name);
            attrDic.Add("左顶点", cellCoord);
            attrDic.Add("宽", convertUnit(cell.Width));
            attrDic.Add("高", convertUnit(cell.Height));
            attrDic.Add("颜色", BorderColor);
            attrDic.Add("边框", parseBorder(cell.BorderSide));

            // The as-cast depends on the caller having dispatched this cell as an expression.
            Expression expression = cell as Expression;
            FormulaType type = expression.Formula.Type;
            // Each semi-row expression takes the next column number, e.g. with 5 visible columns
            // the first gets "5" and the next "6", whether or not it is page-sum related.
            if(expression.bGetValueFromSemiRow)
            {
                int iPrintIndex = m_iVisibleColLenth + iHashTbIndex;
                iHashTbIndex++;
                string hashtableKeyValue = iPrintIndex.ToString();

                string exp = expression.Formula.FormulaExpression;
                bool bPageSum = bPageSumRelated(exp);

                // Only page-sum related formulas get 类型, 打印 and 对应列号; others are written as plain
                // positioned fields.
                if (bPageSum)
                {
                    // The ToLower check is case-insensitive: a formula starting with pagesum("
                    // gets type 9, and any other page-sum related formula gets type 14.
                    if (exp.ToLower().StartsWith("pagesum(\""))
                    {
                        attrDic.Add("类型", "9");
                    }
                    else
                    {
                        attrDic.Add("类型", "14");
                    }
                    attrDic.Add("打印", "打印");
                    attrDic.Add("对应列号", hashtableKeyValue);
                }
                
            }
           
            appendAttribute(fieldNode, attrDic);
        }

        /// <summary>
        /// 处理图片
        /// </summary>
        /// <param name="HeaderNode"></param>
        /// <param name="cell"></param>
        /// <param name="iCellHeight"></param>
        private void processImageLabel(XElement HeaderNode, Cell cell, int iCellHeight)
        {
            // Images carry no font attributes, only geometry, color, border and fixed picture
            // settings.
            XElement fieldNode = new XElement("字段");
            HeaderNode.Add(fieldNode);

            //坐标
            string cellCoord = convertUnit(cell.X);
            cellCoord += ",";
            cellCoord += convertUnit(iCellHeight);

            //颜色值
            Color color = cell.Forecolor;
            string BorderColor = "#";
            BorderColor += color.ToString() == "#" ? "000000" : color.ToString().Substring(3);

            Dictionary<string, Object> attrDic = new Dictionary<string, Object>();
            attrDic.Add("关键字", cell.Name);
            attrDic.Add("左顶点", cellCoord);
            attrDic.Add("宽", convertUnit(cell.Width));
            attrDic.Add("高", convertUnit(cell.Height));
            attrDic.Add("颜色", BorderColor);
            attrDic.Add("边框", parseBorder(cell.BorderSide));


            attrDic.Add("图片", "是");
            attrDic.Add("缩放模式", "自适应");
            attrDic.Add("图片居右", "否");

            appendAttribute(fieldNode, attrDic);
        }

        /// <summary>
        /// 设置类变量
        /// </summary>
        /// <param name="report"></param>
        private void setClassVariables(Report2 report)
        {
            //页表头高度
            pageTitleSection = report.Sections[SectionType.PageTitle];
            detailSection = report.Sections[SectionType.Detail];
            reportHeaderSection = report.Sections[SectionType.ReportHeader];

            //需要打印的列数：
            m_iVisibleColLenth = VisibleCoLLen(pageTitleSection);

            //表头区3层标头高度
            printPageTitleSection = report.Sections[SectionType.PrintPageTitle];

            //页表头中，列宽，列对齐方式，中表头区列数
            //力度：一标签列 一超级表头列

            Cells cells = pageTitleSection.Cells;
            // Builds the two column lists in cell order, one entry per visible Label and per
            // visible label inside each SuperLabel.
            if (cells != null)
            {
                //列宽
                foreach (Cell cell in cells)
                {
                    if (cell.Visible == true)
                    {
                        if (cell.Type == "Label")
                        {
                            // Label widths are enlarged by 4.7% and rounded, e.g. 100 becomes
                            // 104.7 and then 105; SuperLabel children keep their width.
                            int cellWidht = Convert.ToInt32(cell.Width + cell.Width * 0.047);
                            sColumnWidth += convertUnit(cellWidht);
                            sColumnWidth += ",";

                            string align = this.parseAlignValue(cell.Captionalign);
                            this.sColumnAlignType += align;
                            this.sColumnAlignType += ",";
                        }
                        if (cell.Type == "SuperLabel")
                        {
                            SuperLabel superLabelCell = cell as SuperLabel;
                            foreach (Label item in superLabelCell.Labels)
                            {
                                if (item.Visible)
                                {
                                    sColumnWidth += convertUnit(item.Width);
                                    sColumnWidth += ",";

                                    string align = this.parseAlignValue(item.Captionalign);
                                    this.sColumnAlignType += align;
                                    this.sColumnAlignType += ",";
                                }
                            }
                        }
                    }
                }
            }

            // One Rows object is reused for both sums, so the Clear between them keeps the report
            // header rows out of the title total.
            Rows rows = new Rows();
            //报表头
            int iReportHeaderHeight = 0;
            rows.AppendFrom(report.Sections[SectionType.ReportHeader]);
            for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
            {
                iReportHeaderHeight += rows[rowIndex].Height;
            }
            // The table offset is the report header height plus the print page title height added
            // below; both add to the field, so it grows again if the method runs again.
            iTableHeaderHeigth += iReportHeaderHeight;


            rows.Clear();

            //3层标头高度(注意：3层标头高度应该除去2层标头的高度，不过SL端打印不存在超级标头，所以标头高度就是header section区域高度，
            //3层区域高度，其实就是表头区的printPageTitle区域高度
            int iPrintPageTitleHeight = 0;
            rows.AppendFrom(printPageTitleSection);
            for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
            {
                iPrintPageTitleHeight += rows[rowIndex].Height;
            }
            iTableHeaderHeigth += iPrintPageTitleHeight;




        }

        /// <summary>
        /// 计算报表Section的高度
        /// </summary>
        /// <param name="section"></param>
        /// <returns></returns>
        private int calcHeight(Section section)
        {
            // A missing section counts as height 0, so the paper arithmetic in initStyleXML still
            // works without a footer or summary.
            if (section == null)
            {
                return 0;
            }

            int iHeight = 0;
            Rows rows = new Rows();
            rows.AppendFrom(section);
            for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
            {
                iHeight += rows[rowIndex].Height;
            }

            return iHeight;
        }
        /// <summary>
        /// 分析HdFtSec区域结点，即页眉页脚
        /// </summary>
        /// <param name="node"></param>
        /// <param name="cell"></param>
        private void parseHdFtNode(XElement node, Cell cell)
        {
            //字体信息
            U8Font font = cell.ClientFont;
            // Page header and footer nodes get only font, height and color, with no position.
            var FontDic = parseFontValue(font);

            //颜色值
            Color color = cell.Forecolor;
            string BorderColor = "#";
            BorderColor += color.ToString() == "#" ? "000000" : color.ToString().Substring(3);

            Dictionary<string, Object> attrDic = new Dictionary<string, Object>();
            attrDic = new Dictionary<string, object>(FontDic);
            attrDic.Add("高", convertUnit(cell.Height));
            attrDic.Add("颜色", BorderColor);

            appendAttribute(node, attrDic);
        }
        private void AnalysePrintSec(XElement node, Rows rows, int iHeight)
        {

            // Running vertical offset, starting at the area top given by the caller and growing by
            // each row's height.
            int iRowHeitht = iHeight;

            for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
            {
                Cells cells = rows[rowIndex].Cells;

                if (cells != null)
                {
                    foreach (Cell cell in cells)
                    {
                        // All non-expression cells, images included, are written as common labels
                        // here.
                        if (cell.Type == "Expression")
                        {
                            processExpression(node, cell, iRowHeitht);
                        }
                        else
                        {
                            processCommonLabel(node, cell, iRowHeitht);
                        }

                        // Each semi-row expression adds a zero-width table column, matching the
                        // column number processExpression just gave it.
                        if (cell as Expression != null)
                        {
                            Expression printExp = cell as Expression;

                            if (printExp.bGetValueFromSemiRow == true)
                            {
                                sColumnWidth += "0,";
                            }
                        }
                    }
                }
                
                // Row offsets grow even when a row has no cells.
                iRowHeitht += rows[rowIndex].Height;
            }

        }
        #endregion
    }
}
