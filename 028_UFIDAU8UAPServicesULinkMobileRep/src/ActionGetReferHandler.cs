/*
 * Serves the refer lookup action. It builds a U8 login from the token and registers a login
 * context for the token when the context manager has none. It then turns the request's params
 * array into an id-to-value dictionary and passes it to GetReferDataActionHandler. That handler's
 * XML result is cut down to its /struct/refer node, converted to JSON and reshaped by
 * JsonTransfer.ReferListToJson before being returned.
 */
using System.Collections.Generic;
//移动接口参考相应的API
using UFIDA.U8.UAP.Services.ULinkMobileRepoertService;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;


using SelsaRo.U8.Framework.Login.UI;
using SelsaRo.U8.Framework.LoginContext;
using UFIDA.U8.MERP.MerpContext;
using System.Xml;



namespace UFIDA.U8.UAP.Services.ULinkMobileReportServiceImplement
{
    using peldavik.U8.Filter.UFGeneralFilterMobileSrv;
    using UFIDA.U8.UAP.Services.UAPMobileService;
    using UFIDA.U8.UAP.Services.ReportData;
    using U8Login;

    public class ActionGetReferHandler : MRActionHandler
    {
        public override string Execute(string userToken, string request, ref string response)
        {
            string responseData = string.Empty;
           

            clsLogin clslogin = new clsLoginClass();
            ((_clsLogin)clslogin).ConstructLogin(userToken);
            U8LoginInfor loginInfor = new U8LoginInfor(clslogin);

            // The lookup goes by the whole token, but the entry is added under the id read from
            // the token's SignedToken element.
            if (ContextManager.SingletonInstance.GetContextByLoginToken(userToken) == null)
            {
                string id = "";
                XmlDocument dom = new XmlDocument();
                // The token must be XML here; LoadXml throws XmlException otherwise.
                dom.LoadXml(userToken);
                XmlElement root = dom.DocumentElement;
                XmlNode identityNode = root.SelectSingleNode("/selsaro/data/SignedToken");

                if (identityNode != null)
                {
                    // A SignedToken node without an id attribute makes this line throw
                    // NullReferenceException.
                    id = identityNode.Attributes["id"].Value;
                }

                SelsaRo.U8.Framework.Login.UI.clsLogin login = new SelsaRo.U8.Framework.Login.UI.clsLogin();
                UserData data = login.GetLoginInfo(userToken);

                //这一句代码没有实际的作用，但是账套不失效，大家可以参考
                login.login(data.cSubID, data.UserId, data.Password, data.AppServer, data.operDate, data.DataSource, data.WorkStationSerial, false);

                ContextObj ctxObj = new ContextObj();
                ctxObj.Login = login;
                ctxObj.UserToken = userToken;
                ContextManager.SingletonInstance.Add(id, ctxObj);
            }

            JObject jobjResult = (JObject)JsonConvert.DeserializeObject(request);//传过来的整个JSON字符串转对象

            JArray jparams = JArray.Parse(jobjResult["params"].ToString());


            Dictionary<string, string> nodeDict = new Dictionary<string, string>();
            foreach (JToken jparam in jparams)
            {
                // Add throws ArgumentException on a repeated @id, so two params that both have id
                // x fail the whole request.
                nodeDict.Add(jparam["@id"].ToString(), jparam["value"].ToString());
            }

            GetReferDataActionHandler referAction = new GetReferDataActionHandler();
            responseData = referAction.Execute(userToken, "getrefer", nodeDict, ref response).ResultData;



            string xmlData = responseData;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xmlData);
            XmlNode refer = doc.SelectSingleNode("/struct/refer");
            // Json.NET's XML conversion writes attributes as keys prefixed with @, and that is the
            // shape ReferListToJson receives.
            string tempJson = JsonConvert.SerializeXmlNode(refer);
            responseData = tempJson;

            string returnData = JsonTransfer.ReferListToJson(responseData);

            return returnData;
        }
    }
}
