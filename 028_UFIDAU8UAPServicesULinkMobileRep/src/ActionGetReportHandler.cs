/*
 * Serves the report data action by building a U8 login from the token, collecting the request's
 * params into an id-to-value dictionary, and returning OpenReportActionHandler's result for them
 * unchanged.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
//移动接口参考相应的API
using UFIDA.U8.UAP.Services.ULinkMobileRepoertService;

namespace UFIDA.U8.UAP.Services.ULinkMobileReportServiceImplement
{
    using UFIDA.U8.UAP.Services.UAPMobileService;
    using UFIDA.U8.UAP.Services.ReportData;
    using U8Login;

    /// <summary>
    /// 获取报表数据的接口
    /// </summary>
    public class ActionGetReportHandler : MRActionHandler
    {
        /// <summary>
        /// 获取报表数据
        /// </summary>
        /// <param name="userToken"></param>
        /// <param name="request"></param>
        /// <param name="response"></param>
        /// <returns></returns>
        public override string Execute(string userToken, string request, ref string response)
        {
            string result = "";


            // The token goes straight into ConstructLogin; unlike the refer and list handlers, no
            // login context is looked up or registered first.
            clsLogin clslogin = new clsLoginClass();
            ((_clsLogin)clslogin).ConstructLogin(userToken);
            U8LoginInfor loginInfor = new U8LoginInfor(clslogin);

            
            JObject jobjResult = (JObject)JsonConvert.DeserializeObject(request);//传过来的整个JSON字符串转对象

            JArray jparams = JArray.Parse(jobjResult["params"].ToString());

            Dictionary<string, string> nodeDict = new Dictionary<string, string>();
            foreach (JToken jparam in jparams)
            {
                // Each param needs both an @id and a value key, because a missing key makes
                // ToString throw on null. Ids must also be unique, since Dictionary.Add throws
                // ArgumentException on a repeat.
                nodeDict.Add(jparam["@id"].ToString(), jparam["value"].ToString());
            }

            OpenReportActionHandler loginAction = new OpenReportActionHandler();
            result =  loginAction.Execute(loginInfor, "getreport", nodeDict, ref response);

            return result;
        }

    }
}
