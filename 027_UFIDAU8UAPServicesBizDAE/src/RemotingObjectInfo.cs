/*
 * Holds the protocol, server, port and object URI of a remoting endpoint. It formats them as a URL
 * and reads them back from one through RegexUtil.ParseRemotingObjectUrl. A port of zero or less
 * means no port, and ToString leaves it out.
 */
using System;


namespace UFIDA.U8.UAP.Services.BizDAE
{
    public class RemotingObjectInfo
    {
        #region Private Field
        private string _serverName;
        private string _netProtocal;
        private int _port;
        private string _objectUri;
        #endregion

        #region Constructors
        /// <summary>
        /// Defaults are http, localhost, no port (-1) and an empty object URI.
        /// </summary>
        public RemotingObjectInfo()
        {
            ServerName = "localhost";
            Port = -1;
            ObjectUri = "";
            NetProtocal = "http";
        }

        /// <summary>
        /// Chains to the defaults, then sets only the object URI.
        /// </summary>
        public RemotingObjectInfo(string objectUri)
            : this()
        {
            this.ObjectUri = objectUri;
        }

        /// <summary>
        /// Does not chain to the defaults, so every field takes the given value as is.
        /// </summary>
        public RemotingObjectInfo(string serverName, string netProtocal, int port, string objectUri)
        {
            this.ServerName = serverName;
            this.Port = port;
            this.ObjectUri = objectUri;
            this.NetProtocal = netProtocal;
        } 
        #endregion

        #region Public Methods
        public string ServerName
        {
            get
            {
                return _serverName;
            }
            set
            {
                _serverName = value;
            }
        }
        public string NetProtocal
        {
            get
            {
                return _netProtocal;
            }
            set
            {
                _netProtocal = value;
            }
        }
        public int Port
        {
            get
            {
                return _port;
            }
            set
            {
                _port = value;
            }
        }
        public string ObjectUri
        {
            get
            {
                return _objectUri;
            }
            set
            {
                _objectUri = value;
            }
        }
        public override string ToString()
        {
            if (Port > 0)
            {
                return string.Format("{0}://{1}:{2}/{3}",
                                          this.NetProtocal, this.ServerName, this.Port, this.ObjectUri);
            }
            else
            {
                return string.Format("{0}://{1}/{2}",
                                         this.NetProtocal, this.ServerName, this.ObjectUri);
            }
        }
        /// <summary>
        /// http://localhost:8080/object
        /// </summary>
        public void Parse(string urlInfo)
        {

            RegexUtil helper = new RegexUtil();
            // Returns null for a string the pattern rejects, which the branch below turns into an
            // exception.
            RemotingObjectInfo remotingInfo = helper.ParseRemotingObjectUrl(urlInfo);

            if (remotingInfo == null)
            {
                throw new Exception("UrlInfos is invalid!");
            }
            else
            {
                // Overwrites all four fields, so a URL without a port resets Port to -1 even if it
                // was set before.
                this.Port = remotingInfo.Port;
                this.NetProtocal = remotingInfo.NetProtocal;
                this.ServerName = remotingInfo.ServerName;
                this.ObjectUri = remotingInfo.ObjectUri;
            }
        } 
        #endregion
    }
}
