#if !SILVERLIGHT
using System.ServiceModel.Channels;
#endif

namespace selsaro.ElveTor.securityAndCreditIdentity
{
    public class ClientRequestHead 
    {
        private string m_RightServer;
        private string m_WorkStationSerial;
        private string m_DBServer;

        private int m_ConnectState;

        /// <summary>
        /// 验证服务器
        /// </summary>
        public string RightServer
        {
            get { return m_RightServer; }
            set { m_RightServer = value; }
        }
        /// <summary>
        /// 客户端硬件标识
        /// </summary>
        public string WorkStationSerial
        {
            get { return m_WorkStationSerial; }
            set { m_WorkStationSerial = value; }
        }
        public string DBServer
        {
            get { return m_DBServer; }
            set { m_DBServer = value; }
        }

        public int ConnectState
        {
            get { return m_ConnectState; }
            set { m_ConnectState = value; }
        }

        #region 构造函数

        /// <param name="workStationSerial">客户端硬件标识</param>
        public ClientRequestHead(string rightServer, string workStationSerial, string dbServer)
        {
            this.m_RightServer = rightServer;
            this.m_WorkStationSerial = workStationSerial;
            this.m_DBServer = dbServer;
        }

        public ClientRequestHead(string workStationSerial, int connectState)
        {
            this.m_WorkStationSerial = workStationSerial;
            this.m_ConnectState = connectState;
        }

        #endregion

    }
}
