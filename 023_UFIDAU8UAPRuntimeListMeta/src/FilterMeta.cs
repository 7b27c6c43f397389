/*
 * Holds a filter set id and an exclude-filter string, and converts them to and from a <FilterSet>
 * element with id and excludefilter attributes, written with separate open and close tags.
 */
using System.Xml.Linq;
using UFIDA.U8.UAP.Runtime.Common;

namespace UFIDA.U8.UAP.Runtime.List.Meta
{
    public class FilterMeta
    {
        private string _filterSetID;
        public string FilterSetID
        {
            get { return _filterSetID; }
            set { _filterSetID = value; }
        }

        public string ExcludeFilter
        {
            get { return _excludeFilter; }
            set { _excludeFilter = value; }
        }

        public FilterMeta()
            : this("") { }

        public FilterMeta(string filterSetid)
            : this(filterSetid, "") { }

        /// <summary>
        /// The constructor below overwrites this initializer, and both other constructors chain to
        /// it, so the value is whatever was passed in, "" by default.
        /// </summary>
        private string _excludeFilter = "";
        public FilterMeta(string filterSetid, string excludeFilter)
        {
            this._filterSetID = filterSetid;
            this._excludeFilter = excludeFilter;
        }

        public string Serialize()
        {
            return
                string.Format("<FilterSet id=\"{0}\" excludefilter=\"{1}\"></FilterSet>", FilterSetID,
                    _excludeFilter);
        }

        public void Deserialize(XElement node)
        {
            if (node == null)
                return;
            this.FilterSetID = node.GetNodeAttribValueToString("id");
            this._excludeFilter = node.GetNodeAttribValueToString("excludefilter");
        }
    }
}
