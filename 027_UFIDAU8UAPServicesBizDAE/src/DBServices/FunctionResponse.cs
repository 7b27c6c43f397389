/*
 * Carries the result of one call: a return-value table, an extended-info table and the
 * FunctionRequest it answers. The tables are created in the constructor and again on first read if
 * missing, so readers never get null for them.
 */
using System.Runtime.Serialization;
using UFIDA.U8.UAP.Services.BizDAE.DBServices.QueryServices;

namespace UFIDA.U8.UAP.Services.BizDAE.DBServices
{
    /// <summary>
    /// These KnownType entries let request, response and query types travel as object values inside
    /// the VBHashtable members.
    /// </summary>
    [DataContract]
    [KnownType(typeof(QueryRequest))]
    [KnownType(typeof(QueryResponse))]
    [KnownType(typeof(FunctionRequest))]
    [KnownType(typeof(QueryInfo))]
    [KnownType(typeof(VBHashtable))]
    public class FunctionResponse: IFunctionResponse
    {
        #region 内部变量定义
        private VBHashtable _returnInfos;

        private VBHashtable _extendedInfos;

        private FunctionRequest _request;

        #endregion

        #region 外部属性定义

        [DataMember]
        public VBHashtable ReturnInfos
        {
            get
            {
                if (_returnInfos == null)
                {
                    _returnInfos = new VBHashtable();
                }
                return _returnInfos;
            }
        }


        [DataMember]
        public VBHashtable ExtendedInfos
        {
            get
            {
                if (_extendedInfos == null)
                {
                    _extendedInfos = new VBHashtable();
                }
                return _extendedInfos;
            }
        }

        [DataMember]
        public FunctionRequest Request
        {
            get
            {
                return _request;
            }
            set
            {
                _request = value;
            }
        }
       

        #endregion

        #region 构造函数定义
       /// <summary>
       /// A null request is accepted and kept; QueryResponse.QueryRequest then returns null.
       /// </summary>
       public FunctionResponse(FunctionRequest request)
        {
            _request = request;
            _extendedInfos = new VBHashtable();
            _returnInfos = new VBHashtable();
        }


        #endregion
    }
}
