using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace UFIDA.U8.Report.SLElements
{
    /// <summary>
    /// A cell of a report section. Type names its kind: "Label", "SuperLabel", "Expression",
    /// "CommonLabel" or "Image". Positions and sizes are in layout units.
    /// </summary>
    public class Cell
    {
        private BorderSide borderSide = new BorderSide();
        // Kept as ARGB so that the model itself loads without the WPF colour type.
        private uint forecolor = 0xFF000000;

        public string Type { get; set; }
        public string Name { get; set; }
        public string Caption { get; set; }
        public bool Visible { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public U8ContentAlignment Captionalign { get; set; }
        public U8Font ClientFont { get; set; }

        public BorderSide BorderSide
        {
            get { return borderSide; }
            set { borderSide = value; }
        }

        public Color Forecolor
        {
            get { return Color.FromArgb((byte)(forecolor >> 24), (byte)(forecolor >> 16), (byte)(forecolor >> 8), (byte)forecolor); }
            set { forecolor = ((uint)value.A << 24) | ((uint)value.R << 16) | ((uint)value.G << 8) | value.B; }
        }
    }

    public class Cells : List<Cell>
    {
        /// <summary>Sorts the cells in place from left to right, then top to bottom.</summary>
        public void SortByPositon()
        {
            List<Cell> sorted = this.OrderBy(c => c.X).ThenBy(c => c.Y).ToList();
            Clear();
            AddRange(sorted);
        }
    }

    public class Label : Cell
    {
        public Label()
        {
            Type = "Label";
        }
    }

    /// <summary>A column header spanning the labels of the columns under it.</summary>
    public class SuperLabel : Cell
    {
        private readonly List<Label> labels = new List<Label>();

        public SuperLabel()
        {
            Type = "SuperLabel";
        }

        public List<Label> Labels
        {
            get { return labels; }
        }
    }

    /// <summary>
    /// A cell showing a formula's value. bGetValueFromTask: the value is one the print task
    /// collects (getdata/groupsum/groupaccsum); bGetValueFromSemiRow: it comes from the rows
    /// (page sums).
    /// </summary>
    public class Expression : Cell
    {
        private Formula formula = new Formula();

        public Expression()
        {
            Type = "Expression";
        }

        public Formula Formula
        {
            get { return formula; }
            set { formula = value; }
        }

        public bool bGetValueFromTask { get; set; }
        public bool bGetValueFromSemiRow { get; set; }
    }

    public class Formula
    {
        public FormulaType Type { get; set; }
        public string FormulaExpression { get; set; }
    }

    public enum FormulaType
    {
        Common,
        DateTime,
        PrintPageSum
    }

    public class U8Font
    {
        public string Name { get; set; }
        public double Size { get; set; }
        public bool Bold { get; set; }
        public bool Underline { get; set; }
        public bool Italic { get; set; }
    }

    public enum U8ContentAlignment
    {
        TopLeft,
        TopCenter,
        TopRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        BottomLeft,
        BottomCenter,
        BottomRight
    }

    public class BorderSide
    {
        public bool Top { get; set; }
        public bool Right { get; set; }
        public bool Bottom { get; set; }
        public bool Left { get; set; }
    }
}
