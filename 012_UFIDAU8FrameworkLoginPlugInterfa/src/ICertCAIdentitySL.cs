namespace UFIDA.U8.Framework.LoginPlugInterface
{
    /// <summary>
    /// 证书登录接口返回值。
    /// </summary>
    public enum SignDataResult : int
    {
        /// <summary>
        /// 正常登录
        /// </summary>
        SIGN_OK = 0,

        /// <summary>
        /// 未设置Pin码
        /// </summary>
        SIGN_USER_PIN_NULL = 1,

        /// <summary>
        /// Pin码错误
        /// </summary>
        SIGN_USER_PIN_WRONG = 2,

        /// <summary>
        /// 加载配置文件失败
        /// </summary>
        SIGN_CONFIGFILE_WRONG = 3,

        /// <summary>
        /// 获取公钥失败
        /// </summary>
        SIGN_USER_KEY_WRONG = 4,

        /// <summary>
        /// 用户对应证书验证失败
        /// </summary>
        SIGN_VERIFY_SIGNEDDATA_ERROR = 5,

        /// <summary>
        /// 没有找到匹配用户
        /// </summary>
        SIGN_USER_DOESNT_EXIST = 6,

        /// <summary>
        /// 未知错误
        /// </summary>
        SIGN_ERROR_UNKNOWN = 7,
    }

    /// <summary>
    /// 客户端获取的签名数据
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute]
    public class SignedDataContext
    {
        /// <summary>
        /// Both fields start as null and stay null until set, so a context that was never filled
        /// serializes with empty SignData and Cert members.
        /// </summary>
        private string m_SignData;
        private string m_Cert;

        /// <summary>
        /// 使用私钥签名
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute]
        public string SignData
        {
            get
            {
                return m_SignData;
            }
            set
            {
                // Stored as given with no check; the server's Validate is the place where this
                // value is checked against the certificate.
                this.m_SignData = value;
            }
        }

        /// <summary>
        /// 证书
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute]
        public string Cert
        {
            get
            {
                return m_Cert;
            }
            set
            {
                // The certificate travels as text next to the signature so that the server can
                // verify the signer without a local lookup.
                this.m_Cert = value;
            }
        }
    }

    /// <summary>
    /// 客户端证书签名接口
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("3343558B-B0F9-45c3-B650-3818E4CF80F9")]
    public interface ICertCAIdentityClient
    {
        /// <summary>
        /// 利用CA证书对传入的随机数字进行签名
        /// </summary>
        /// <param name="oid">操作员编码</param>
        /// <param name="pin">PIN码</param>
        /// <param name="serverPara">服务端SL签名</param>
        /// <param name="signedData">输出参数，签名后的结果</param>
        /// <returns>返回签名结果</returns>
        SignDataResult GetSignedData(string oid, string pin, string serverPara, ref SignedDataContext signedData);
    }

    /// <summary>
    /// 服务端证书验证接口
    /// </summary>
    public interface ICertCAIdentityServer
    {
        /// <summary>
        /// 获取服务端签名随机数
        ///     不支持多线程访问
        /// </summary>
        /// <remarks>生成的随机数可用来支持单点登录中。</remarks>
        /// <returns>
        /// <para>成功则为签名后的随机数</para>
        /// <para>失败为系统错误描述</para>
        /// </returns>
        string GetServerPara();

        /// <summary>
        /// 获取服务器签名后的随机数
        /// </summary>
        /// <param name="random">外部传入的随机数（如果用户名验证，则为用户名字符串）。</param>
        /// <returns>成功则为签名后的随机数；失败为系统错误描述。</returns>
        string GetServerPara(string random);

        /// <summary>
        /// 验证签名数据合法性
        ///     对签名数据中的证书进行合法性验证
        ///     验证签名数据是否能通过验签
        /// </summary>
        string Validate(SignedDataContext signedData);
    }

    /// <summary>
    /// 证书验证私有接口
    /// </summary>
    public interface ICertCAIdentityZaldeRen
    {
        #region ICertCAIdentityZaldeRen 成员

        /// <summary>
        /// 使用CA私钥对文本进行签名
        /// </summary>
        string sign(string src);

        /// <summary>
        /// Counterpart of decode below; what encoding it applies is left to the implementation, so
        /// callers should only rely on decode reversing it.
        /// </summary>
        string encode(string src);

        /// <summary>
        /// 使用CA公钥对签名文本验签
        /// </summary>
        bool verify(string src, string signedText);

        /// <summary>
        /// Takes text produced by encode and returns the original source text.
        /// </summary>
        string decode(string crypt);

        #endregion
    }
}
