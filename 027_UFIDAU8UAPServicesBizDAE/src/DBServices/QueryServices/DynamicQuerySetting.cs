/*
 * Describes a query either by its SQL pieces (select, where, order by, group by, having) or by a
 * whole SQL script, plus paging, a top count, row-level permission entries and child-query
 * temporary tables. GetCacheStr turns the SQL pieces, the script and the temp-table definitions
 * into a SHA-1 Base64 key and keeps it until a string setter receives a different value, which
 * clears it. "UNCHANGE" is the default for each SQL piece. The constructors go through the
 * property setters, so the page-size and page-index checks apply to them too.
 */
using System;
using System.Text;
using System.Runtime.Serialization;
using UFIDA.U8.UAP.Services.BizDAE.Elements;

namespace UFIDA.U8.UAP.Services.BizDAE.DBServices.QueryServices
{
    [DataContract]
    [KnownType(typeof(VBHashtable))]
    [KnownType(typeof(VBArrayList))]
    public class DynamicQuerySetting
    {
        #region 类内部变量

        private string _queryName;

        private string _selectPart;

        private string _wherePart;

        private string _orderByPart;

        private string _havingPart;
        
        private string _groupByPart;

        private string _sqlScript;

        private int _topNum;

        /// <summary>
        /// Cached key from GetCacheStr; an empty string means it must be recomputed.
        /// </summary>
        private string _cacheStr;
        
        private bool _needPagination;

        private bool _returnPageCount;

        private int _pageSize;

        private int _currentPageIndex;

        //存放子查询用的临时表信息（表名，对应的表定义语句）
        private VBHashtable _childQueryTmpTables;

        //行级权限信息集合
        private VBArrayList _rowAuthInfos;

        #endregion

        #region 类外部属性定义

        /// <summary>
        /// Created on first read so it is non-null even when no constructor ran, as after
        /// deserialization.
        /// </summary>
        [DataMember]
        public VBArrayList RowAuthInfos
        {
            get
            {
                if (_rowAuthInfos == null) _rowAuthInfos = new VBArrayList();

                return _rowAuthInfos;
            }
        }

        #region 不建议的做法
        [DataMember]
        public VBHashtable ChildQueryTmpTables
        {
            get
            {
                if (_childQueryTmpTables == null) _childQueryTmpTables = new VBHashtable();

                return _childQueryTmpTables;
            }
        }
        #endregion

        #region 对应SQL语句结构的属性定义-V521版本主要存放于此

        [DataMember]
        public string QueryName
        {
            get
            {
                return _queryName;
            }
            set
            {
                // An equal value returns early and keeps the cached key; any different value, null
                // included, clears it so the next GetCacheStr recomputes.
                if (_queryName == value) return;
                _queryName = value;
                _cacheStr = "";
            }
        }

        [DataMember]
        public string SelectPart
        {
            get
            {
                return _selectPart;
            }
            set
            {
                if (_selectPart == value) return;
                _selectPart = value;
                _cacheStr = "";
            }
        }

        [DataMember]
        public string WherePart
        {
            get
            {
                return _wherePart;
            }
            set
            {
                if (_wherePart == value) return;
                _wherePart = value;
                _cacheStr = "";
            }
        }
        [DataMember]
        public string OrderByPart
        {
            get
            {
                return _orderByPart;
            }
            set
            {
                if (_orderByPart == value) return;
                _orderByPart = value;
                _cacheStr = "";
            }
        }
        [DataMember]
        public string HavingPart
        {
            get
            {
                return _havingPart;
            }
            set
            {
                if (_havingPart == value) return;
                _havingPart = value;
                _cacheStr = "";
            }
        }

        [DataMember]
        public string GroupByPart
        {
            get
            {
                return _groupByPart;
            }
            set
            {
                if (_groupByPart == value) return;
                _groupByPart = value;
                _cacheStr = "";
            }
        }

