/*
 * Builds a grouped sales report layout in code, fills a client-side cache with semi-rows, and runs
 * the print pipeline steps directly. U8PrintDataProvider.PrepareData splits the cached rows into
 * U8PrintTasks, XMLDataGenerater turns each task into a data XML document, and ComposeXML joins
 * those documents and also builds the style document. The tests read the generated XML back
 * element by element and check header fields, column headers, row cells, summary fields and footer
 * text. Separate tests cover parsing console page settings with PageSettingArgs and merging a
 * stored style into a generated one with HelperFunction.SyncXML.
 */
using System.Linq;
using System.Xml.Linq;
using UFIDA.U8.Report.SLElements;
using UFIDA.U8.Report.SLPrint;
using UFIDA.U8.Report.SLServiceProxy;
using Xunit;

namespace Tests.Print
{
    using Expression = UFIDA.U8.Report.SLElements.Expression;

    // 019: print documents from a report layout and its cached rows. U8PrintProvider itself does not
    // load under Mono (its print-form field is a WPF UserControl, and the style writer uses WPF's
    // Color), so these run the steps of its Update that touch no WPF type.
    public class PrintDocumentTests
    {
        /// <summary>
        /// Builds an Expression cell with a fixed 60 by 20 size, using the formula text as its
        /// caption as well. fromTask takes the value from the print task, so it lands as a summary
        /// field. fromRows takes it from each semi-row, so it adds an extra row column instead.
        /// </summary>
        private static Expression Exp(string name, string formula, FormulaType type, bool fromTask = false, bool fromRows = false)
        {
            var e = new Expression { Name = name, Caption = formula, Width = 60, Height = 20, Visible = true, bGetValueFromTask = fromTask, bGetValueFromSemiRow = fromRows };
            e.Formula.Type = type;
            e.Formula.FormulaExpression = formula;
            return e;
        }

        /// <summary>
        /// Builds a cached row holding the two data columns the layout reads, region and qty.
        /// Level, SectionType and bMinorLevel mark a detail row (level 2, minor) apart from group
        /// or total rows (level 1 or 0). PrepareData and the row output rely on that mark.
        /// </summary>
        private static SemiRow Row(string region, int qty, int level, SectionType type, bool minor)
        {
            var row = new SemiRow { Level = level, SectionType = type, bMinorLevel = minor };
            row["region"] = region;
            row["qty"] = qty;
            return row;
        }

