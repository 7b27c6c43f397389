using System.Collections.Generic;

namespace UFIDA.U8.Report.SLElements
{
    /// <summary>
    /// A result row of a report: its values by column name, its level (0 the grand total, then
    /// the group levels), the area it prints in, and whether it is a row of the lowest level
    /// shown (the rows that page and group sums add up).
    /// </summary>
    public class SemiRow
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public object this[string name]
        {
            get { return values[name]; }
            set { values[name] = value; }
        }

        public bool Contains(string name)
        {
            return values.ContainsKey(name);
        }

        public int Level { get; set; }
        public SectionType SectionType { get; set; }
        public bool bMinorLevel { get; set; }
    }

    public class SemiRows : List<SemiRow>
    {
    }
}
