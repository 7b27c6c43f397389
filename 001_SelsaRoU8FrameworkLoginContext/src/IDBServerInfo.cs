namespace SelsaRo.U8.Framework.LoginContext
{
    /// <summary>
    /// Both the properties and the setters are part of the contract, so any implementation must
    /// allow every value to be replaced after construction.
    /// </summary>
    public interface IDBServerInfo
    {
        /// <summary>
        /// 数据库服务器名称
        /// </summary>
        string ServerName
        {
            get;
            set;
        }
        /// <summary>
        /// 连接超时数据
        /// </summary>
        int ConnectTimeout
        {
            get;
            set;
        }
        /// <summary>
        /// 数据库提供者
        /// </summary>
        string DataSourceProvider
        {
            get;
            set;
        }
        /// <summary>
        /// 数据库名称
        /// </summary>
        string DataBaseName
        {
            get;
            set;
        }
        /// <summary>
        /// 用户名
        /// </summary>
        string UserName
        {
            get;
            set;
        }
        /// <summary>
        /// 口令
        /// </summary>
        string Password
        {
            get;
            set;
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
        bool UseTrusted
        {
            get;
            set;
        }
    }
}
