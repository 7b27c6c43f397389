/*
 * Dispatches mobile requests by action name. It reads actionname from the request JSON, lowercases
 * it, and on first use registers the matching handler type from typeDictionary with
 * ActionDispatcher. ActionDispatcher then runs the handler. Any exception on this path becomes a
 * JSON error reply with flag 1 and the message in desc.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
//移动接口参考相应的API
using UFIDA.U8.UAP.Services.ULinkMobileRepoertService;


namespace UFIDA.U8.UAP.Services.ULinkMobileReportServiceImplement
{
    using UFIDA.U8.UAP.Services.UAPMobileService;

    [CLSCompliant(true)]
    public class ULinkMobileActionService
    {
        public String GetServiceMsg(ref string token, string requestXml, ref string responseXml)
        {

            string result = "";
            try
            {
                string actionname = JsonTransfer.ReadJson(requestXml, "actionname").ToLower();

                if (!ActionDispatcher.IsRegistered(actionname))
                {
                    // A name missing from typeDictionary throws KeyNotFoundException here, and the
                    // catch turns it into an error reply.
                    ActionDispatcher.Register(actionname, typeDictionary[actionname]);
                }

                //流程参考mr的act接口
                result = ActionDispatcher.Execute(token, actionname, requestXml, ref responseXml);
            }
            catch (Exception exp)
            {
                result = ReturnErrorInfo(exp.Message);
            }
            return result;
        }
        /// <summary>
        /// 返回错误信息
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private string ReturnErrorInfo(string errorInfo)
        {
            StringBuilder tresult = new StringBuilder();

            tresult.Append("{");
            tresult.Append("\"resresult\":{");
            tresult.Append("\"flag\":\"1\",");
            tresult.Append("\"desc\":\"调用失败：");
            string escapedInfo = JsonConvert.ToString(errorInfo ?? string.Empty);
            // JsonConvert.ToString returns a quoted, escaped JSON string, and dropping its first
            // and last characters leaves the escaped body. For example, a message a"b becomes a\"b
            // inside desc.
            tresult.Append(escapedInfo.Substring(1, escapedInfo.Length - 2));
            tresult.Append("\",");
            tresult.Append("\"resdata\":{}}}");


            return tresult.ToString();
        }



        /// <summary>
        /// Keys are lowercase because the action name is lowercased before the lookup.
        /// </summary>
        private Dictionary<string, Type> typeDictionary = new Dictionary<string, Type>()
        {
            {"login",typeof(ActionLoginHandler)},
            {"getreportlist",typeof(ActionGetReportListHandler)},
            {"getqueryscheme",typeof(ActionGetquerySchemeHandler)},
            {"getrefer",typeof(ActionGetReferHandler)},
            {"getreport",typeof(ActionGetReportHandler)},
            {"getreportchart",typeof(ActionGetReportChartHandler)}

        };

    }
    
}
