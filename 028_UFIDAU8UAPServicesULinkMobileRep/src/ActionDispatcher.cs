/*
 * Runs mobile report actions by name. Register stores one handler type per name in a shared,
 * lock-guarded dictionary, and Execute creates a new handler of that type for each call, passing
 * the token, request and response through. JsonTransfer reads a top-level value from a request and
 * reshapes refer-list JSON into the mobile reply format.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace UFIDA.U8.UAP.Services.ULinkMobileRepoertService
{
    /// <summary>
    /// 移动报表动作的处理者：收到登录令牌与JSON请求，返回JSON应答
    /// </summary>
    public abstract class MRActionHandler
    {
        public abstract string Execute(string userToken, string request, ref string response);
    }

    /// <summary>
    /// 按动作名登记处理者类型，执行时创建该类型的处理者
    /// </summary>
    public static class ActionDispatcher
    {
        private static readonly Dictionary<string, Type> handlers = new Dictionary<string, Type>();

        public static bool IsRegistered(string actionName)
        {
            lock (handlers)
                return handlers.ContainsKey(actionName);
        }

        public static void Register(string actionName, Type handlerType)
        {
            // Registering a name again replaces its type, so the last registration wins.
            lock (handlers)
                handlers[actionName] = handlerType;
        }

        public static string Execute(string token, string actionName, string request, ref string response)
        {
            Type handlerType;
            // Only the lookup is locked: an unregistered name throws KeyNotFoundException, and the
            // handler runs outside the lock.
            lock (handlers)
                handlerType = handlers[actionName];
            // The type needs a parameterless constructor and must derive from MRActionHandler,
            // otherwise creation or the cast throws.
            MRActionHandler handler = (MRActionHandler)Activator.CreateInstance(handlerType);
            return handler.Execute(token, request, ref response);
        }
    }

    /// <summary>
    /// 移动接口的JSON读取与转换
    /// </summary>
    public static class JsonTransfer
    {
        /// <summary>
        /// 读JSON对象顶层的一个值，没有该键时为null
        /// </summary>
        public static string ReadJson(string json, string key)
        {
            // For a string value ToString gives the bare text, so reading "a" from {"a":"x"}
            // returns x; the key lookup is case-sensitive.
            JToken value = JObject.Parse(json)[key];
            return value == null ? null : value.ToString();
        }

        /// <summary>
        /// 参照的XML转成的JSON（{"refer":{"row":…}}，属性名带@，一行时不是数组）转为移动应答：
        /// {"resresult":{"flag":"0","desc":"","resdata":{"refer":[{列名:值,…},…]}}}
        /// </summary>
        public static string ReferListToJson(string json)
        {
            JArray list = new JArray();
            JToken refer = JObject.Parse(json)["refer"];
            // If refer is missing or is not an object, the reply still carries flag "0" with an
            // empty list.
            if (refer is JObject)
            {
                foreach (JProperty rows in ((JObject)refer).Properties())
                {
                    // A single row arrives as an object, not an array, so it is wrapped;
                    // {"refer":{"row":{"@code":"01"}}}, for example, yields [{"code":"01"}].
                    foreach (JToken row in rows.Value is JArray ? (JArray)rows.Value : new JArray(rows.Value))
                    {
                        JObject item = new JObject();
                        if (row is JObject)
                        {
                            foreach (JProperty column in ((JObject)row).Properties())
                                item[column.Name.TrimStart('@')] = column.Value;
                        }
                        list.Add(item);
                    }
                }
            }
            JObject result = new JObject(new JProperty("resresult", new JObject(
                new JProperty("flag", "0"), new JProperty("desc", ""), new JProperty("resdata", new JObject(new JProperty("refer", list))))));
            return result.ToString(Newtonsoft.Json.Formatting.None);
        }
    }
}
