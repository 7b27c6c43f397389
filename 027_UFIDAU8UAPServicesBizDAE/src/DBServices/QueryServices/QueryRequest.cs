/*
 * Extends the base call message with what a query needs: a list of DynamicQuerySetting entries,
 * the action to perform, and permission data such as the user, function and class codes and
 * row-level permission entries. Login holds a login object for local use; its setter copies the
 * object's user token into LoginToken. Only LoginToken is a data member, so only the token travels
 * when the request is serialized. The constructors chain to the base constructor and default to
 * GetData with permission control on.
 */
using System;
using System.Runtime.Serialization;
using UFIDA.U8.UAP.Services.BizDAE.Elements;
using SelsaRo.U8.Framework.Login.UI;

namespace UFIDA.U8.UAP.Services.BizDAE.DBServices.QueryServices
{
    /// <summary>
    /// These KnownType entries let DynamicQuerySetting and RowAuthInfo objects, held as object
    /// inside VBArrayList members, be written and read back.
    /// </summary>
    [DataContract]
    [KnownType(typeof(DynamicQuerySetting))]
    [KnownType(typeof(VBArrayList))]
    [KnownType(typeof(RowAuthInfo))]
    [KnownType(typeof(QueryActionEnum))]
    public class QueryRequest : FunctionRequest, IQueryRequest
    {
        #region 内部变量定义

        /// <summary>
        /// Holds DynamicQuerySetting objects typed as object; readers cast each entry.
        /// </summary>
        private VBArrayList _dynamicQuerySettings;

        private QueryActionEnum _action;

        //是否启用权限控制标识---启用启用行级权限限制---【仅对DSA采用实体或DynamicSetting方式有效】
        private bool _beControlAuth;

        //业务实体所属的实体类名--用于获取行级权限信息
        private string _authClassCode;

        //功能函数编码--用于获取行级权限信息
        private string _authFuncID;

        //用户编码--用于系统权限控制
        private string _userId;

        //行级权限表----实际是RowAuthInfo的一个集合
        private VBArrayList _rowAuthInfos;
        private SelsaRo.U8.Framework.Login.UI.clsLogin _login;

        private string _loginToken;
        #endregion

        #region 外部属性定义

        [DataMember]
        public VBArrayList DynamicQuerySettings
        {
            get
            {
                if (_dynamicQuerySettings == null)
                {
                    _dynamicQuerySettings = new VBArrayList();
                }
                return _dynamicQuerySettings;
            }
        }
        [DataMember]
        public QueryActionEnum Action
        {
            get
            {
                return _action;
            }
            set
            {
                _action = value;
            }
        }
        /// <summary>
        /// 是否采用用户权限
        /// </summary>
        [DataMember]
        public bool BeControlAuth
        {
            get
            {
                return _beControlAuth;
            }
            set
            {
                _beControlAuth = value;
            }
        }
        /// <summary>
        /// 业务功能编码所属的一级目录名--用于控制功能的权限
        /// </summary>
        [DataMember]
        public string AuthClassCode
        {
            get
            {
                return _authClassCode;
            }
            set
            {
                _authClassCode = value;
            }
        }
        /// <summary>
        /// 业务功能编码FID--用于控制功能的权限
        /// </summary>
        [DataMember]
        public string AuthFunctionID
        {
            get
            {
                return _authFuncID;
            }
            set
            {
                _authFuncID = value;
            }
        }

        [DataMember]
        public string UserId
        {
            get
            {
                return _userId;
            }
            set
            {
                _userId = value;
            }
        }

        [DataMember]
        public VBArrayList RowAuthInfos
        {
            get
            {
                if (_rowAuthInfos == null)
                {
                    _rowAuthInfos = new VBArrayList();
                }
                return _rowAuthInfos;
            }
        }

        /// <summary>
        /// 存放登录信息：系统使用
        /// </summary>
        public clsLogin Login
        {
            get
            {
                return _login;
            }
            // Setting null keeps the previous token in LoginToken; a non-null login overwrites any
            // token that was set directly.
            set
            {
                _login = value;
                if (_login != null)
                {
                    _loginToken = _login.userToken;//获取令牌
                }
            }
        }

        /// <summary>
        /// Can be set without a Login object, which is how a deserialized request carries the
        /// token, since Login is not a data member.
        /// </summary>
        [DataMember]
        public string LoginToken
        {
            get
            {
                return _loginToken;
            }
            set
            {
                _loginToken = value;
            }
        }
        #endregion

        #region 构造函数


        public QueryRequest() : this("", "", "", "") { }

        public QueryRequest(string boId, string functionName, string appDBConnStr, string metaDBConnStr)
            : this(boId, functionName, appDBConnStr, metaDBConnStr, QueryActionEnum.GetData) { }

        public QueryRequest(string boId, string functionName, string appDBConnStr, string metaDBConnStr, QueryActionEnum action)
            : base(boId, functionName, appDBConnStr, metaDBConnStr)
        {
            // Each request gets its own lists, so settings and permission entries are never shared
            // between requests.
            _dynamicQuerySettings = new VBArrayList();
            Action = action;
            // Permission control starts on; AuthFunctionID starts as null while UserId and
            // AuthClassCode start as empty strings, so readers see null for one and empty text for
            // the others.
            BeControlAuth = true;
            AuthFunctionID = null;
            UserId = "";
            AuthClassCode = "";
            _rowAuthInfos = new VBArrayList();
        }


        #endregion

    }
}
