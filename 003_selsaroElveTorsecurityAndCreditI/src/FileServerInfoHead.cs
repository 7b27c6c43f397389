using System;
#if !SILVERLIGHT
using System.ServiceModel.Channels;
using System.Xml.Serialization;
#else
#endif
using System.Runtime.InteropServices;

namespace selsaro.ElveTor.securityAndCreditIdentity
{
    [Guid("BF542BEF-F8C8-4E58-9536-77369F7E9999")]
    public class FileServerInfoHead
    {
        private string m_fsName;
        private int m_fsPort;
        private FileServerConnectType m_connectType;
        private string m_fspAddr;
        private int m_fspPort;
        private bool m_fspUsed;
        private bool m_fspAuthtUsed;
        private string m_fspUser;
        private string m_fspPwd;

        #region 文件服务属性

        /// <summary>
        ///文件服务器名称
        /// </summary>
        public string fsName
        {
            get { return m_fsName; }
            set { m_fsName = value; }
        }


        /// <summary>
        /// 文件服务端口
        /// </summary>
        public int fsPort
        {
            get { return m_fsPort; }
            set { m_fsPort = value; }
        }

        /// <summary>
        /// 文件服务连接类型
        /// </summary>
        public FileServerConnectType connectType
        {
            get { return m_connectType; }
            set { m_connectType = value; }
        }
        #endregion

        #region 端口转发器属性(Port Forward)

        /// <summary>
        /// 端口转发器地址
        /// </summary>
        public string fspAddr
        {
            get { return m_fspAddr; }
            set { m_fspAddr = value; }
        }

        /// <summary>
        /// 端口转发器端口
        /// </summary>
        public int fspPort
        {
            get { return m_fspPort; }
            set { m_fspPort = value; }
        }

        /// <summary>
        /// 使用代理服务器
        /// </summary>
        public bool fspUsed
        {
            get { return m_fspUsed; }
            set { m_fspUsed = value; }
        }

        /// <summary>
        /// 端口转发器是否需要验证
        /// </summary>
        public bool fspAuthtUsed
        {
            get { return m_fspAuthtUsed; }
            set { m_fspAuthtUsed = value; }
        }

        /// <summary>
        /// 端口转发器使用的用户名
        /// </summary>
        public string fspUser
        {
            get { return m_fspUser; }
            set { m_fspUser = value; }
        }

        /// <summary>
        /// 端口转发器使用的密码
        /// </summary>
        public string fspPwd
        {
            get { return m_fspPwd; }
            set { m_fspPwd = value; }
        }

        #endregion

        public override string ToString()
        {
            if (m_fsName == null || m_fsName.Length == 0)
            {
                return "<…>";
            }
            return m_fsName + ":" + fsPort.ToString();
        }
    }
}