        // A report grouped by region, two rows a page; the header shows a page's first qty, the page footer the group's sums.
        private static Report2 Report()
        {
            // RowsCount matches the five rows cached in the first test. GroupLevels 1 with
            // HasGroupRelateExpression set makes PrepareData start a new task for each group, as
            // the first test's two tasks show; the second test clears the flag and gets a single
            // task.
            var report = new Report2 { CacheID = "c1", RowsCount = 5, GroupLevels = 1, HasGroupRelateExpression = true, bShowDetail = true };
            report.PrintOption.FixedRowsPerPage = 2;
            var header = new Section();
            header.Cells.Add(new Cell { Type = "CommonLabel", Name = "title", Caption = "销售报表", X = 100, Y = 10, Width = 200, Height = 30, Visible = true });
            // Page() is a Common formula, so it is not evaluated here; the header field comes out
            // as "%p".
            header.Cells.Add(Exp("pageno", "Page()", FormulaType.Common));
            report.Sections[SectionType.ReportHeader] = header;
            var title = new Section();
            // A task-sourced PrintPageTitle field: getdata("qty") yields the first row's qty,
            // which is 3 for group A in the first test, and it appears among the header fields.
            title.Cells.Add(Exp("first", "getdata(\"qty\")", FormulaType.PrintPageSum, fromTask: true));
            report.Sections[SectionType.PrintPageTitle] = title;
            var columns = new Section();
            // These labels are added out of X order (qty at 80 before region at 0). The column
            // header still comes out as region, qty, then the super label at 140.
            columns.Cells.Add(new Label { Name = "qty", Caption = "数量", X = 80, Width = 60, Height = 20, Visible = true });
            columns.Cells.Add(new Label { Name = "region", Caption = "地区", X = 0, Width = 80, Height = 20, Visible = true });
            // The SuperLabel's header cell is written as its caption, "@", the child count and the
            // child captions ("金额@2|单价,金额"). Each child becomes its own row cell (price, money);
            // these cells are empty here because the cache has no such columns.
            var amount = new SuperLabel { Name = "amount", Caption = "金额", X = 140, Visible = true };
            amount.Labels.Add(new Label { Name = "price", Caption = "单价", Visible = true });
            amount.Labels.Add(new Label { Name = "money", Caption = "金额", Visible = true });
            columns.Cells.Add(amount);
            // With Visible false, memo appears in neither the column header nor the row cells.
            columns.Cells.Add(new Label { Name = "memo", Caption = "备注", X = 250, Visible = false });
            report.Sections[SectionType.PageTitle] = columns;
            var sums = new Section();
            // groupsum gives the current group's qty total and groupaccsum the running total
            // across groups (7, then 7 + 5 = 12); getdata gives the group's region. psum is
            // row-sourced, so it adds a row column, and its footer field shows "[%9%]".
            sums.Cells.Add(Exp("sum", "groupsum(\"qty\")", FormulaType.PrintPageSum, fromTask: true));
            sums.Cells.Add(Exp("acc", "groupaccsum(\"qty\")", FormulaType.PrintPageSum, fromTask: true));
            sums.Cells.Add(Exp("reg", "getdata(\"region\")", FormulaType.PrintPageSum, fromTask: true));
            sums.Cells.Add(Exp("psum", "pagesum(\"qty\")", FormulaType.PrintPageSum, fromRows: true));
            report.Sections[SectionType.PrintPageSummary] = sums;
            var footer = new Section();
            // The footer line joins its cells in order: "第", Page() as "%p", then "页". The
            // assertion expects the result followed by two spaces.
            var line = new SectionLine();
            line.Cells.Add(new Cell { Type = "CommonLabel", Caption = "第", Visible = true });
            line.Cells.Add(Exp("p", "Page()", FormulaType.Common));
            line.Cells.Add(new Cell { Type = "CommonLabel", Caption = "页", Visible = true });
            footer.SectionLines.InnerList.Add(line);
            report.Sections[SectionType.PageFooter] = footer;
            return report;
        }

        [Fact]
        public void DataDocument_OneTaskPerGroup_WithHeaderColumnsRowsSumsAndFooter()
        {
            Report2 report = Report();
            var cache = new ClientService();
            // Group A has details 3 and 4 and a GroupBottom row of 7; group B has one detail of 5
            // and a GroupBottom row of 5.
            cache.Put("c1", new[] { Row("A", 3, 2, SectionType.Detail, true), Row("A", 4, 2, SectionType.Detail, true),
                Row("A", 7, 1, SectionType.GroupBottom, false), Row("B", 5, 2, SectionType.Detail, true), Row("B", 5, 1, SectionType.GroupBottom, false) });

            // as U8PrintProvider.Update(false) joins them
            var tasks = (U8PrintTasks)new U8PrintDataProvider(report, cache).PrepareData(false);
            // One composer receives every task's document in turn, so the joined document holds
            // one 任务 element per task, in task order.
            var compose = new ComposeXML(report);
            foreach (U8PrintTask task in tasks)
                compose.insertToDataXML(new XMLDataGenerater().generatePrintDataXML(report, task));
            XDocument data = XDocument.Parse(HelperFunction.convertXMLToString(compose.returnDataXML()));

            var parts = data.Root.Elements("任务").ToList();
            Assert.Equal(2, parts.Count);
            XElement first = parts[0];
            // The header holds the label caption, "%p" for Page(), and 3 from the PrintPageTitle
            // getdata.
            Assert.Equal(new[] { "销售报表", "%p", "3" }, first.Element("表头").Elements("字段").Select(f => f.Value));
            Assert.Equal(new[] { "地区", "数量", "金额@2|单价,金额", "activeText0" }, first.Element("表体").Element("表体头").Elements("单元").Select(c => c.Value));
            // sCellName lists the row cells' source names in column order. The row-sourced pagesum
            // expression is appended after the visible layout columns.
            Assert.Equal(new[] { "region", "qty", "price", "money", "pagesum(\"qty\")" },
                first.Element("表体").Element("表体行").Elements("单元").Select(c => (string)c.Attribute("sCellName")));
            // rows: their values; the page-sum column holds lowest-level rows' values, 0 on sum rows
            Assert.Equal(new[] { "A|3|||3", "A|4|||4", "A|7|||0" },
                first.Element("表体").Elements("表体行").Select(r => string.Join("|", r.Elements("单元").Select(c => c.Value))));
            // First task: group A's sum 7, accumulated 7 and region A; the second task shows B's 5
            // and the accumulated 5 + 7 = 12.
            Assert.Equal(new[] { "7", "7", "A", "[%9%]" }, first.Element("表尾").Elements("字段").Select(f => f.Value));
            Assert.Equal(new[] { "5", "12", "B", "[%9%]" }, parts[1].Element("表尾").Elements("字段").Select(f => f.Value));
            Assert.Equal("第%p页  ", first.Element("页脚").Value);
        }