        #endregion

        [DataMember]
        public string SqlScript
        {
            get
            {
                return _sqlScript;
            }
            set
            {
                if (_sqlScript == value) return;
                _sqlScript = value;
                _cacheStr = "";
            }
        }

        /// <summary>
        /// TopNum, NeedPagination and ReturnPageCount leave the cached key alone, since GetCacheStr
        /// does not hash them.
        /// </summary>
        [DataMember]
        public int TopNum
        {
            get
            {
                return _topNum;
            }
            set
            {
                _topNum = value;
            }
        }



        [DataMember]
        public bool NeedPagination
        {
            get
            {
                return _needPagination;
            }
            set
            {
                _needPagination = value;
            }
        }
        [DataMember]
        public bool ReturnPageCount
        {
            get
            {
                return _returnPageCount;
            }
            set
            {
                _returnPageCount = value;
            }
        }
        [DataMember]
        public int PageSize
        {
            get
            {
                return _pageSize;
            }
            set
            {
                // Zero or negative sizes throw; the parameterless constructor uses 30.
                if (value <= 0) throw new Exception("PageSize must bigger than 0 !");
                _pageSize = value;
            }
        }
        [DataMember]
        public int CurrentPageIndex
        {
            get
            {
                return _currentPageIndex;
            }
            set
            {
                // Page numbers start at 1; 0 or below throws, so a zero-based index passed in
                // raises an exception.
                if (value <= 0) throw new Exception("CurrentPageIndex must bigger than 0 !");
                _currentPageIndex = value;
            }
        }

        #endregion

        #region 类外部属性定义

        /// <summary>
        /// Instance and static forms return the same text; the constructors use S_UNCHANGE because
        /// a constructor initializer cannot reference instance members.
        /// </summary>
        public string UNCHANGE
        {
            get
            {
                return "UNCHANGE";
            }
        }
        public static string S_UNCHANGE
        {
            get
            {
                return "UNCHANGE";
            }
        }
        #endregion

        #region 构造函数定义

        /// <summary>
        /// Defaults: empty query name, every SQL piece "UNCHANGE", no paging, page 1, 30 rows per
        /// page.
        /// </summary>
        public DynamicQuerySetting():this("",S_UNCHANGE,S_UNCHANGE,S_UNCHANGE,S_UNCHANGE,S_UNCHANGE,false,false,1,30)
        {
        }

        public DynamicQuerySetting(string queryName,string selectPart, string wherePart, string orderByPart, string groupByPart, string havingPart, bool needPagination, bool returnPageCount, int currentPageIndex, int pageSize)
        {
            QueryName = queryName;
            SelectPart = selectPart;
            WherePart = wherePart;
            OrderByPart = orderByPart;
            GroupByPart = groupByPart;
            HavingPart = havingPart;

            TopNum = -1;
            // Needed because a setter given a value equal to its field's starting null returns
            // before clearing the cache, which would leave _cacheStr null and make Trim in
            // GetCacheStr throw.
            _cacheStr = "";
            NeedPagination = needPagination;
            ReturnPageCount = returnPageCount;
            CurrentPageIndex = currentPageIndex;
            PageSize = pageSize;
            _rowAuthInfos = new VBArrayList();
            _childQueryTmpTables = new VBHashtable();
        }

        /// <summary>
        /// 基于最初的SQLScriptID/SQLScript/存储过程连接方式配置DSA的查询器
        /// </summary>
        /// <param name="sqlScript">不指定查询则则为:"UNCHANGE"：使用实体配置的查询，特别提供不改变查询模型设置，仅改变分页设置以及行级权限或权限过滤</param>
        /// <param name="needPagination"></param>
        /// <param name="returnPageCount"></param>
        /// <param name="currentPageIndex"></param>
        /// <param name="pageSize"></param>
        public DynamicQuerySetting(string sqlScript, bool needPagination, bool returnPageCount, int currentPageIndex, int pageSize)
            : this("", S_UNCHANGE, S_UNCHANGE, S_UNCHANGE, S_UNCHANGE, S_UNCHANGE, needPagination, returnPageCount,currentPageIndex,pageSize)
        {
            // Assigned after the chained constructor runs, so only the script differs from the
            // defaults, and the setter clears the cached key.
            SqlScript = sqlScript;
        }

