// Stand-in for the platform's mobile report services (UFIDA.U8.UAP.Services.UAPMobileService), hosts that
// are not in the repository: each answers in the mobile envelope {"resresult":{"flag","desc","resdata"}}
// with what it was asked for and whom for; the real ones open reports and lookups in the account database.
using System.Collections.Generic;
using System.Xml;
using Newtonsoft.Json.Linq;
using UFIDA.U8.UAP.Services.ReportData;

namespace UFIDA.U8.UAP.Services.UAPMobileService
{
    internal static class MobileAnswer
    {
        internal static string Envelope(JObject resdata)
        {
            return new JObject(new JProperty("resresult", new JObject(
                new JProperty("flag", "0"), new JProperty("desc", ""), new JProperty("resdata", resdata)))).ToString(Newtonsoft.Json.Formatting.None);
        }

        internal static JObject Request(U8LoginInfor login, string action, Dictionary<string, string> args)
        {
            JObject request = new JObject(new JProperty("action", action), new JProperty("user", login.U8LoginClass.cUserId));
            JObject values = new JObject();
            foreach (KeyValuePair<string, string> arg in args)
                values.Add(arg.Key, arg.Value);
            request.Add("params", values);
            return request;
        }
    }

    /// <summary>Opens a report for the mobile client.</summary>
    public class OpenReportActionHandler
    {
        public string Execute(U8LoginInfor login, string action, Dictionary<string, string> args, ref string response)
        {
            response = MobileAnswer.Envelope(MobileAnswer.Request(login, action, args));
            return response;
        }
    }

    /// <summary>Opens a report's chart for the mobile client.</summary>
    public class OpenReportChartActionHandler
    {
        public string Execute(U8LoginInfor login, string action, Dictionary<string, string> args, ref string response)
        {
            JObject request = MobileAnswer.Request(login, action, args);
            request.Add("chart", true);
            response = MobileAnswer.Envelope(request);
            return response;
        }
    }

    /// <summary>The reports a login may open.</summary>
    public class GetReportListActionHandler
    {
        public string GetReportList(U8LoginInfor login)
        {
            return MobileAnswer.Envelope(new JObject(new JProperty("user", login.U8LoginClass.cUserId), new JProperty("reports", new JArray())));
        }
    }

    public class ReferDataResult
    {
        /// <summary>The lookup rows as XML: &lt;struct&gt;&lt;refer&gt;&lt;row .../&gt;&lt;/refer&gt;&lt;/struct&gt;.</summary>
        public string ResultData;
    }

    /// <summary>A lookup (refer) for the mobile client: one row per asked value.</summary>
    public class GetReferDataActionHandler
    {
        public ReferDataResult Execute(string token, string action, Dictionary<string, string> args, ref string response)
        {
            XmlDocument dom = new XmlDocument();
            XmlNode refer = dom.AppendChild(dom.CreateElement("struct")).AppendChild(dom.CreateElement("refer"));
            foreach (KeyValuePair<string, string> arg in args)
            {
                XmlElement row = dom.CreateElement("row");
                row.SetAttribute("id", arg.Key);
                row.SetAttribute("value", arg.Value);
                refer.AppendChild(row);
            }
            return new ReferDataResult { ResultData = dom.OuterXml };
        }
    }
}

namespace UFIDA.U8.UAP.Services.UAPMobileService.LoginHelper
{
    /// <summary>Signs a mobile user in to an account through the login framework.</summary>
    public class LoginHelper
    {
        public static string LoginU8(string ctlIp, string year, string serverName, string accId, string workDate,
            string userCode, string password, string dataSource)
        {
            SelsaRo.U8.Framework.Login.UI.clsLogin login = new SelsaRo.U8.Framework.Login.UI.clsLogin();
            if (!login.login("", userCode, password, ctlIp, workDate, serverName + "@" + accId, "", false))
                return new JObject(new JProperty("resresult", new JObject(new JProperty("flag", "1"),
                    new JProperty("desc", "login refused"), new JProperty("resdata", new JObject())))).ToString(Newtonsoft.Json.Formatting.None);
            return MobileAnswer.Envelope(new JObject(new JProperty("token", login.userToken), new JProperty("language", dataSource)));
        }
    }
}