        [Fact]
        public void DataDocument_WithoutGroupBreaks_OneTask_HiddenSumRowsLeftOut_NoRowsNoTaskValues()
        {
            Report2 report = Report();
            // Clearing HasGroupRelateExpression stops PrepareData from splitting by group, so all
            // four rows fall into one task.
            report.HasGroupRelateExpression = false;
            var cache = new ClientService();
            // Only the two detail rows become body rows; the SubTotalTable and SummaryTable rows
            // are left out of the body. The footer's sum and accumulated sum are both 8, and the
            // region is A from the first row.
            cache.Put("c1", new[] { Row("A", 3, 2, SectionType.Detail, true), Row("A", 3, 1, SectionType.SubTotalTable, false),
                Row("B", 5, 2, SectionType.Detail, true), Row("", 8, 0, SectionType.SummaryTable, false) });
            var tasks = (U8PrintTasks)new U8PrintDataProvider(report, cache).PrepareData(false);
            Assert.Equal(1, tasks.Count);
            XDocument data = new XMLDataGenerater().generatePrintDataXML(report, tasks[0]);
            Assert.Equal(new[] { "A", "B" }, data.Root.Element("表体").Elements("表体行").Select(r => r.Elements("单元").First().Value));
            Assert.Equal(new[] { "8", "8", "A", "[%9%]" }, data.Root.Element("表尾").Elements("字段").Select(f => f.Value));

            // Update prints a report without rows as one empty task: the layout, no task values
            data = new XMLDataGenerater().generatePrintDataXML(report, new U8PrintTask());
            Assert.Equal(new[] { "[%9%]" }, data.Root.Element("表尾").Elements("字段").Select(f => f.Value));
            Assert.Empty(data.Root.Element("表体").Elements("表体行"));
        }

        [Fact]
        public void StyleDocument_PaperAndPrintSettingsFromTheReport()
        {
            // Only paper name, orientation and margins are set; the version "2.0" and print range
            // "全部" come from ComposeXML itself.
            var report = new Report2 { PaperName = "B5", bLandScape = true, PageMargins = new PageMargins { Top = 10, Right = 5, Bottom = 10, Left = 5 } };
            XElement root = new ComposeXML(report).returnStyleXML().Root;
            Assert.Equal("2.0", (string)root.Attribute("版本"));
            Assert.Equal("全部", (string)root.Element("打印设置").Attribute("打印范围"));
            XElement paper = root.Element("纸张设置");
            // The 纸张设置 attributes are checked in order: a paper code, a width and height pair, the
            // margins in top, right, bottom, left order, and the orientation. B5 gives "13" and
            // "1820,2570".
            Assert.Equal(new[] { "13", "1820,2570", "10,5,10,5", "横向" }, paper.Attributes().Select(a => a.Value));

            report.PaperName = "Letter";
            report.bLandScape = false;
            // A fresh composer picks up the changed report; Letter in portrait gives "9" and
            // "2100,2970", and the margins are unchanged.
            paper = new ComposeXML(report).returnStyleXML().Root.Element("纸张设置");
            Assert.Equal(new[] { "9", "2100,2970", "10,5,10,5", "纵向" }, paper.Attributes().Select(a => a.Value));
        }

