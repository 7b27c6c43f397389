using System.Collections.Generic;

namespace UFIDA.U8.Report.SLElements
{
    /// <summary>
    /// A report's layout as the client holds it: its sections, paper and print options, and the
    /// server cache that holds its result rows.
    /// </summary>
    public class Report2
    {
        private readonly Sections sections = new Sections();
        private PageMargins pageMargins = new PageMargins();
        private PrintOption printOption = new PrintOption();

        public Sections Sections
        {
            get { return sections; }
        }

        public PageMargins PageMargins
        {
            get { return pageMargins; }
            set { pageMargins = value; }
        }

        public PrintOption PrintOption
        {
            get { return printOption; }
            set { printOption = value; }
        }

        /// <summary>Paper name, e.g. "A4"; the print code reads the A2-A5, B4, B5 tokens in it.</summary>
        public string PaperName { get; set; }

        public bool bLandScape { get; set; }

        /// <summary>Page settings stored with the report (a style document, 格式), or empty.</summary>
        public string PageSetting { get; set; }

        public int GroupLevels { get; set; }

        public bool HasGroupRelateExpression { get; set; }

        public bool bShowDetail { get; set; }

        public bool bPageByGroup { get; set; }

        public bool bShowSubTotal { get; set; }

        public bool bShowSummary { get; set; }

        /// <summary>Number of result rows in the server cache.</summary>
        public int RowsCount { get; set; }

        /// <summary>Key of the report's result rows in the server cache.</summary>
        public string CacheID { get; set; }

        /// <summary>Rows printed per page; 0 lets the rows flow.</summary>
        public int FixedRowsPerPage
        {
            get { return printOption.FixedRowsPerPage; }
        }
    }

    /// <summary>The report's sections by type; a type the report lacks gives null.</summary>
    public class Sections
    {
        private readonly Dictionary<SectionType, Section> sections = new Dictionary<SectionType, Section>();

        public Section this[SectionType type]
        {
            get
            {
                Section section;
                return sections.TryGetValue(type, out section) ? section : null;
            }
            set { sections[type] = value; }
        }
    }

    public class PageMargins
    {
        public int Top { get; set; }
        public int Right { get; set; }
        public int Bottom { get; set; }
        public int Left { get; set; }
    }

    public class PrintOption
    {
        public int FixedRowsPerPage { get; set; }
    }

    public class ReportContext
    {
        /// <summary>"zh-cn", "en-us" or "zh-tw".</summary>
        public string LoginCulture { get; set; }
    }

    public enum ShowStyle
    {
        Order
    }
}
