/*
 * Extends the call result with three tables for query output: page counts, row counts, and SQL
 * scripts returned for later execution. They are created in the constructor and again on first
 * read if missing. QueryRequest hands back the original request typed as QueryRequest.
 */
using System.Runtime.Serialization;
using UFIDA.U8.UAP.Services.BizDAE.Elements;

namespace UFIDA.U8.UAP.Services.BizDAE.DBServices.QueryServices
{
    /// <summary>
    /// KnownType lets SQLScript objects stored as values in SqlScripts be serialized and read back.
    /// </summary>
    [DataContract]
    [KnownType(typeof(VBHashtable))]
    [KnownType(typeof(SQLScript))]
    [KnownType(typeof(QueryRequest))]
    public class QueryResponse : FunctionResponse, IQueryResponse
    {
        #region 内部变量定义

        //记录总页数的集合
        private VBHashtable _htPageCounts;

        //行数集合
        private VBHashtable _htRowCounts;

        //Script集合
        private VBHashtable _htSqlScripts;

        #endregion

        #region 外部属性定义

        //记录总页数的集合
        [DataMember]
        public VBHashtable PageCounts
        {
            get
            {
                if (_htPageCounts == null)
                {
                    _htPageCounts = new VBHashtable();
                }
                return _htPageCounts;
            }
        }
        //行数集合
        [DataMember]
        public VBHashtable RowCounts
        {
            get
            {
                if (_htRowCounts == null)
                {
                    _htRowCounts = new VBHashtable();
                }
                return _htRowCounts;
            }
        }
        //Script集合——用于回发执行的Sql脚本
        [DataMember]
        public VBHashtable SqlScripts
        {
            get
            {
                if (_htSqlScripts == null)
                {
                    _htSqlScripts = new VBHashtable();
                }
                return _htSqlScripts;
            }
        }

        public QueryRequest QueryRequest
        {
            get
            {
                // Uses as, so it returns null instead of throwing when Request is null or a plain
                // FunctionRequest.
                return Request as QueryRequest;
            }
        }
        #endregion

        #region 构造函数

        public QueryResponse(QueryRequest request)
            : base(request)
        {
            _htPageCounts = new VBHashtable();
            _htRowCounts = new VBHashtable();
            _htSqlScripts = new VBHashtable();
        }

        #endregion


    }
}