        [Fact]
        public void DataDocument_ElevenRowTexts_ColumnsInTheOrderOfTheirNumbers()
        {
            Report2 report = Report();
            // Ten more row-sourced expressions make eleven row texts counting pagesum. The extra
            // columns must follow their numbers, so text10 comes after text9 rather than next to
            // text1 as text ordering would place it.
            for (int i = 1; i <= 10; i++)
                report.Sections[SectionType.PrintPageSummary].Cells.Add(Exp("t" + i, "text" + i, FormulaType.PrintPageSum, fromRows: true));
            var cache = new ClientService();
            cache.Put("c1", new[] { Row("A", 3, 2, SectionType.Detail, true) });
            var tasks = (U8PrintTasks)new U8PrintDataProvider(report, cache).PrepareData(false);
            XDocument data = new XMLDataGenerater().generatePrintDataXML(report, tasks[0]);
            // %G numbers are given in this order (pagesum first, then text1..text10), so the row's extra columns follow it
            Assert.Equal(new[] { "pagesum(\"qty\")" }.Concat(Enumerable.Range(1, 10).Select(i => "text" + i)),
                data.Root.Element("表体").Element("表体行").Elements("单元").Skip(4).Select(c => (string)c.Attribute("sCellName")));
        }

        [Fact]
        public void PageSettingArgs_ParseTheConsoleSettings()
        {
            // The first string carries the paper settings and the second the row settings. Paper
            // type "13" maps back to B5, 横向 sets bLandScape, and 固定行数 sets FixedRowsPerPage to 20.
            var args = new PageSettingArgs("纸张类型=\"13\" 页边距=\"10,10,10,10\" 打印方向=\"横向\"", "固定行数=\"20\"");
            Assert.Equal("B5", args.PaperName);
            Assert.True(args.bLandScape);
            Assert.Equal("10,10,10,10", args.PageMargins);
            Assert.Equal(20, args.FixedRowsPerPage);
            XElement setting = XDocument.Parse(args.PageSetting).Root;
            Assert.Equal("2.0", (string)setting.Attribute("版本"));
            // PageSetting puts both strings, joined with no separator, as the text of a version
            // "2.0" root element.
            Assert.Equal("纸张类型=\"13\" 页边距=\"10,10,10,10\" 打印方向=\"横向\"固定行数=\"20\"", setting.Value);

            // With no paper type or row count given, PaperName falls back to A4 and
            // FixedRowsPerPage to 0.
            var portrait = new PageSettingArgs("打印方向=\"纵向\"", "");
            Assert.False(portrait.bLandScape);
            Assert.Equal("A4", portrait.PaperName);
            Assert.Equal(0, portrait.FixedRowsPerPage);
        }

        [Fact]
        public void StoredPageSetting_ReplacesTheAttributesOfMatchingStyleNodes()
        {
            // Update merges Report2.PageSetting into the generated style this way
            XDocument style = XDocument.Parse("<格式 版本=\"2.0\"><表格><表头><字段 关键字=\"title\" 颜色=\"#000000\" 宽=\"508\"/>"
                + "<字段 关键字=\"note\" 宽=\"203\"/></表头><页脚 高=\"51\">第 1 页<!-- 页码 --></页脚></表格></格式>");
            XDocument stored = XDocument.Parse("<格式 版本=\"2.0\"><表格><表头><字段 关键字=\"title\" 颜色=\"#FF0000\"/></表头></表格></格式>");
            // The stored title field matches the style field with the same 关键字, and its attributes
            // replace all of that field's attributes. So 宽="508" is dropped and 颜色 becomes
            // #FF0000. The note field and the 页脚, which have no stored match, keep their
            // attributes.
            HelperFunction.SyncXML(style, stored);
            var fields = style.Root.Element("表格").Element("表头").Elements("字段").ToList();
            Assert.Equal("关键字=\"title\" 颜色=\"#FF0000\"", string.Join(" ", fields[0].Attributes()));
            Assert.Equal("关键字=\"note\" 宽=\"203\"", string.Join(" ", fields[1].Attributes()));
            Assert.Equal("51", (string)style.Root.Element("表格").Element("页脚").Attribute("高"));
        }
    }
}
