/*
 * Serves the report list action. It reads the request's first param and makes sure the context
 * manager holds a login context for the token. When none exists, it reads the context id from the
 * token's XML and logs in with the user data recovered from the token. It then builds a U8 login
 * from the token and returns the report list that GetReportListActionHandler produces for it.
 */
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
//移动接口参考相应的API
using UFIDA.U8.UAP.Services.ULinkMobileRepoertService;
using SelsaRo.U8.Framework.Login.UI;
using SelsaRo.U8.Framework.LoginContext;
using UFIDA.U8.MERP.MerpContext;
using System.Xml;

namespace UFIDA.U8.UAP.Services.ULinkMobileReportServiceImplement
{
    using UFIDA.U8.UAP.Services.ReportData;
    using UFIDA.U8.UAP.Services.UAPMobileService;
    using U8Login;
    
    public class ActionGetReportListHandler : MRActionHandler
    {
        
        public override string Execute(string userToken, string request, ref string responseXml)
        {
            string result = "";

            //获取请求的参数
            JObject jobjResult = (JObject)JsonConvert.DeserializeObject(request);//传过来的整个JSON字符串转对象

            JArray jparams = JArray.Parse(jobjResult["params"].ToString());

            // params must hold at least one element, otherwise indexing [0] throws.
            string flag = jparams[0]["value"].ToString();//是否所有报表   //2111已经通过userToken得到了id，不需要再传递一次
           
            //该接口需要先执行登录接口，来产生userToken
            //登录接口就是获取id，关联缓存，存储到数据库中

            //facade代码，凭借该代码，会判断userToken是否存在，如果
            //不存在就和数据库中的id相关联，再然后就可以了
            //登录自动产生相应的UserToken，就不需要这个if判断了
            if (ContextManager.SingletonInstance.GetContextByLoginToken(userToken) == null)
            {
                // The entry is keyed by this id, while the lookup above goes by the whole token;
                // without a SignedToken node the id keeps this initial value.
                string id = "";
                XmlDocument dom = new XmlDocument();
                dom.LoadXml(userToken);
                XmlElement root = dom.DocumentElement;
                XmlNode identityNode = root.SelectSingleNode("/selsaro/data/SignedToken");

                if (identityNode != null)
                {
                    id = identityNode.Attributes["id"].Value;
              
                }

                SelsaRo.U8.Framework.Login.UI.clsLogin login = new SelsaRo.U8.Framework.Login.UI.clsLogin();
                // GetLoginInfo recovers the account, user, password, server, date, data source and
                // workstation values from the token, and login then uses them in that order.
                UserData data = login.GetLoginInfo(userToken);

                //这一句代码没有实际的作用，但是账套不失效，大家可以参考
                login.login(data.cSubID, data.UserId, data.Password, data.AppServer, data.operDate, data.DataSource, data.WorkStationSerial, false);

             
                ContextObj ctxObj = new ContextObj();
                ctxObj.Login = login;
                ctxObj.UserToken = userToken;
                ContextManager.SingletonInstance.Add(id, ctxObj);
            }
            clsLogin clslogin = new clsLoginClass();
            ((_clsLogin)clslogin).ConstructLogin(userToken);
            U8LoginInfor loginInfor = new U8LoginInfor(clslogin);

            GetReportListActionHandler loginAction = new GetReportListActionHandler();
            result =  loginAction.GetReportList(loginInfor);

            return result.ToString();
        }


    }
}
