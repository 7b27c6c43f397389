/*
 * Turns a report's sections and a print task's rows into one print-data XML document rooted at 任务,
 * with the table data under its 表体 child. generatePrintDataXML calls initDataXML, which appends
 * 页眉, then 表头 (report header plus print-page title), then 表尾, then the table header and body rows,
 * then 页脚. The title and footer sections run before the table. While they run, GetValueFromSemiRow
 * records expressions in activeTextHt, and setTableHeaderNode and getTableRows later turn those
 * entries into extra columns. The document, activeTextHt and the index counter live on the
 * instance and are never reset, so a second generate call appends to the same document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UFIDA.U8.Report.SLElements;

namespace UFIDA.U8.Report.SLPrint
{
    /// <summary>
    /// XMLDataGenerater类--打印XML数据生成类
    /// 该类根据控件库中的各种对象的属性，将其序列化为打印Xml数据，生成的XML数据，在自定义打印中时导出给客户，
    /// 客户可以根据需要修改XML数据，最后生成其认可的XML数据--也即新的打印样式
    /// </summary>
    public class XMLDataGenerater : HelperFunction
    {
        #region 私有字段
        /// <summary>
        /// Root document; the constructor creates it, and every generated node is added under it.
        /// </summary>
        private XDocument dataXDocument;   //dataXML*使用linq to xml方式进行处理*
        /// <summary>
        /// Cached 表体 element; the table header node and every body row are appended here.
        /// </summary>
        private XNode TotalTableNode;      //dataXML中所有表体行的totaltableNode
        private XNode TaskNode;

        /// <summary>
        /// Set by setTableHeaderNode to the 表体头 element. Methods whose parameter is named
        /// HeaderNode hide this field and write to the node they were passed.
        /// </summary>
        private XElement HeaderNode;     //总体表头，判断是否采用叠表头打印时的关键

        /// <summary>
        /// Maps "activeText" plus a running number to a formula expression text. It is filled
        /// during title/footer processing and read afterwards for the table header and row columns.
        /// </summary>
        private Dictionary<string, string> activeTextHt = null;     //叠表头含有单元格明细时，其文本可能被隐藏，其作为叠表头，打印时其文本要显示；
        /// <summary>
        /// Next number for an activeText key. Each GetValueFromSemiRow call raises it by one, so
        /// keys never repeat and Add cannot throw on a duplicate.
        /// </summary>
        private int iHashTbIndex = 0;
        /// <summary>
        /// Number of visible columns, taken from the print-page title section. It is the base for
        /// the %G column numbers handed out in GetValueFromSemiRow.
        /// </summary>
        private int m_iVisibleColLenth = 0;   //可见列的列数
        #endregion
        #region Constructor

        /// <summary>
        /// Builds the empty 任务/表体 skeleton and caches its two elements so later steps can append
        /// without searching.
        /// </summary>
        public XMLDataGenerater()
        {
            dataXDocument = new XDocument(    //初始化dataXDocument对象
                new XElement("任务",
                    new XElement("表体")));
            // Keeping the element references means later appends go straight into the live
            // document.
            TotalTableNode = dataXDocument.Element("任务").Element("表体");
            TaskNode = dataXDocument.Element("任务");
            activeTextHt = new Dictionary<string, string>();
        }
        #endregion

        #region Public Method
        /// <summary>
        /// 公共方法，对外生成xml数据
        /// </summary>
        /// <param name="report">内存表格</param>
        /// <param name="task">打印任务</param>
        /// <returns>打印Xml数据</returns>
        public XDocument generatePrintDataXML(Report2 report, U8PrintTask task)
        {
            // A null report or task returns null and leaves the document untouched.
            if (report == null || task == null)
            {
                return null;
            }
            // Fills the instance's document in place; the same instance is returned, not a copy.
            initDataXML(report, task);
            return dataXDocument;
        }
        #endregion
        #region dataXML处理
        /// <summary>
        /// 对xml数据进行初始化
        /// </summary>
        /// <param name="report">内存表格对象</param>
        /// <param name="task">当前打印任务</param>
        private void initDataXML(Report2 report, U8PrintTask task)
        {
            // Each section is null-checked before use below, so a report that lacks one simply
            // produces no element for it.
            SLElements.Section pageHeaderSection = report.Sections[SectionType.Header];
            SLElements.Section reportHeaderSection = report.Sections[SectionType.ReportHeader];
            SLElements.Section printPageTitleSection = report.Sections[SectionType.PrintPageTitle];
            SLElements.Section printPageFooterSection = report.Sections[SectionType.PrintPageFooter];
            SLElements.Section pageFooterSection = report.Sections[SectionType.Footer];

            // This must run before the title and footer sections are processed, because
            // GetValueFromSemiRow adds this count to its index when it numbers columns.
            m_iVisibleColLenth = VisibleCoLLen(printPageTitleSection);

            #region  页眉标签
            if (pageHeaderSection != null)
            {
                XElement pageHeaderNode = new XElement("页眉");
                ((XElement)TaskNode).Add(pageHeaderNode);
                procPageHeaderSection(pageHeaderNode, pageHeaderSection);
            }
            #endregion

            #region 表头标签
            // 表头 is created when either section exists; both handlers return early on a null
            // section, so passing one null is harmless.
            if (reportHeaderSection != null || printPageTitleSection != null)
            {
                XElement tableHeaderNode = new XElement("表头");
                ((XElement)TaskNode).Add(tableHeaderNode);
                procReportHeaderSection(tableHeaderNode, reportHeaderSection, report, task);
                procPrintPageSection(tableHeaderNode, printPageTitleSection, report, task);
            }
            #endregion

            #region 表尾标签
            // The footer section goes through the same handler as the title, so its semi-row
            // expressions also become activeTextHt entries. They are therefore numbered after the
            // title's, and all of them exist before procPageTable reads the map.
            if (printPageFooterSection != null)
            {
                XElement tableFooterNode = new XElement("表尾");
                ((XElement)TaskNode).Add(tableFooterNode);
                procPrintPageSection(tableFooterNode, printPageFooterSection, report, task);
            }
            #endregion
            #region 表数据=表体+表计
            //processing dataSemiRows
            procPageTable(report, task);
            #endregion
            #region 页尾标签
            if (pageFooterSection != null)
            {
                XElement pageFooterNode = new XElement("页脚");
                ((XElement)TaskNode).Add(pageFooterNode);
                procPageFooterSection(pageFooterNode, pageFooterSection);
            }
            #endregion
        }


        /// <summary>
        /// Goes through the section's top-level cells in order and writes one node per cell, chosen
        /// by the exact Type string. Unknown types are written the same way as common labels.
        /// </summary>
        private void procReportHeaderSection(XElement HeaderNode, Section ReportHeaderSection, Report2 report, U8PrintTask task)
        {
            if (ReportHeaderSection == null) return;
            SLElements.Cells cells = ReportHeaderSection.Cells;
            if (cells == null) return;
            foreach (SLElements.Cell line in cells)
            {
                switch (line.Type)
                {
                    case "Image":
                        processImageLabel(HeaderNode, line);
                        break;
                    case "Expression":
                        processExpression(HeaderNode, line, report,task);
                        break;
                    case "CommonLabel":
                        processCommonLabel(HeaderNode, line);
                        break;
                    default:
                        processCommonLabel(HeaderNode, line);
                        break;

                }
            }
        }

        /// <summary>
        /// Collects the section's rows into a Rows list, then dispatches every cell of every row.
        /// The order of cells here decides the order of activeTextHt keys.
        /// </summary>
        private void procPrintPageSection(XElement HeaderNode, Section PrintPageTitleSection, Report2 report, U8PrintTask task)
        {
            if (PrintPageTitleSection == null) return;
            Rows secLines = new Rows();
            secLines.AppendFrom(PrintPageTitleSection);
            for (int i=0; i<secLines.Count; i++)
            {
                var line = secLines[i];
                SLElements.Cells cells = line.Cells;
                // A row with null Cells returns from the whole method, so rows after it are not
                // processed.
                if (cells == null) return;
                foreach (SLElements.Cell cell in cells)
                {                    //正常类型--公式类型要注意是动态的、非动态的：针对lable、superlabel
                    switch (cell.Type)
                    {
                        case "Expression"://generally,type is expression, evaluate via formula,
                            processExpression(HeaderNode, cell, report, task);
                            break;
                        case "CommonLabel":
                            processCommonLabel(HeaderNode, cell);
                            break;
                        case "Image":
                            processImageLabel(HeaderNode, cell);
                            break;
                        default:
                            processCommonLabel(HeaderNode, cell);
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// 处理表达式类型的报表控件--页眉页尾控件，表头表尾控件
        /// </summary> 
        /// <param name="HeaderNode">给定的XElement节点</param>
        /// <param name="cell">表达式控件</param>
        /// <param name="report">内存表格对象</param>
        /// <param name="task">打印任务</param>
        private void processExpression(XElement HeaderNode, SLElements.Cell cell, Report2 report, U8PrintTask task)
        {
            // Only PrintPageSum formulas look at the two flags. The task value is tried first,
            // then the semi-row placeholder, and otherwise the formula text is written as is. All
            // other formula types share processCommonExpression.
            Expression expression = cell as Expression;
            FormulaType ft = expression.Formula.Type;
            switch (ft)
            {
                case FormulaType.PrintPageSum:
                    if (expression.bGetValueFromTask)
                    {
                        getValueFromTask(expression, HeaderNode,task);
                        break;
                    }
                    else if (expression.bGetValueFromSemiRow)
                    {
                        GetValueFromSemiRow(expression, HeaderNode, report);
                        break;
                    }
                    else
                    {
                        processPrintExpression(HeaderNode, cell);
                        break;
                    }
                case FormulaType.Common:
                    processCommonExpression(HeaderNode, cell);
                    break;
                case FormulaType.DateTime:
                    processCommonExpression(HeaderNode, cell);
                    break;
                default:
                    processCommonExpression(HeaderNode, cell);
                    break;
            }
        }

        /// <summary>
        /// Uses the formula expression as the key into the task's dynamic values. If the key is
        /// missing or its value is null, no node is added, so the field is absent from the output
        /// rather than empty.
        /// </summary>
        private void getValueFromTask(Expression exprssion, XElement HeaderNode, U8PrintTask task)
        {
            string key = exprssion.Formula.FormulaExpression;
            object o;
            task.DynamicValues.TryGetValue(key, out o);
            if (null != o)
            {
                string value = o.ToString();

                XElement node = new XElement("字段");
                node.SetValue(value);
                node.SetAttributeValue("名字", exprssion.Name);

                HeaderNode.Add(node);
            }
        }

        /// <summary>
        /// Orders "activeText" keys by their number, so "activeText2" comes before "activeText10".
        /// </summary>
        private static int CompareActiveTextKeys(string a, string b)
        {
            // int.Parse throws on a suffix that is not numeric. Keys made by GetValueFromSemiRow
            // always have an integer suffix.
            return int.Parse(a.Substring("activeText".Length)).CompareTo(int.Parse(b.Substring("activeText".Length)));
        }

        /// <summary>
        /// Registers the expression as an extra column and writes a %G placeholder that points at
        /// it. Example: with 5 visible columns, the first call stores activeText0 and writes
        /// "%G:0,5%", and the second stores activeText1 with "%G:0,6%".
        /// </summary>
        private void GetValueFromSemiRow(Expression exprssion, XElement HeaderNode, Report2 report)
        {
            string text = exprssion.Formula.FormulaExpression;
            // The map entry is added even when the node below gets the fixed page-sum value, so
            // the column still appears in the table.
            activeTextHt.Add("activeText" + iHashTbIndex.ToString(), text);       //添加排序比较的自增序列号
            string value = "%G:0,";      //格式为：%G:列标示,序列号
            int iVisibleColumn = m_iVisibleColLenth + iHashTbIndex;
            iHashTbIndex++;
            value += iVisibleColumn.ToString();
            value += "%";

            XElement node = new XElement("字段");
            // Text for which bPageSumRelated is true is written as a fixed token instead of the
            // column placeholder.
            if (bPageSumRelated(text))
            {
                node.SetValue("[%9%]");
            }
            else
            {
                node.SetValue(value);
            }
            node.SetAttributeValue("名字", exprssion.Name);

            HeaderNode.Add(node);
        }

        /// <summary>
        /// 处理页眉Section
        /// </summary>
        /// <param name="pageHeaderNode">给定的XElement节点</param>
        /// <param name="PageHeaderSection">给定的Section对象</param>
        private void procPageHeaderSection(XElement pageHeaderNode, Section PageHeaderSection)
        {
            parseHeaderFooterNode(pageHeaderNode, PageHeaderSection);
        }
        /// <summary>
        /// 处理页尾Section
        /// </summary>
        /// <param name="pageFooterNode">给定的XElement节点</param>
        /// <param name="PageFooterSection">给定的Section对象</param>
        private void procPageFooterSection(XElement pageFooterNode, Section PageFooterSection)
        {
            parseHeaderFooterNode(pageFooterNode, PageFooterSection);
        }
        /// <summary>
        /// 表格报表数据的处理
        /// </summary>
        /// <param name="report">内存表格对象</param>
        /// <param name="task">打印任务</param>
        private void procPageTable(Report2 report, U8PrintTask task)
        {
            setTableHeaderNode(report);
            setTableRowNode(report, task);
        }


        #endregion
        #region 页眉页尾打印XML处理
        /// <summary>
        /// Flattens a header/footer section into one string stored as the node's value. Invisible
        /// cells are skipped, and two spaces are appended after each line. If the section has
        /// lines, only those are used; otherwise the section's own Cells are read.
        /// </summary>
        private void parseHeaderFooterNode(XElement node, Section section)
        {
            String value = "";
            SectionLines lines = section.SectionLines;
            foreach (SectionLine line in lines.InnerList)
            {
                SLElements.Cells cells = line.Cells;
                foreach (SLElements.Cell cell in cells)
                {
                    if (!cell.Visible)
                    {
                        continue;
                    }
                    switch (cell.Type)
                    {
                        case "Image":
                            addImageAttribute(node, cell);
                            break;
                        case "Expression":
                            // Expression captions are lowercased and page tokens are substituted.
                            // Example: a label "Page " followed by an expression captioned
                            // "Page()" gives "Page %p  ".
                            value += returnExpText(node, cell);
                            break;
                        case "CommonLabel":
                            value += cell.Caption;
                            break;
                        default:
                            break;
                    }
                }
                value += "  ";
            }
            // When lines exist, the value is set from them and the section-level cells are
            // ignored.
            if (lines != null && lines.Count != 0)
            {
                node.SetValue(value);
                return;
            }
            SLElements.Cells pageCells = section.Cells;
            foreach (SLElements.Cell cell in pageCells)
            {
                if (!cell.Visible)
                {
                    continue;
                }
                switch (cell.Type)
                {
                    case "Image":
                        addImageAttribute(node, cell);
                        break;
                    case "Expression":
                        value += returnExpText(node, cell);
                        break;
                    case "CommonLabel":
                        value += cell.Caption;
                        break;
                    default:
                        break;
                }
            }
            value += "  ";
            node.SetValue(value);
        }

        private void addImageAttribute(XElement node, SLElements.Cell cell)
        {
        }

        /// <summary>
        /// Uses the cell's caption, not its formula, as the source text for substitution.
        /// </summary>
        private String returnExpText(XElement node, SLElements.Cell cell)
        {
            String value = cell.Caption;
            replaceExp(ref value);
            return value;
        }

        /// <summary>
        /// The whole string is lowercased first, so the replacements match any casing, and the rest
        /// of the text comes out lowercase. The longer tokens are replaced first: "grouppage()"
        /// contains "page()" and "grouppages()" contains "pages()". Example: "Page() of Pages()"
        /// becomes "%p of %P".
        /// </summary>
        private void replaceExp(ref String sValue)
        {
            sValue = sValue.ToLower();
            sValue = sValue.Replace("grouppages()", "%F");
            sValue = sValue.Replace("grouppage()", "%f");
            sValue = sValue.Replace("pages()", "%P");
            sValue = sValue.Replace("page()", "%p");
        }

        private void processCommonLabel(XElement HeaderNode, SLElements.Cell cell)
        {
            XElement node = new XElement("字段");
            node.SetValue(cell.Caption);
            node.SetAttributeValue("名字", cell.Name);

            HeaderNode.Add(node);
        }

        /// <summary>
        /// A formula that is exactly "Pages()" or "Page()" (case-sensitive) maps straight to %P or
        /// %p. Any other formula is ignored, and the cell's caption goes through replaceExp
        /// instead.
        /// </summary>
        private void processCommonExpression(XElement HeaderNode, SLElements.Cell cell)
        {
            XElement node = new XElement("字段");
            Expression expression = cell as Expression;
            String text = expression.Formula.FormulaExpression;
            if (text == "Pages()" || text == "Page()")
            {
                text = text.Replace("Pages()", "%P");
                text = text.Replace("Page()", "%p");
                node.SetValue(text);
                node.SetAttributeValue("名字", cell.Name);

                HeaderNode.Add(node);
                return;

            }
            text = cell.Caption;
            replaceExp(ref text);
            node.SetValue(text);
            node.SetAttributeValue("名字", cell.Name);

            HeaderNode.Add(node);

        }

        /// <summary>
        /// Unlike processCommonExpression, this writes the formula expression itself after
        /// substitution, not the caption.
        /// </summary>
        private void processPrintExpression(XElement HeaderNode, SLElements.Cell cell)
        {
            XElement node = new XElement("字段");
            Expression expression = cell as Expression;
            String text = expression.Formula.FormulaExpression;
            replaceExp(ref text);
            node.SetValue(text);
            node.SetAttributeValue("名字", cell.Name);

            HeaderNode.Add(node);
        }

        /// <summary>
        /// Writes a 字段 whose 图片 attribute carries the cell name, and adds a separate 图片 element
        /// with the same name directly under 任务. The shared name is what links the two.
        /// </summary>
        private void processImageLabel(XElement HeaderNode, SLElements.Cell cell)
        {
             XElement node = new XElement("字段");
            node.SetValue(cell.Caption);
            node.SetAttributeValue("名字", cell.Name);
            node.SetAttributeValue("图片", cell.Name);

            HeaderNode.Add(node);
            XElement picNode=new XElement("图片");
            ((XElement)TaskNode).Add(picNode);
            picNode.SetAttributeValue("名字", cell.Name);
        }
        #endregion
        #region 表格报表的打印XML处理
        /// <summary>
        /// 生成表格报表的表头部分的数据xml
        /// </summary>
        /// <param name="report">内存表格对象</param>
        private void setTableHeaderNode(Report2 report)
        {
            // Writes 表体头 as one 单元 per visible Label, one combined 单元 per SuperLabel, and then one
            // 单元 per activeTextHt entry. getTableRows walks the same cells in the same sorted
            // order.
            Section section = report.Sections[SectionType.TableHeader];
            Cells cells = section.Cells;
            if (cells == null) return;
            // The cells are reordered here and again in getTableRows, so the header units and the
            // row columns follow the same sequence.
            sortCellByPosition(ref cells);
            HeaderNode = new XElement("表体头");
            ((XElement)TotalTableNode).Add(HeaderNode);
            foreach (Cell cell in cells)
            {
                if (cell.Visible)          //排除看不见的标签（异形）
                {
                    // The Type comparison is an exact string match; visible cells of any other
                    // type produce no header unit.
                    if (cell.Type == "Label")
                    {
                        String name = cell.Caption;
                        String cellName = cell.Name;

                        XElement node = new XElement("单元");
                        node.SetValue(name);
                        node.SetAttributeValue("sCellName", cellName);

                        HeaderNode.Add(node);
                    }
                    if (cell.Type == "SuperLabel")
                    {
                        // The value is built as caption@count|child captions. Example: super label
                        // "Amount" with visible children "Qty" and "Price" gives
                        // "Amount@2|Qty,Price".
                        SuperLabel superLabel = cell as SuperLabel;
                        XElement node = new XElement("单元");
                        node.SetAttributeValue("sCellName", superLabel.Name);
                        String superstring = "";
                        String headerName = superLabel.Caption;
                        String headerLetter = "";
                        int iColNum = 0;
                        sortLabelByPosition(ref superLabel);
                        foreach (Label label in superLabel.Labels)
                        {
                            if (label.Visible)
                            {
                                iColNum++;
                                headerLetter += label.Caption;
                                headerLetter += ",";
                            }
                        }
                        // A super label with no visible children gets no node at all.
                        if (iColNum != 0)
                        {
                            headerLetter = headerLetter.TrimEnd(',');
                            superstring = headerName;
                            superstring += "@";
                            superstring += iColNum.ToString();
                            superstring += "|";
                            superstring += headerLetter;
                            node.SetValue(superstring);

                            HeaderNode.Add(node);
                        }
                    }
                }
            }
            if (true)  //叠表头中含有单元格文本信息
            {
                System.Collections.ICollection key = activeTextHt.Keys;
                {
                    System.Collections.Generic.List<String> listKey = new System.Collections.Generic.List<String>();
                    foreach (String k in key)
                    {
                        listKey.Add(k);
                    }
                    // Keys are sorted by their numeric suffix, so "activeText2" comes before "activeText10".
                    // The %G column numbers made in GetValueFromSemiRow follow insertion order, so
                    // the sorted order matches those numbers.
                    listKey.Sort(CompareActiveTextKeys);
                    foreach (String kStr in listKey)
                    {
                        // The unit's value is the activeText key and its sCellName is the stored
                        // expression, the reverse of a label unit, where the value is the caption
                        // and sCellName the name.
                        XElement node = new XElement("单元");
                        node.SetValue(kStr);
                        node.SetAttributeValue("sCellName", activeTextHt[kStr].ToString());

                        HeaderNode.Add(node);
                    }
                }
            }
        }
        /// <summary>
        /// 生成表格报表的表体行部分的数据xml
        /// </summary>
        /// <param name="report">内存表格对象</param>
        private void setTableRowNode(Report2 report, U8PrintTask task)
        {
            // Writes one 表体行 per semi row, except subtotal or summary rows whose report flag is
            // off. Each row has an empty 单元 per column name from getTableRows, and each is filled
            // from the semi row by that name.
            SemiRows semiRows = task.SemiRows;
            if (semiRows == null) return;
            List<string> alTableRows = getTableRows(report);
            foreach (SemiRow semiRow in semiRows)
            {
                if (semiRow.SectionType == SectionType.SubTotalTable && !report.bShowSubTotal)
                {
                    continue;
                }
                if (semiRow.SectionType == SectionType.SummaryTable && !report.bShowSummary)
                {
                    continue;
                }
                XElement node = CreateTableRow(alTableRows);    
                ((XElement)TotalTableNode).Add(node);
                // On level-0 rows the first cell gets the localized total text. The loop below can
                // still overwrite it if the semi row holds a value under that cell's name.
                if (semiRow.Level == 0 && node.FirstNode != null)
                {    //表头最左一格的书写
                    XNode xnode = node.FirstNode;
                    ((XElement)xnode).SetValue(transSUM());
                }
                for (XNode xnode = node.FirstNode; xnode != null; xnode = xnode.NextNode)
                {
                     String cellname = ((XElement)xnode).Attribute("sCellName").Value;
                     // Page-sum related columns are never filled by plain name lookup. Minor-level
                     // rows look up the text between the first two double quotes, and all other
                     // rows get "0".
                     if (bPageSumRelated(cellname))
                     {
                         if (semiRow.bMinorLevel)
                         {                             
                             // Example: for the name ab"x"c, the two quote positions are 2 and 4,
                             // so Substring(3, 1) gives "x", which is then looked up in the semi
                             // row.
                             int iCharIndex = cellname.IndexOf("\"");
                             int iCharIndex2 = cellname.IndexOf("\"", iCharIndex + 1);
                             string activetext = cellname.Substring(iCharIndex + 1, iCharIndex2 - iCharIndex - 1);
                             if (semiRow.Contains(activetext))
                             {
                                 ((XElement)xnode).SetValue(semiRow[activetext].ToString());
                             }
                             else
                             {
                                 ((XElement)xnode).SetValue("0");
                             }
                         }
                         else
                         {
                             ((XElement)xnode).SetValue("0");
                         }
                         continue;
                     }
                     // A column whose name the semi row lacks keeps the empty element created by
                     // CreateTableRow.
                     if (semiRow.Contains(cellname))
                    {
                        ((XElement)xnode).SetValue(semiRow[cellname].ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Picks the total label from the login culture using exact lowercase matches. "zh-cn" and
        /// any culture not listed keep the default text.
        /// </summary>
        private string transSUM()
        {
            String strTotal = "总计";
            switch (U8PrintProvider._context.LoginCulture)
            {
                case "zh-cn":
                    break;
                case "en-us":
                    strTotal = "Sum";
                    break;
                case "zh-tw":
                    strTotal = "总計";
                    break;
                default:
                    break;
            }
            return strTotal;
        }

        /// <summary>
        /// Creates one empty 单元 per column name in list order; setTableRowNode fills the values
        /// later.
        /// </summary>
        private XElement CreateTableRow(List<String> alTableRows)
        {
            XElement node = new XElement("表体行");
            foreach (Object row in alTableRows)
            {
                XElement childNode = new XElement("单元");
                childNode.SetAttributeValue("sCellName", row.ToString());
                node.Add(childNode);
            }
            return node;
        }

        /// <summary>
        /// Builds the ordered column names that every body row uses. Unlike the header, a
        /// SuperLabel contributes each visible child's name rather than one combined entry. The
        /// activeTextHt expressions come last, sorted by key number, matching the header's trailing
        /// units. Returns null when the table header section has no cells.
        /// </summary>
        private List<String> getTableRows(Report2 report)
        {
            List<String> alTableRows = new List<String>();
            Section section = report.Sections[SectionType.TableHeader];
            Cells cells = section.Cells;
            if (cells == null) return null;
            sortCellByPosition(ref cells);
            foreach (Cell cell in cells)
            {
                if (cell.Visible)          //排除看不见的标签（异形）
                {
                    if (cell.Type == "Label")
                    {
                        alTableRows.Add(cell.Name);

                    }
                    // Example: a super label with two visible children adds two column names here
                    // but only one combined unit in setTableHeaderNode.
                    if (cell.Type == "SuperLabel")
                    {
                        SuperLabel superLabel = cell as SuperLabel;
                        sortLabelByPosition(ref superLabel);
                        foreach (Label label in superLabel.Labels)
                        {
                            if (label.Visible)
                            {
                                alTableRows.Add(label.Name);
                            }
                        }
                    }
                }
            }
            if (true)  //叠表头中含有单元格文本信息
            {
                System.Collections.ICollection key = activeTextHt.Keys;
                {
                    System.Collections.Generic.List<String> listKey = new System.Collections.Generic.List<String>();
                    foreach (String k in key)
                    {
                        listKey.Add(k);
                    }
                    listKey.Sort(CompareActiveTextKeys);
                    foreach (String kStr in listKey)
                    {
                        // Each extra column is named by its stored expression text, which is also
                        // the name setTableRowNode matches against the semi row.
                        alTableRows.Add(activeTextHt[kStr].ToString());
                    }
                    return alTableRows;
                }
                
            }
        }
        #endregion
    }
}
