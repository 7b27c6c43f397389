// Stand-in for the login framework's clsLogin (SelsaRo.U8.Framework.Login.UI), a sign-in host that is not
// in the repository: only the members the project's code calls, computed from what it is given.
// A sign-in yields a token <selsaro><data><SignedToken id=".." UserId=".." .../></data></selsaro>
// carrying what the login was given; the login COM stand-in (U8Login) reads the same token.
using System;
using System.Globalization;
using System.Xml;
using SelsaRo.U8.Framework.LoginContext;

namespace SelsaRo.U8.Framework.Login.UI
{
    public partial class clsLogin
    {
        public string userToken;

        public clsLogin()
        {
        }

        /// <summary>The user data a sign-in token carries.</summary>
        public UserData GetLoginInfo(string token)
        {
            XmlDocument dom = new XmlDocument();
            dom.LoadXml(token);
            XmlElement signed = (XmlElement)dom.SelectSingleNode("/selsaro/data/SignedToken");
            UserData data = new UserData();
            data.cSubID = signed.GetAttribute("cSubID");
            data.UserId = signed.GetAttribute("UserId");
            data.AppServer = signed.GetAttribute("AppServer");
            data.operDate = signed.GetAttribute("operDate");
            data.DataSource = signed.GetAttribute("DataSource");
            data.WorkStationSerial = signed.GetAttribute("WorkStationSerial");
            data.AccID = signed.GetAttribute("AccID");
            data.iYear = signed.GetAttribute("iYear");
            return data;
        }

        /// <summary>Signs in: refuses an empty user or a date that is no date; else issues a new token
        /// and keeps what the sign-in gave in LoginUserData.
        /// The data source names the account as "[source@]account".</summary>
        public bool login(string cSubID, string userId, string password, string appServer, string operDate,
            string dataSource, string workStationSerial, bool isCheck)
        {
            DateTime date;
            if (string.IsNullOrEmpty(userId) || !DateTime.TryParse(operDate, out date))
                return false;
            XmlDocument dom = new XmlDocument();
            XmlElement signed = dom.CreateElement("SignedToken");
            dom.AppendChild(dom.CreateElement("selsaro")).AppendChild(dom.CreateElement("data")).AppendChild(signed);
            signed.SetAttribute("id", Guid.NewGuid().ToString("N"));
            signed.SetAttribute("cSubID", cSubID);
            signed.SetAttribute("UserId", userId);
            signed.SetAttribute("AppServer", appServer);
            signed.SetAttribute("operDate", operDate);
            signed.SetAttribute("DataSource", dataSource);
            signed.SetAttribute("WorkStationSerial", workStationSerial);
            signed.SetAttribute("AccID", (dataSource ?? "").Substring((dataSource ?? "").LastIndexOf('@') + 1));
            signed.SetAttribute("iYear", date.Year.ToString());
            userToken = dom.OuterXml;
            LoginUserData = GetLoginInfo(userToken);
            LoginUserData.Password = password;
            LoginUserData.UserName = userId;
            LoginUserData.iMonth = date.Month;
            LoginUserData.LanguageID = CultureInfo.CurrentUICulture.Name;
            return true;
        }
    }
}
