using System.Collections;
using System.Collections.Generic;

namespace UFIDA.U8.Report.SLElements
{
    /// <summary>The filter a report ran with: the filter service's items and its arguments.</summary>
    public class FilterArgs
    {
        private FilterSrv fltSrv = new FilterSrv();
        private readonly Hashtable args = new Hashtable();

        public FilterSrv FltSrv
        {
            get { return fltSrv; }
            set { fltSrv = value; }
        }

        /// <summary>Named arguments; "filterxml" holds the filter definition (fieldname, caption).</summary>
        public Hashtable Args
        {
            get { return args; }
        }
    }

    public class FilterSrv
    {
        private readonly Dictionary<string, object> innerlist = new Dictionary<string, object>();

        /// <summary>The filter's items (FilterItem) by key.</summary>
        public Dictionary<string, object> Innerlist
        {
            get { return innerlist; }
        }
    }

    /// <summary>One filter condition: a value, or a range from Value1 to Value2.</summary>
    public class FilterItem
    {
        public string Key { get; set; }
        public string Value1 { get; set; }
        public string Value2 { get; set; }
        public bool HasSecondValue { get; set; }
    }
}
