using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace UFIDA.U8.Report.SLElements
{
    /// <summary>
    /// The areas of a report. The data and style writers of the print plug-in name some areas
    /// differently; each area is one value under both names.
    /// </summary>
    public enum SectionType
    {
        ReportHeader,
        PageHeader,
        Header = PageHeader,
        PageTitle,
        TableHeader = PageTitle,
        Detail,
        PageFooter,
        Footer = PageFooter,
        PrintPageTitle,
        /// <summary>The block printed at the end of each printed page (表尾), with the page's sums.</summary>
        PrintPageSummary,
        PrintPageFooter = PrintPageSummary,
        PageEnd = PrintPageSummary,
        GroupBottom,
        SubTotalTable,
        SummaryTable
    }

    public class Section
    {
        private readonly Cells cells = new Cells();
        private readonly SectionLines sectionLines = new SectionLines();
        // Kept as ARGB so that the model itself loads without the WPF colour type.
        private uint borderColor = 0xFF000000;

        public Cells Cells
        {
            get { return cells; }
        }

        /// <summary>Text lines designed for a page header or footer; empty when it has none.</summary>
        public SectionLines SectionLines
        {
            get { return sectionLines; }
        }

        public Color BorderColor
        {
            get { return Color.FromArgb((byte)(borderColor >> 24), (byte)(borderColor >> 16), (byte)(borderColor >> 8), (byte)borderColor); }
            set { borderColor = ((uint)value.A << 24) | ((uint)value.R << 16) | ((uint)value.G << 8) | value.B; }
        }
    }

    public class SectionLines
    {
        private readonly List<SectionLine> innerList = new List<SectionLine>();

        public List<SectionLine> InnerList
        {
            get { return innerList; }
        }

        public int Count
        {
            get { return innerList.Count; }
        }
    }

    public class SectionLine
    {
        private readonly Cells cells = new Cells();

        public Cells Cells
        {
            get { return cells; }
        }
    }

    /// <summary>One horizontal row of a section's cells.</summary>
    public class Row
    {
        private readonly Cells cells = new Cells();

        public Cells Cells
        {
            get { return cells; }
        }

        /// <summary>From the row's top to the next row's top; for the last row, to its lowest cell bottom.</summary>
        public int Height { get; set; }
    }

    /// <summary>A section's cells grouped into horizontal rows, top to bottom.</summary>
    public class Rows : List<Row>
    {
        /// <summary>
        /// Adds the section's cells as rows: cells whose tops lie within a row's band (its top to
        /// the lowest bottom of its cells) join that row. A null section adds nothing.
        /// </summary>
        public void AppendFrom(Section section)
        {
            if (section == null)
                return;
            List<Row> added = new List<Row>();
            List<int> tops = new List<int>();
            int bottom = 0;
            foreach (Cell cell in section.Cells.OrderBy(c => c.Y).ThenBy(c => c.X))
            {
                if (added.Count == 0 || cell.Y >= bottom)
                {
                    added.Add(new Row());
                    tops.Add(cell.Y);
                    bottom = cell.Y;
                }
                added[added.Count - 1].Cells.Add(cell);
                if (cell.Y + cell.Height > bottom)
                    bottom = cell.Y + cell.Height;
            }
            for (int i = 0; i < added.Count; i++)
                added[i].Height = (i + 1 < added.Count ? tops[i + 1] : bottom) - tops[i];
            AddRange(added);
        }
    }
}
