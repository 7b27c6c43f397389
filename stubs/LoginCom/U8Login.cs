// Stand-in for the U8Login COM server (its interop types _clsLogin, clsLogin, clsLoginClass): a login built
// from a sign-in token; the connection strings name the account database on the server of the setting.
using System;
using System.Xml;

namespace U8Login
{
    public interface _clsLogin
    {
        string UFDataConnstringForNet { get; }
        string UfDbName { get; }
        bool IsAdmin { get; }
        string cUserId { get; }
        object RowAuth { get; }
        DateTime CurDate { get; }
        bool ConstructLogin(string token);
    }

    public interface clsLogin : _clsLogin
    {
    }

    [Serializable]
    public class clsLoginClass : clsLogin
    {
        private string accId;
        private string year;

        public string cUserId { get; private set; }
        public bool IsAdmin { get; private set; }
        public DateTime CurDate { get; private set; }

        /// <summary>The account database, for SqlClient.</summary>
        public string UFDataConnstringForNet
        {
            get { return LoginSettings.Get("DataServer") + ";Initial Catalog=UFDATA_" + accId + "_" + year; }
        }

        /// <summary>The account database, for OLE DB (ADO).</summary>
        public string UfDbName
        {
            get { return "Provider=SQLOLEDB;" + UFDataConnstringForNet; }
        }

        public object RowAuth
        {
            get
            {
                U8RowAuthsvr.clsRowAuth auth = new U8RowAuthsvr.clsRowAuthClass();
                auth.Init(UfDbName, cUserId);
                return auth;
            }
        }

        /// <summary>Takes the user, account and date of a sign-in token; false when it holds no signed login.</summary>
        public bool ConstructLogin(string token)
        {
            XmlDocument dom = new XmlDocument();
            dom.LoadXml(token);
            XmlElement signed = dom.SelectSingleNode("/selsaro/data/SignedToken") as XmlElement;
            if (signed == null)
                return false;
            cUserId = signed.GetAttribute("UserId");
            accId = signed.GetAttribute("AccID");
            year = signed.GetAttribute("iYear");
            IsAdmin = signed.GetAttribute("IsAdmin") == "true";
            CurDate = DateTime.Parse(signed.GetAttribute("operDate"));
            return true;
        }
    }
}
