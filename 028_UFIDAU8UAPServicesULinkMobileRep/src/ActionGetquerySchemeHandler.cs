//移动接口参考相应的API
using UFIDA.U8.UAP.Services.ULinkMobileRepoertService;
//引用M1接口
using peldavik.U8.Filter.UFGeneralFilterMobileSrv;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

using SelsaRo.U8.Framework.Login.UI;
using SelsaRo.U8.Framework.LoginContext;
using UFIDA.U8.MERP.MerpContext;


namespace UFIDA.U8.UAP.Services.ULinkMobileReportServiceImplement
{
    /// <summary>
    /// Serves the query scheme action: it fetches the filter metadata XML for a form and turns it
    /// into JSON for the mobile client.
    /// </summary>
    public class ActionGetquerySchemeHandler : MRActionHandler
    {
        public override string Execute(string userToken, string request, ref string response)
        {
            string result = "";
            JObject jobjResult = (JObject)JsonConvert.DeserializeObject(request);

            JArray jparams = JArray.Parse(jobjResult["params"].ToString());
            // Only the first param is read, as the form id; its @id is not checked.
            string formID = jparams[0]["value"].ToString();

            U8Login.clsLoginClass loginClass = new U8Login.clsLoginClass();
            loginClass.ConstructLogin(userToken);

            string filterMetaXml = "";
            string errorMsg = "";
            // On failure the returned text is a plain message, not JSON, with errorMsg appended
            // after the prefix.
            if(!FilterMobileSrv.GetFilterMetaXml(formID, loginClass, ref filterMetaXml, ref errorMsg))
            {
                result = "调用失败。" + errorMsg;
            }
            else
            {
                // The same login object feeds both calls.
                result = FilterMobileSrv.GenerateFilterJson(filterMetaXml, loginClass);
            }

            return result;
        }
    }
}
