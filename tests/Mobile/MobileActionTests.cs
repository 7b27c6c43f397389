/*
 * Sends JSON requests to ULinkMobileActionService.GetServiceMsg and parses the JSON it returns.
 * The login action answers with a token that is itself an XML document, and later actions are
 * called with that token. ContextManager.SingletonInstance holds a context per token, and the
 * tests check that later actions find the same context object. Failed calls come back as an
 * envelope with flag "1".
 */
using System.Xml;
using Newtonsoft.Json.Linq;
using UFIDA.U8.MERP.MerpContext;
using UFIDA.U8.UAP.Services.ULinkMobileReportServiceImplement;
using Xunit;

namespace Tests.Mobile
{
    // The mobile report actions (028) called as the mobile platform calls them: GetServiceMsg with a JSON request.
    public class MobileActionTests
    {
        static JObject Call(string token, string action, params string[] idValues)
        {
            var request = new JObject(new JProperty("actionname", action), new JProperty("params", new JArray()));
            for (int i = 0; i < idValues.Length; i += 2)
                ((JArray)request["params"]).Add(new JObject(new JProperty("@id", idValues[i]), new JProperty("value", idValues[i + 1])));
            string response = "";
            // Only the returned string is parsed; the response passed by ref starts empty and is
            // not read afterwards.
            return JObject.Parse(new ULinkMobileActionService().GetServiceMsg(ref token, request.ToString(), ref response));
        }

        static string SignIn()
        {
            return (string)Call("", "login", "usercode", "demo", "password", "pw", "date", "2015-06-30", "groupid", "001@127.0.0.1")["resresult"]["resdata"]["token"];
        }

        [Fact]
        public void LoginSignsTheUserInToTheAccountOfTheGroupId()
        {
            var token = new XmlDocument();
            token.LoadXml(SignIn());
            // The signed-token element carries the login as attributes.
            var signed = (XmlElement)token.SelectSingleNode("/selsaro/data/SignedToken");
            Assert.Equal("demo", signed.GetAttribute("UserId"));
            Assert.Equal("001", signed.GetAttribute("AccID"));
            Assert.Equal("2015", signed.GetAttribute("iYear"));
            Assert.Equal("127.0.0.1", signed.GetAttribute("AppServer"));
        }

        [Fact]
        public void GetReportListAnswersForTheTokensUserAndKeepsItsLogin()
        {
            string token = SignIn();
            Assert.Equal("demo", (string)Call(token, "GetReportList", "flag", "1")["resresult"]["resdata"]["user"]);
            ContextObj context = ContextManager.SingletonInstance.GetContextByLoginToken(token);
            Assert.Equal("demo", context.Login.GetLoginInfo(token).UserId);
            // The action name is sent in a different case here, and the call still runs and keeps
            // the token's context.
            Call(token, "getreportlist", "flag", "1");
            Assert.Same(context, ContextManager.SingletonInstance.GetContextByLoginToken(token));
        }

        [Fact]
        public void GetQuerySchemeReturnsTheFormsFilterAsJson()
        {
            JObject filter = Call(SignIn(), "getqueryscheme", "formid", "SA_DDZXTJB");
            Assert.Equal("SA_DDZXTJB", (string)filter["filter"]["@formid"]);
            Assert.Equal("demo", (string)filter["filter"]["@user"]);
        }

        [Fact]
        public void GetReferTurnsTheReferRowsIntoJsonAndKeepsTheLogin()
        {
            string token = SignIn();
            JArray rows = (JArray)Call(token, "getrefer", "refertype", "customer", "filter", "C0")["resresult"]["resdata"]["refer"];
            // The refer rows echo the request params in the order sent, one row per param, so a
            // single param gives one row.
            Assert.Equal(new[] { "refertype=customer", "filter=C0" }, new[] { rows[0]["id"] + "=" + rows[0]["value"], rows[1]["id"] + "=" + rows[1]["value"] });
            ContextObj context = ContextManager.SingletonInstance.GetContextByLoginToken(token);
            Assert.NotNull(context);
            JArray one = (JArray)Call(token, "getrefer", "refertype", "customer")["resresult"]["resdata"]["refer"];
            Assert.Single(one);
            Assert.Same(context, ContextManager.SingletonInstance.GetContextByLoginToken(token));
        }

        [Fact]
        public void GetReportOpensTheReportWithItsParams()
        {
            // The report id goes back exactly as sent, "[__]" included.
            JObject data = (JObject)Call(SignIn(), "getreport", "reportid", "SA[__]DDZXTJB", "pageindex", "1")["resresult"]["resdata"];
            Assert.Equal("demo", (string)data["user"]);
            Assert.Equal("SA[__]DDZXTJB", (string)data["params"]["reportid"]);
            Assert.Equal("1", (string)data["params"]["pageindex"]);
        }

        [Fact]
        public void GetReportChartOpensTheChartWithItsParams()
        {
            JObject data = (JObject)Call(SignIn(), "getreportchart", "reportid", "SA[__]FYFX")["resresult"]["resdata"];
            Assert.True((bool)data["chart"]);
            Assert.Equal("SA[__]FYFX", (string)data["params"]["reportid"]);
        }

        [Fact]
        public void FailuresComeBackAsTheErrorEnvelope()
        {
            // The three requests are an unknown action, a request with no actionname and text that
            // is not JSON.
            foreach (string request in new[] { "{\"actionname\":\"nosuchaction\",\"params\":[]}", "{\"params\":[]}", "not json" })
            {
                string token = "", response = "";
                JObject error = JObject.Parse(new ULinkMobileActionService().GetServiceMsg(ref token, request, ref response));
                Assert.Equal("1", (string)error["resresult"]["flag"]);
                Assert.StartsWith("调用失败：", (string)error["resresult"]["desc"]);
            }
        }
    }
}
