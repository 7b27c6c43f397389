/*
 * Serves the login action. It reads usercode, password, date and groupid from the request's params
 * and splits groupid around @ into the account id and the server address. It also takes the year
 * from the date, then hands all of these to LoginHelper.LoginU8, whose result is returned as is.
 */
using System;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
//移动接口参考相应的API
using UFIDA.U8.UAP.Services.ULinkMobileRepoertService;

namespace UFIDA.U8.UAP.Services.ULinkMobileReportServiceImplement
{
    using UFIDA.U8.UAP.Services.UAPMobileService;
    using UFIDA.U8.UAP.Services.UAPMobileService.LoginHelper;

    public class ActionLoginHandler : MRActionHandler
    {
        /// <summary>
        /// 开放用用的登录
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="request"></param>
        /// <param name="response"></param>
        /// <returns></returns>
        public override string Execute(string userID, string request, ref string response)
        {
            string result ="";

            //2.2 获取请求的参数
            JObject jobjResult = (JObject)JsonConvert.DeserializeObject(request);//传过来的整个JSON字符串转对象

            JArray jparams = JArray.Parse(jobjResult["params"].ToString());

            string userCode = "";
            string password = "";
            string date = "";
            string accoutId= "";
            foreach (JToken jparam in jparams)
            {
                // Params with other ids are ignored, and a repeated id keeps its last value.
                switch (jparam["@id"].ToString())
                {
                    case "usercode":
                        userCode = jparam["value"].ToString();
                        break;
                    case "password":
                        password = jparam["value"].ToString();
                        break;
                    case "date":
                        date = jparam["value"].ToString();
                        break;
                    case "groupid":
                        accoutId = jparam["value"].ToString();
                        break;
                }
                
            }

            // An absent or unparsable date makes DateTime.Parse throw FormatException.
            string year = DateTime.Parse(date).Year.ToString();
            // groupid has the form A@B, where B is the control server address and A is the account
            // id; with no @, index 1 throws IndexOutOfRangeException.
            string ctlIp = accoutId.Split('@')[1].ToString();
            string strAccId = accoutId.Split('@')[0].ToString();
            // The server name is fixed rather than taken from the request.
            string serverName = "localhost";
            string workDate = date;
            string dataSource = "zh-CN";//调用login所需

            result = LoginHelper.LoginU8(ctlIp, year, serverName, strAccId, workDate, userCode, password, dataSource);

            return result;
        }
    }
}
