using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UFIDA.U8.UAP.Services.BizDAE.ConfigureServices
{
    /// <summary>
    /// 作为调用接口的一个参数--与每次调用相关的业务配置====有一些可省略
    /// </summary>
    [DataContract]
    public class InvokeExtensionInfo
    {
        /// <summary>
        /// Per-call settings stored under string keys. Keys are compared exactly, with case, so
        /// "DBConnStr" and "dbconnstr" are different entries.
        /// </summary>
        private Dictionary<object, object> _htExtensionInfos;

        #region 预定义的项
        /// <summary>
        /// 决定查询和存储创建连接时的服务端链接业务库连接字符串--取代原来Web.SelectConfig文件中读取
        /// </summary>
        [DataMember]
        public string DBConnStr
        {
            get
            {
                return FindInfo("DBConnStr") as string;
            }
            set
            {
                // The setter recreates the dictionary if it is null, since deserialization can
                // call it without running the constructor.
                if (_htExtensionInfos == null)
                {
                    _htExtensionInfos = new Dictionary<object, object>();
                }
                _htExtensionInfos["DBConnStr"] = value;
            }
        }

        [DataMember]
        public string AppDBConnStr
        {
            get
            {
                return FindInfo("AppDBConnStr") as string;
            }
            set
            {
                if (_htExtensionInfos == null)
                {
                    _htExtensionInfos = new Dictionary<object, object>();
                }
                _htExtensionInfos["AppDBConnStr"] = value;
            }
        }

        /// <summary>
        /// Not a data member, so this value is not carried over serialization.
        /// </summary>
        public RemotingObjectInfo CacheServiceInfo
        {
            get
            {
                return FindInfo("CacheServiceInfo") as RemotingObjectInfo;
            }
            // Unlike the connection-string setters, this one does not recreate a null dictionary.
            set
            {
                _htExtensionInfos["CacheServiceInfo"] = value;
            }
        }

        #endregion

        /// <summary>
        /// The value stored under key, or null when the key was never set or the dictionary is
        /// missing (deserialization skips the constructor).
        /// </summary>
        private object FindInfo(object key)
        {
            object found;
            return _htExtensionInfos != null && _htExtensionInfos.TryGetValue(key, out found) ? found : null;
        }

        public object this[object key]
        {
            get
            {
                return _htExtensionInfos[key];
            }
            set
            {
                _htExtensionInfos[key] = value;
            }
        }

        #region Constructor

        public InvokeExtensionInfo()
            : this("", null)
        {
        }

        /// <summary>
        /// Every key is always set here, even to null, so the getters do not throw on an instance
        /// built by a constructor.
        /// </summary>
        public InvokeExtensionInfo(string dbConnStr, RemotingObjectInfo cacheServiceInfo)
        {
            _htExtensionInfos = new Dictionary<object, object>();
            CacheServiceInfo = cacheServiceInfo;
            DBConnStr = dbConnStr;
            AppDBConnStr = "";
        }
        #endregion
    }
}
