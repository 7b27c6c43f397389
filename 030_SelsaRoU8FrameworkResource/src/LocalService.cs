/*
 * Resolves the language identifier used for resource lookups. A per-thread override takes priority
 * over a process-wide value, and zh-CN is the last fallback. Both setters reject null or blank
 * input, normalize the casing of zh-CN, zh-TW and en-US, and pass other identifiers unchanged.
 * CultureInfo objects are also cached by name, so each culture is built once.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Resources;
using System.Threading;
namespace SelsaRo.U8.Framework.Resource
{
    [ComVisible(false)]
    public class ThreadLocalIdColl
    {
        public object threadLocalIdCollLock;
        public Dictionary<Object, object> threadLocalIDTable;
    }

    /// <summary>
    /// 多语言支持服务,主要为多线程实现语言标识的进程/线程共用处理
    /// </summary>
    [ComVisible(false)]
    public class LocalService
    {
        [DllImport("Kernel32.dll", CharSet = CharSet.Auto)]
        static extern int GetCurrentThreadId();

        [DllImport("Kernel32.dll", CharSet = CharSet.Auto)]
        static extern int GetCurrentProcessId();

        /// <summary>
        /// ThreadStatic gives every thread its own copy, initially null, so a value set on one
        /// thread is never seen on another.
        /// </summary>
        [ThreadStatic]
        private static string __threadLocalID;

        /// <summary>
        ///    本进程的语言标识
        /// </summary>
        private static String __processLocalID = null;

        /// <summary>
        /// 进程的语言环境标识容器锁 
        /// </summary>
        private static object __processLocalIDCollLock = new Object();

        //
        // Summary:
        //     Sets Process Local ID
        public static void SetProcessLocalID(String localID)
        {
            if (localID == null)
            {
                throw new ArgumentNullException("localID");
            }
            if (localID.Trim().Length == 0)
            {
                throw new ArgumentException("Parameter \"localID\" length can't for zero", "localID");
            }
            String localId = "";
            if (localID.ToLower() == "zh-cn")
                localId = "zh-CN";
            else if (localID.ToLower() == "zh-tw")
                localId = "zh-TW";
            else if (localID.ToLower() == "en-us")
                localId = "en-US";
            else
                localId = localID;

            // Clears only the calling thread's override, so this thread follows the new process
            // value; other threads keep any override they set.
            __threadLocalID = "";
            __processLocalID = localId;
        }

        /// <summary>
        /// 指定线程的语言环境
        /// </summary>
        /// <param name="localID"></param>
        public static void SetThreadLocalID(String localID)
        {
            if (localID == null)
            {
                throw new ArgumentNullException("localID");
            }
            if (localID.Trim().Length == 0)
            {
                throw new ArgumentException("Parameter \"localID\" length can't for zero", "localID");
            }
            String localId = "";
            if (localID.ToLower() == "zh-cn")
                localId = "zh-CN";
            else if (localID.ToLower() == "zh-tw")
                localId = "zh-TW";
            else if (localID.ToLower() == "en-us")
                localId = "en-US";
            else
                localId = localID;
            // Takes effect only on the calling thread. On a thread-pool thread the value remains
            // for later work that runs on that thread.
            __threadLocalID = localId;

        }
        //
        // Summary:
        //     获取本地化标识
        //
        // Returns:
        //     返回本地化标识
        public static String GetLocalID()
        {
            // Blank values count as unset. Example: a thread value of "" and a process value of
            // "en-US" give "en-US"; with neither set the result is "zh-CN".
            if (__threadLocalID == null || __threadLocalID.Trim().Length == 0)
            {
                if (__processLocalID == null || __processLocalID.Trim().Length == 0)
                {
                    return "zh-CN";
                }
                else
                    return __processLocalID;
            }
            else
                return __threadLocalID;
        }

        /// <summary>
        /// 获取默认启动环境国际标识名称(待向.Net客户端配置释放)
        /// </summary>
        public static string DefaultCultureName
        {
            get
            {
                try
                {
                    string localId = GetLocalID();
                    if (localId == null || localId.Trim().Length == 0)
                    {
                        return System.Threading.Thread.CurrentThread.CurrentCulture.Name;
                    }
                    return localId;
                }
                catch 
                {
                    // Any exception yields null instead of propagating.
                    return null;
                }
            }
        }



        /// <summary>
        /// 获取指定国家、地区文化信息
        /// </summary>
        /// <param name="cultureName">国家、地区文化标识名称</param>
        /// <returns></returns>
        public static System.Globalization.CultureInfo GetCultureInfo(String cultureName)
        {
            // The cache is a plain Dictionary, so every access to it is taken under a lock.
            lock (__cultureInfoTbl)
            {
            // Keys are culture names exactly as passed and are compared case-sensitively, so
            // "en-us" and "en-US" are cached separately. A null name makes ContainsKey throw.
            if (__cultureInfoTbl.ContainsKey(cultureName))
            {
                Object o = __cultureInfoTbl[cultureName];
                if (o != null)
                {
                    return (System.Globalization.CultureInfo)o;
                }
            }
            // An unknown name makes the CultureInfo constructor throw, and nothing is cached for
            // that name.
            System.Globalization.CultureInfo  cultureInfo = new System.Globalization.CultureInfo(cultureName);
            __cultureInfoTbl[cultureName] = cultureInfo;
            return cultureInfo;
            }
        }

        /// <summary>
        /// 缓存的期间语言国家文化名称
        /// </summary>
        private static Dictionary<Object, object> __cultureInfoTbl = new Dictionary<Object, object>();
    }
}
