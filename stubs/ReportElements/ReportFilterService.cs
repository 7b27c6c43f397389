// Stand-in for the report engine's custom data-source contract (UFIDA.U8.UAP.Services.ReportFilterService),
// part of the report engine host that is not in the repository: what a report plug-in is handed.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UFIDA.U8.UAP.Services.ReportFilterService
{
    /// <summary>A report's custom data source: fills the temp table the engine names.</summary>
    public interface IGetSql
    {
        void GetSql(IFilterArgs e);
    }

    public interface IFilterArgs
    {
        CustomDataSource DataSource { get; }
        object Login { get; }
        FilterSrv FltSrv { get; }
        Hashtable Args { get; }
    }

    public enum CustomDataSourceTypeEnum
    {
        Table,
        TemplateTable,
        StoredProcedure,
        StoredProc = StoredProcedure,
        SP = StoredProcedure
    }

    [Serializable]
    public class CustomDataSource
    {
        /// <summary>The WHERE text of the user's filter.</summary>
        public string FilterString { get; set; }
        /// <summary>The temp table the data source fills (tempdb..name).</summary>
        public string SQL { get; set; }
        public CustomDataSourceTypeEnum Type { get; set; }
    }

    [Serializable]
    public class FilterItem
    {
        public string Value1 { get; set; }
        public string Value2 { get; set; }
    }

    /// <summary>The user's filter values by key (the engine hands keys in lower case).</summary>
    [Serializable]
    public class FilterSrv
    {
        private readonly Dictionary<string, object> innerlist = new Dictionary<string, object>();

        public ICollection Keys { get { return innerlist.Keys; } }

        /// <summary>The item of a key, null when the filter has no such key.</summary>
        public FilterItem this[string key]
        {
            get
            {
                object item;
                return innerlist.TryGetValue(key, out item) ? (FilterItem)item : null;
            }
        }

        /// <summary>Adds a key's values; an empty value is "".</summary>
        public void Add(string key, string value1, string value2)
        {
            innerlist[key.ToLower()] = new FilterItem { Value1 = value1 ?? "", Value2 = value2 ?? "" };
        }

        public bool Contains(string key)
        {
            return innerlist.ContainsKey(key);
        }

        public string GetValue1(string key)
        {
            FilterItem item = this[key];
            return item == null ? null : item.Value1;
        }
    }

    /// <summary>What the engine hands a report's data source.</summary>
    [Serializable]
    public class FilterArgs : IFilterArgs
    {
        private readonly Hashtable args = new Hashtable();

        public FilterArgs(CustomDataSource dataSource, object login, FilterSrv fltSrv)
        {
            DataSource = dataSource;
            Login = login;
            FltSrv = fltSrv;
        }

        public CustomDataSource DataSource { get; private set; }
        public object Login { get; private set; }
        public FilterSrv FltSrv { get; private set; }
        public Hashtable Args { get { return args; } }
    }
}