        #endregion

        #region 缓存关键字处理

        /// <summary>
        /// V520以前的版本尽量使用SQLScriptID方式抽取数据时设置，针对实体抽取无效
        /// </summary>
        /// <returns></returns>
        public string GetCacheStr()
        {
            // Returns the stored key when present; a whitespace-only value counts as absent.
            if (_cacheStr.Trim() != "") return _cacheStr;

            // Trimmed, lowercased parts make the key ignore case and outer spaces, and a null part
            // prints as empty. E.g. QueryName " Q1 ", SelectPart "A,B", SqlScript null and the
            // rest "UNCHANGE" give
            // "QueryName:q1;Select:a,b;Where:unchange;OrderBy:unchange;Sql:;Having:unchange;GroupBy:unchange".
            string message = string.Format("QueryName:{0};Select:{1};Where:{2};OrderBy:{3};Sql:{4};Having:{5};GroupBy:{6}", LowerTrimString(QueryName), LowerTrimString(SelectPart), LowerTrimString(WherePart), LowerTrimString(OrderByPart), LowerTrimString(SqlScript), LowerTrimString(HavingPart), LowerTrimString(GroupByPart));

            // Each temp-table definition is appended after ";", so a changed definition gives a
            // different key; every value must be a string or the cast throws InvalidCastException.
            foreach (string cqsql in ChildQueryTmpTables.Values)
            {
                message = string.Format("{0};{1}", message, cqsql);
            }

            // The UTF-16 bytes go through SHA-1, giving 20 bytes, which Base64 writes as a
            // 28-character string.
            UnicodeEncoding ByteConverter = new UnicodeEncoding();
            Byte[] DataToHash = ByteConverter.GetBytes(message);  //把内容转换成字节组
            System.Security.Cryptography.SHA1 SHA = new System.Security.Cryptography.SHA1Managed();
            Byte[] HashedBytes = SHA.ComputeHash(DataToHash);    //计算哈希
            _cacheStr = Convert.ToBase64String(HashedBytes);     //返回哈希后的内容
            return _cacheStr;
        }

        /// <summary>
        /// Null passes through unchanged, and string.Format then prints it as empty.
        /// </summary>
        private string LowerTrimString(string message)
        {
            if (message == null) return null;

            return message.Trim().ToLower();
        }

        #endregion

        /// <summary>
        /// Copies the query, paging and top values through the setters, but assigns the same
        /// RowAuthInfos and ChildQueryTmpTables objects, so entries added through either copy
        /// appear in both. The cached key is not copied; the clone computes its own on first
        /// GetCacheStr.
        /// </summary>
        public DynamicQuerySetting Clone()
        {
            DynamicQuerySetting result = new DynamicQuerySetting();
            result.QueryName = this.QueryName;
            result.SelectPart = this.SelectPart;
            result.WherePart = this.WherePart;
            result.GroupByPart = this.GroupByPart;
            result.OrderByPart = this.OrderByPart;
            result.HavingPart = this.HavingPart;
            result.SqlScript = this.SqlScript;
            result.NeedPagination = this.NeedPagination;
            result.ReturnPageCount = this.ReturnPageCount;
            result.CurrentPageIndex = this.CurrentPageIndex;
            result.PageSize = this.PageSize;
            result.TopNum = this.TopNum;
            result._rowAuthInfos= this.RowAuthInfos;
            result._childQueryTmpTables = this.ChildQueryTmpTables;
            return result;
        }
    }

}
