#if !SILVERLIGHT
using System.ServiceModel.Channels;
using System.Xml.Serialization;
#else
#endif


namespace selsaro.ElveTor.securityAndCreditIdentity
{
    public class IMServerInfoHead
    {
        #region 即时消息字段(IM)

        private string m_imName;
        private int m_imPort;
        private string m_imUser;
        private string m_imPwd;
        private string m_impAddr;
        private int m_impPort;
        private bool m_impUsed;
        private bool m_impAuthtUsed;
        private string m_impUser;
        private string m_impPwd;

        private bool m_isSendIM;
        #endregion

        #region 即时消息属性(IM)

        /// <summary>
        /// IM服务器
        /// </summary>
        public string imName
        {
            get { return m_imName; }
            set { m_imName = value; }
        }


        /// <summary>
        /// IM端口
        /// </summary>
        public int imPort
        {
            get { return m_imPort; }
            set { m_imPort = value; }
        }

        /// <summary>
        /// 端口转发器地址
        /// </summary>
        public string impAddr
        {
            get { return m_impAddr; }
            set { m_impAddr = value; }
        }

        /// <summary>
        /// 端口转发器端口
        /// </summary>
        public int impPort
        {
            get { return m_impPort; }
            set { m_impPort = value; }
        }

        /// <summary>
        /// 使用代理服务器
        /// </summary>
        public bool impUsed
        {
            get { return m_impUsed; }
            set { m_impUsed = value; }
        }

        /// <summary>
        /// 端口转发器是否需要验证
        /// </summary>
        public bool impAuthtUsed
        {
            get { return m_impAuthtUsed; }
            set { m_impAuthtUsed = value; }
        }

        /// <summary>
        /// 端口转发器使用的用户名
        /// </summary>
        public string impUser
        {
            get { return m_impUser; }
            set { m_impUser = value; }
        }

        /// <summary>
        /// 端口转发器使用的密码
        /// </summary>
        public string impPwd
        {
            get { return m_impPwd; }
            set { m_impPwd = value; }
        }

        /// <summary>
        /// 连接IM的用户名，可能是许可的概念，可能是身份验证的概念
        /// </summary>
        public string imUser
        {
            get { return m_imUser; }
            set { m_imUser = value; }
        }

        /// <summary>
        /// 连接IM的密码
        /// </summary>
        public string imPwd
        {
            get { return m_imPwd; }
            set { m_imPwd = value; }
        }

        #endregion

        /// <summary>
        /// 是否用于发送即时消息
        /// </summary>
        public bool isSendIM
        {
            get { return m_isSendIM; }
            set { m_isSendIM = value; }
        }

        public override string ToString()
        {
            if (m_imName == null || m_imName.Length == 0)
            {
                return "<…>";
            }
            return m_imName + ":" + imPort.ToString();
        }
    }
}
