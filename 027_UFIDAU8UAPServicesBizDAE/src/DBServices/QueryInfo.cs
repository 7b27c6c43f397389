/*
 * Holds one serializable query description: SQL text and its command type, a parameter table, the
 * result table name, and paging choices with page size and index. Every value is set through the
 * public constructor, which also creates an empty parameter table. The properties only store and
 * return values and check nothing.
 */
using System.Runtime.Serialization;

namespace UFIDA.U8.UAP.Services.BizDAE.DBServices
{
    [DataContract]
    [KnownType(typeof(CommandType))]
    [KnownType(typeof(VBHashtable))]
    public class QueryInfo
    {
        private bool _distinct;
        private bool _needPagination;
        private bool _returnPageCount;
        /// <summary>
        /// No range check here; the private constructor stores -1 for both page size and page
        /// index, so values below 1 can reach code that reads them.
        /// </summary>
        private int _pageSize;
        private int _currentPageIndex;
        /// <summary>
        /// The private constructor sets this to "DataTable1".
        /// </summary>
        private string _resultTableName;
        private string _sql;
        private CommandType _commandType;
        private VBHashtable _parameters;

        #region 外部属性定义

        [DataMember]
        public bool Distinct
        {
            get
            {
                return _distinct;
            }
            set
            {
                _distinct = value;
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
                _currentPageIndex = value;
            }
        }
        [DataMember]
        public string ResultTableName
        {
            get
            {
                return _resultTableName;
            }
            set
            {
                _resultTableName = value;
            }
        }
        [DataMember]
        public string Sql
        {
            get
            {
                return _sql;
            }
            set
            {
                _sql = value;
            }
        }
        [DataMember]
        public CommandType CommandType
        {
            get
            {
                return _commandType;
            }
            set
            {
                _commandType = value;
            }
        }
        /// <summary>
        /// Settable and not created on first read like the other VBHashtable properties: the
        /// constructor supplies an empty table, but an assigned null is kept.
        /// </summary>
        [DataMember]
        public VBHashtable Parameters
        {
            get
            {
                return _parameters;
            }
            set
            {
                _parameters = value;
            }
        }

        #endregion

        //构造函数
        private QueryInfo() : this(false, false, false, -1, -1, "DataTable1", "", CommandType.Text) { }
        //构造函数
        public QueryInfo(bool distinct, bool needPagination, bool returnPageCount, int pageSize, int currentPageIndex, string resultTableName, string sql, CommandType commandType)
        {
            Distinct = distinct;
            NeedPagination = needPagination;
            ReturnPageCount = returnPageCount;
            PageSize = pageSize;
            CurrentPageIndex = currentPageIndex;
            ResultTableName = resultTableName;
            Sql = sql;
            // Written to the field directly; the property setter only stores the value, so the
            // result is the same.
            _commandType = commandType;
            // Each instance gets its own empty table, so parameters added to one QueryInfo are not
            // seen by another.
            _parameters = new VBHashtable();
        }
    }
}
