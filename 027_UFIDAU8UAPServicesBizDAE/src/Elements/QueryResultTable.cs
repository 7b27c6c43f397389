/*
 * Presents a query's result columns as a Table whose element is named ResultTable and whose
 * IXmlFormatter state is taken from the owning QuerySetting. The XPath comes from the query, and
 * the secondary-development items, project number and include flag are read and written straight
 * through to it. Because the class lists IXmlFormatter again, Table code that casts this to
 * IXmlFormatter reaches these implementations. Table serialization and column loading therefore
 * run against the query's state. ERQueryResultTable changes only which column type is created.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    /// <summary>查询结果表</summary>
    [DataContract]
    [KnownType(typeof(List<SecDevItem>))]
    public class QueryResultTable : Table, IXmlFormatter
    {
        /// <summary>父元素</summary>
        private QuerySetting _query;

        IXmlFormatter IXmlFormatter.Owner
        {
            get { return _query;}
            // The owner is fixed to the query given at construction, so assigning it throws.
            set { throw new NotSupportedException("Error QueryResultTable Owner.Set Invoke!"); }
        }

        [DataMember]
        string IXmlFormatter.XPath
        {
            get { return _query.GetTableXPath();}
            // The XPath is derived from the query on every read, so assigning it throws.
            set { throw new NotSupportedException("QueryResultTable::IXmlFormatter.XPath.Set"); }
        }

        [DataMember]
        List<SecDevItem> IXmlFormatter.SecDevItems
        {
            get { return ((IXmlFormatter)_query).SecDevItems; }
            set { ((IXmlFormatter)_query).SecDevItems = value; }
        }

        [DataMember]
        string IXmlFormatter.SecDevProjectNo
        {
            get { return ((IXmlFormatter)_query).SecDevProjectNo; }
            set { ((IXmlFormatter)_query).SecDevProjectNo = value; }
        }

        [DataMember]
        bool IXmlFormatter.IncludeSecDevInfo
        {
            get { return ((IXmlFormatter)_query).IncludeSecDevInfo; }
            // Any assignment sets the query's flag to the value passed in.
            set { ((IXmlFormatter)_query).IncludeSecDevInfo = value; }
        }

        #region 构造函数
        /// <summary>构造一个匿名的查询结果表</summary>        
        /// <param name="query">QuerySetting类对象实例</param>
        internal QueryResultTable(QuerySetting query) : this("", "", query) { }


        /// <summary>构造一个指定名称和描述的查询结果表</summary>
        /// <param name="name">查询结果表名称</param>
        /// <param name="description">查询结果表描述</param>
        /// <param name="query">QuerySetting类对象实例</param>        
        internal QueryResultTable(string name, string description, QuerySetting query) : base(name, description) { _query = query; }
        #endregion

        /// <summary>获取XML节点名称</summary>
        protected override string GetXmlElementName()
        {
            return "ResultTable";
        }

        protected override TableColumn GetNewColumn()
        {
            return new QueryResultColumn();
        }

        protected override string GetColumnXPath()
        {
            // Column paths hang off the table path: if GetTableXPath returns "/Q/ResultTable",
            // columns use "/Q/ResultTable/Column".
            return ((IXmlFormatter)this).XPath + "/Column";
        }
    }

    /// <summary>ExpertReport查询结果表</summary>
    [DataContract]
    public class ERQueryResultTable : QueryResultTable
    {
        #region 构造函数
        internal ERQueryResultTable(QuerySetting query)
            : base(query) { }

        internal ERQueryResultTable(string name, string description, QuerySetting query)
            : base(name, description, query) { }
        #endregion

        /// <summary>
        /// The only difference from the base result table is the column class created while
        /// loading.
        /// </summary>
        protected override TableColumn GetNewColumn()
        {
            return new ERQueryResultColumn();
        }
    }
}
