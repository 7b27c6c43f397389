/*
 * Holds the settings for reaching a database server: server, provider, database, credentials,
 * timeout and whether Windows authentication is used. It only stores values behind IDBServerInfo,
 * with no checks and no connection logic, so callers build any connection from these properties
 * themselves.
 */
namespace SelsaRo.U8.Framework.LoginContext
{
    public class DBServerInfo : IDBServerInfo
    {
        #region IDBServerInfoMembers
        private string serverName = null;
        public string ServerName
        {
            get
            {
                return serverName;
            }
            set
            {
                serverName = value;
            }
        }
        /// <summary>
        /// With no initializer, the timeout is 0 until set, and no unit is fixed here.
        /// </summary>
        private int connectTimeout;
        public int ConnectTimeout
        {
            get
            {
                return connectTimeout;
            }
            set
            {
                connectTimeout = value;
            }
        }

        /// <summary>
        /// Defaults to SQLOLEDB, the OLE DB provider name for SQL Server, so a caller that never
        /// sets a provider gets that one rather than null.
        /// </summary>
        private string _provider = "SQLOLEDB";
        public string DataSourceProvider
        {
            get
            {
                return _provider;
            }
            set
            {
                _provider = value;
            }
        }
        /// <summary>
        /// 数据库名称
        /// </summary>
        private string dataBaseName = null;
        public string DataBaseName
        {
            get
            {
                return dataBaseName;
            }
            set
            {
                dataBaseName = value;
            }
        }
        /// <summary>
        /// 用户名
        /// </summary>
        private string userName = null;
        public string UserName
        {
            get
            {
                return userName;
            }
            set
            {
                userName = value;
            }
        }
        /// <summary>
        /// 口令
        /// </summary>
        private string password = null;
        public string Password
        {
            get
            {
                return password;
            }
            set
            {
                password = value;
            }
        }
        /// <summary>
        /// 信任密钥
        /// True/False一个布尔值，指定是否使用当前Windows账户凭据来验证登录。
        /// 如果为True，则使用当前Windows账户凭据来验证登录，忽略为Uid和Password指定的值（如果有）。
        /// 如果为False，则使用用户名和密码值来尝试登录。
        /// 该关键词的可替代关键词为Trusted_Connection，
        /// 该关键词的推荐值为yes（推荐使用True的方法），
        /// 该关键词的默认值为False。
        /// </summary>
        private bool useTrusted = false;
        /// <summary>
        /// Only stores the flag; nothing here clears UserName or Password when it is true, so both
        /// may still hold values.
        /// </summary>
        public bool UseTrusted
        {
            get
            {
                return useTrusted;
            }
            set
            {
                useTrusted = value;
            }
        }
        #endregion
    }
}
