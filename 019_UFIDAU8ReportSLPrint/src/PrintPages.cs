using System;
using System.Collections.Generic;
using UFIDA.U8.Report.SLElements;

namespace UFIDA.U8.Report.SLPrint
{
    /// <summary>
    /// The pages of a print run as its rows are read: the keys its dynamic values need
    /// (getdata("key") from the first row of a page, groupsum/groupaccsum("key") summed over the
    /// lowest-level rows of a group / of everything up to the group's end), and the page and
    /// group breaks. A group break raises OnGroupEvent with the page that ends and the one that
    /// begins; a fixed-row page break begins a page of the same group.
    /// </summary>
    public class PrintPages
    {
        private readonly List<PrintPage> _pages = new List<PrintPage>();
        private PrintPage _current;
        private List<String> _getdatakeys;
        private List<String> _groupsumkeys;

        public event GroupEventHanlder OnGroupEvent;

        /// <summary>页码从1开始</summary>
        public PrintPage this[int index]
        {
            get { return _pages[index - 1]; }
        }

        /// <summary>Keys of the getdata("key") values; null when no cell asks for one.</summary>
        public IEnumerable<String> GetDataKeys
        {
            get { return _getdatakeys; }
        }

        /// <summary>Keys of the groupsum/groupaccsum("key") values; null when no cell asks for one.</summary>
        public IEnumerable<String> GroupSumKeys
        {
            get { return _groupsumkeys; }
        }

        /// <summary>Registers the key of an expression cell whose formula is getdata, groupsum or groupaccsum.</summary>
        public void AddAKey(Cell cell)
        {
            Expression expression = cell as Expression;
            if (expression == null || expression.Formula == null || expression.Formula.FormulaExpression == null)
                return;
            String text = expression.Formula.FormulaExpression.Trim();
            String lower = text.ToLower();
            int open = text.IndexOf('"');
            int close = open < 0 ? -1 : text.IndexOf('"', open + 1);
            if (close < 0)
                return;
            String key = text.Substring(open + 1, close - open - 1);
            if (lower.StartsWith("getdata("))
                AddKey(ref _getdatakeys, key);
            else if (lower.StartsWith("groupsum(") || lower.StartsWith("groupaccsum("))
                AddKey(ref _groupsumkeys, key);
        }

        private static void AddKey(ref List<String> keys, String key)
        {
            if (keys == null)
                keys = new List<String>();
            if (!keys.Contains(key))
                keys.Add(key);
        }

        /// <summary>Adds a row to the current page.</summary>
        public void HandleARow(SemiRow row)
        {
            _current.Add(row);
        }

        /// <summary>
        /// Ends the current group and begins a new one with the row; a null row only ends the
        /// current one.
        /// </summary>
        public void OnGroup(SemiRow row)
        {
            PrintPage oldpage = _current;
            PrintPage newpage = null;
            if (row != null)
            {
                newpage = new PrintPage(this, null, oldpage);
                _pages.Add(newpage);
                newpage.Add(row);
            }
            _current = newpage;
            if (OnGroupEvent != null)
                OnGroupEvent(oldpage, newpage);
        }

        /// <summary>Begins a new page of the current group with the row.</summary>
        public void OnPage(SemiRow row)
        {
            PrintPage newpage = new PrintPage(this, _current, _current);
            _pages.Add(newpage);
            newpage.Add(row);
            _current = newpage;
        }
    }

    /// <summary>One printed page: its first row and the sums of the group and the run so far.</summary>
    public class PrintPage
    {
        private readonly PrintPages _pages;
        private SemiRow _firstrow;
        private readonly Dictionary<String, Decimal> _groupsums = new Dictionary<String, Decimal>();
        private readonly Dictionary<String, Decimal> _accsums = new Dictionary<String, Decimal>();

        /// <param name="groupof">the previous page of the same group (sums go on), or null</param>
        /// <param name="after">the page before this one (accumulated sums go on), or null</param>
        internal PrintPage(PrintPages pages, PrintPage groupof, PrintPage after)
        {
            _pages = pages;
            if (groupof != null)
                foreach (KeyValuePair<String, Decimal> sum in groupof._groupsums)
                    _groupsums[sum.Key] = sum.Value;
            if (after != null)
                foreach (KeyValuePair<String, Decimal> sum in after._accsums)
                    _accsums[sum.Key] = sum.Value;
        }

        internal void Add(SemiRow row)
        {
            if (_firstrow == null)
                _firstrow = row;
            if (!row.bMinorLevel || _pages.GroupSumKeys == null)
                return;
            foreach (String key in _pages.GroupSumKeys)
            {
                Decimal value;
                if (!row.Contains(key) || row[key] == null
                    || !Decimal.TryParse(Convert.ToString(row[key], System.Globalization.CultureInfo.InvariantCulture),
                        System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out value))
                    continue;
                _groupsums[key] = GetSum(_groupsums, key) + value;
                _accsums[key] = GetSum(_accsums, key) + value;
            }
        }

        private static Decimal GetSum(Dictionary<String, Decimal> sums, String key)
        {
            Decimal sum;
            return sums.TryGetValue(key, out sum) ? sum : 0m;
        }

        /// <summary>The value of the column in the page's first row, or null.</summary>
        public Object GetData(String key)
        {
            return _firstrow != null && _firstrow.Contains(key) ? _firstrow[key] : null;
        }

        /// <summary>The column's sum over the group's lowest-level rows up to this page's end.</summary>
        public Object GetGroupSum(String key)
        {
            return GetSum(_groupsums, key);
        }

        /// <summary>The column's sum over all lowest-level rows up to this page's end.</summary>
        public Object GetGroupAccSum(String key)
        {
            return GetSum(_accsums, key);
        }
    }
}
