/*
 * Maps resource IDs of the form "Namespace.Name" to localized strings. ResourceService, normally
 * reached through the lazily created Instance, reads Resources.Config.xml and takes the
 * ResourceStrategyMap under the Loader whose Class is "LazyLoader". It builds one
 * ResourceNameSpace per ResNameSpace element, keyed by its NameSpace in _lazyLoaderResDirs. Init
 * does this on the calling thread; InitForPortal does it on a background thread, which lookups
 * join while startInit is set and initialized is not. A lookup goes to the namespace named by the
 * ID's first segment and falls back to "U8Other". ResourceServiceForTrade keeps one such service
 * per trade ID, rooted under Glossary.
 */
using System;
using System.Text;
using System.Resources;
using System.Windows;
using System.Collections.Generic;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using System.Linq;
using Microsoft.Practices.Composite.FileVersion;

namespace SelsaRo.U8.Framework.Resource
{
    /// <summary>
    /// 资源管理服务
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ResourceService
    {
        /// <summary>
        /// 创建资源服务,同时初始化资源服务的公共配置
        /// </summary>
        public ResourceService()
        {
            // Every construction, the singleton's and each trade service's, runs the shared
            // settings load; ResSrvCommon.Init re-reads its settings file only until one read
            // succeeds.
            ResSrvCommon.Init();
        }

        #region public interface
        /// <summary>
        /// 初始化资源,非延迟初始化
        /// </summary>
        /// <param name="strRootPath">指定资源的根路径</param>
        public virtual void InitForPortal(string strRootPath)
        {
            // Does nothing once any namespace is loaded, so a repeated InitForPortal or Init is
            // ignored until UnInit empties the table. A blank path falls back to
            // ResSrvCommon.ResourcePath, and if that is empty too, nothing is loaded.
            if (_lazyLoaderResDirs.Count == 0)
            {
                if (strRootPath != null && strRootPath.Trim().Length > 0)
                {
                    __InitForPortal(strRootPath);
                    // The collector runs only when one has been assigned, and it is started right
                    // after the background load is launched, possibly before that load finishes.
                    if (_garbagesCollector != null)
                    {
                        _garbagesCollector.Run();
                    }
                }
                else
                {
                    string strRoot = ResSrvCommon.ResourcePath;
                    if (strRoot != null && strRoot.Length > 0)
                    {
                        __InitForPortal(strRoot);
                        if (_garbagesCollector != null)
                        {
                            _garbagesCollector.Run();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 初始化资源,非延迟初始化
        /// </summary>
        /// <param name="strRootPath">指定资源的根路径</param>
        public virtual void Init(string strRootPath)
        {
            // Same guard and path fallback as InitForPortal, but the load completes before this
            // returns. The path only decides whether loading happens: __Init reads its
            // configuration from ResSrvCommon.SL_CONFIGPATH whatever path is given.
            if (_lazyLoaderResDirs.Count == 0)
            {
                if (strRootPath != null && strRootPath.Trim().Length > 0)
                {
                    __Init(strRootPath);
                    if (_garbagesCollector != null)
                    {
                        _garbagesCollector.Run();
                    }
                }
                else
                {
                    string strRoot = ResSrvCommon.ResourcePath;
                    if (strRoot != null  && strRoot.Length > 0)
                    {
                        __Init(strRoot);
                        if (_garbagesCollector != null)
                        {
                            _garbagesCollector.Run();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 资源卸载 
        /// </summary>
        public void UnInit()
        {
            // Order matters. A background load is awaited first so it cannot add namespaces after
            // the table is cleared, and the collector is stopped before the namespaces and the
            // cache are released.
            try
            {
                //避免多线程调用时资源服务还没初始化完成就已经开始了卸载,造成死锁
                if (startInit && !initialized)
                {
                    if (__resInitTd != null)
                    {
                        __resInitTd.Join();
                    }
                }

                if (_garbagesCollector != null)
                {
                    _garbagesCollector.Stop();
                }

                if (_nameSpaceQuickNavigationTable.Count > 0)
                {
                    _nameSpaceQuickNavigationTable.Clear();
                }

                foreach (object objResDir in _lazyLoaderResDirs.Values)
                {
                    ResourceNameSpace resDir = objResDir as ResourceNameSpace;
                    if (resDir != null)
                    {
                        resDir.UnLoad();
                    }
                }
                _lazyLoaderResDirs.Clear();
                if (_resourceCache != null)
                {
                    _resourceCache.Destroy();
                }
                // Trade services set bReplaceSymbol to false, so only a service that keeps it
                // true, such as the singleton by default, also tears down every trade service.
                // This also keeps UnInitRes from being re-entered through the trade services' own
                // UnInit.
                if (bReplaceSymbol)
                {
                    ResourceServiceForTrade.UnInitRes();
                }
            }
            catch (Exception resE)
            {
                // Any failure is logged with its stack trace and the namespace table is still
                // emptied, so the next lookup starts a fresh Init; steps not yet reached, such as
                // destroying the cache, are skipped.
                string msg = "资源卸载错误!" + resE.Message + resE.StackTrace;
                ResSrvCommon.WriteResLog(msg);
                _lazyLoaderResDirs.Clear();
            }

        }
        /// <summary>
        /// 获取指定的资源ID对应的资源,未指定语言时使用默认的语言代码
        /// </summary>
        /// <param name="resId">格式为：资源命名空间限定名.资源名称,例如包H的资源Test,则传入H.Test</param>
        /// <param name="cultureName">语言代码</param>
        /// <returns>资源字符串,如果未找到则返回null</returns>
        public string GetString(string resId, string cultureName)
        {
            //避免多线程调用时资源服务还没初始化完成就取资源服务,造成死锁
            if (startInit && !initialized)
            {
                // Only a load started by InitForPortal runs on __resInitTd, and joining it blocks
                // until the namespace table is complete; joining a thread that has already
                // finished returns at once.
                if (__resInitTd != null)
                {
                    __resInitTd.Join();
                }
            }

            string resT = __GetString(resId, cultureName);
            if (resT != null)
            {
                // Post-processing applies only to found strings. With bReplaceSymbol, which is
                // true for the singleton, backslash escapes become control characters, while trade
                // services return the raw text.
                if (bReplaceSymbol)
                {
                    return ResSrvCommon.ReplaceSymbol(resT);
                }
                else
                {
                    return resT;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Same wait and lookup as GetString, but a found string always goes through the SQL quote
        /// handling and never through backslash-escape conversion, whatever bReplaceSymbol holds.
        /// </summary>
        public string GetStringForSQLScript(string resId, string cultureName)
        {
            //避免多线程调用时资源服务还没初始化完成就取资源服务,造成死锁
            if (startInit && !initialized)
            {
                if (__resInitTd != null)
                {
                    __resInitTd.Join();
                }
            }

            string resT = __GetString(resId, cultureName);
            if (resT != null)
            {
                return ResSrvCommon.ReplaceSymbolForSQLScript(resT);
            }
            else
            {
                return null;
            }
        }
        //定义对外的单件接口
        public static ResourceService Instance
        {
            get
            {
                // Created on first access. Its constructor runs ResSrvCommon.Init, but no
                // namespaces are loaded until Init, InitForPortal or the first lookup.
                if (__instance == null)
                {
                    __instance = new ResourceService();
                }
                return __instance;
            }
        }

        public string FindBaseResourceFile(string resId)
        {
            //避免多线程调用时资源服务还没初始化完成就取资源服务,造成死锁
            if (startInit && !initialized)
            {
                if (__resInitTd != null)
                {
                    __resInitTd.Join();
                }
            }

            // An empty table triggers a synchronous Init with the ResourcePath fallback, so
            // lookups work without an explicit Init. It also means a configuration that yields no
            // namespaces is read again on every call.
            if (_lazyLoaderResDirs.Count == 0)
            {
                this.Init(null);
            }
            //使用第一级命名空间作为系统KEY,快速定位
            int dot_pos = resId.IndexOf('.', 0);
            // Routes by the first segment: "H.Test" searches namespace "H" and then "U8Other".
            // "Test" and ".Test", where the dot is absent or at position 0, search only "U8Other".
            if (dot_pos <= 0)//没有包含命名空间的资源,找系统杂项空间
            {
                string sysKey = "U8Other";
                if (_lazyLoaderResDirs.ContainsKey(sysKey))
                {
                    ResourceNameSpace res_dir = _lazyLoaderResDirs[sysKey] as ResourceNameSpace;
                    if (res_dir != null)
                    {
                        return res_dir.FindBaseResourceFile(resId);
                    }
                }
                return null;
            }
            else
            {
                //该资源对应的系统包名称
                string key = resId.Substring(0, dot_pos);
                if (key == null || key.Length == 0)
                {
                    ResSrvCommon.WriteResLog("资源ID无法匹配");
                    return null;
                }

                //查找指定的系统包
                string ret = null;
                if (_lazyLoaderResDirs.ContainsKey(key))
                {
                    ResourceNameSpace res_dir = _lazyLoaderResDirs[key] as ResourceNameSpace;
                    if (res_dir != null)
                    {
                        ret = res_dir.FindBaseResourceFile(resId);
                    }
                }

                //如果包中没有找到,查找系统杂项空间
                if (ret == null)
                {
                    string u8Second_key = "U8Other";
                    if (_lazyLoaderResDirs.ContainsKey(u8Second_key))
                    {
                        ResourceNameSpace res_dir = _lazyLoaderResDirs[u8Second_key] as ResourceNameSpace;
                        if (res_dir != null)
                        {
                            ret = res_dir.FindBaseResourceFile(resId);
                        }
                    }
                }

                return ret;
            }
        }
        #endregion public interface

        #region 初始化速度很慢的问题

        /// <summary>
        /// 原初始化路径
        /// </summary>
        /// <param name="strRootPath"></param>
        private void __InitForPortal(string strRootPath)
        {
            // These flags mark a load in progress; lookups and UnInit wait on the thread only
            // while startInit is true and initialized is false.
            startInit = true;
            initialized = false;

            try
            {
                // Parsed on the calling thread and kept in resDom for InitResThread. If it cannot
                // be read, the error is logged, no thread starts, and the flags stay in the
                // in-progress state.
                resDom = XDocument.Load(ResSrvCommon.GetFileStream(ResSrvCommon.SL_CONFIGPATH + ResSrvCommon.RESOURCECONFIGFILE));
            }
            catch (Exception e)
            {
                string msg = "加载资源配置文件出错，原因:" + e.Message;
                ResSrvCommon.WriteResLog(msg);
                return;
            }
            // The namespaces are built off the caller's thread. A caller that reaches GetString,
            // GetStringForSQLScript, FindBaseResourceFile or UnInit before the build ends blocks
            // in Join.
            __resInitTd = new Thread(new ThreadStart(InitResThread));
            __resInitTd.Start();
        }

        /// <summary>
        /// 资源初始化
        /// </summary>
        /// <param name="strRootPath"></param>
        private void __Init(string strRootPath)
        {
            // Same flags as the portal load, but they are reset below on this same thread; here no
            // thread is created, so the join in the lookups is skipped.
            startInit = true;
            initialized = false;            

            XDocument xmlDoc = null;
            try
            {
                xmlDoc = XDocument.Load(ResSrvCommon.GetFileStream(ResSrvCommon.SL_CONFIGPATH + ResSrvCommon.RESOURCECONFIGFILE));
            }
            catch (Exception e)
            {
                string msg = "加载资源配置文件出错，原因:" + e.Message;
                ResSrvCommon.WriteResLog(msg);
                return;
            }
            
            //查找资源配置信息中的资源处理机制部分
            XElement objResInfo = null;
            // Takes the ResourceStrategyMap of the first Loader whose Class attribute is
            // "LazyLoader". A missing root, a Loader without Class, or any other error leaves
            // objResInfo null, so nothing is loaded, yet the load is still marked complete.
            try
            {
                foreach (XElement objNode in
                    xmlDoc.Element("ResourceStrategyMap").Elements("Loader"))
                {
                    if (objNode.Attribute("Class").Value == "LazyLoader")
                    {
                        objResInfo = objNode.Element("ResourceStrategyMap");
                        break;
                    }
                }
            }
            catch (Exception)
            {
                objResInfo = null;
            }
         

            //循环命名空间,每个命名空间下会调用该命名空间节点下的加载机制周期性加载
            if (objResInfo != null)
            {
                foreach (XElement xmlNode in objResInfo.Elements("ResNameSpace"))
                {
                    if (xmlNode.NodeType == XmlNodeType.Element)
                    {
                        // Each namespace is built from its own XML element. One with a missing or
                        // empty NameSpace is dropped, and a repeated NameSpace replaces the
                        // earlier entry.
                        ResourceNameSpace resName = new ResourceNameSpace();
                        resName.ResFileDir = _sResFileDir;
                        resName.CreateResourceDir(xmlNode);
                        if (resName.NameSpace != null && resName.NameSpace.Length > 0)
                        {
                            _lazyLoaderResDirs[resName.NameSpace] = resName;
                        }
                    }
                }
            }

            // Marks the load finished whether or not any namespace was added.
            startInit = false;
            initialized = true;
        }
        /// <summary>
        /// 初始化资源的线程
        /// </summary>
        private void InitResThread()
        {
            if (resDom == null)
            {
                return;
            }
            XElement objResInfo = null;
            try
            {

                foreach (XElement objNode in
                    resDom.Element("ResourceStrategyMap").Elements("Loader"))
                {
                    if (objNode.Attribute("Class").Value == "LazyLoader")
                    {
                        objResInfo = objNode.Element("ResourceStrategyMap");
                        break;
                    }
                }
            }
            catch (Exception)
            {
                objResInfo = null;
            }

            //循环命名空间,每个命名空间下会调用该命名空间节点下的加载机制周期性加载
            if (objResInfo != null)
            {
                foreach (XElement xmlNode in objResInfo.Elements("ResNameSpace"))
                {
                    if (xmlNode.NodeType == XmlNodeType.Element)
                    {
                        ResourceNameSpace resName = new ResourceNameSpace();
                        resName.ResFileDir = _sResFileDir;
                        resName.CreateResourceDir(xmlNode);
                        if (resName.NameSpace != null && resName.NameSpace.Length > 0)
                        {
                            _lazyLoaderResDirs[resName.NameSpace] = resName;
                        }
                    }
                }
            }

            // The flags change only after every namespace has been added, so a lookup arriving
            // during the load still sees the in-progress state and joins.
            startInit = false;
            initialized = true;
        }
        #endregion
        private string __GetString(string resId, string cultureName)
        {
            // Blank culture names take the current local ID from LocalService. Any casing of
            // zh-cn, zh-tw and en-us is rewritten to zh-CN, zh-TW and en-US, and other names pass
            // unchanged: "EN-us" becomes "en-US", but "fr-fr" stays "fr-fr".
            if (cultureName == null || cultureName.Trim().Length == 0)
            {
                cultureName = LocalService.GetLocalID();
            }
            if (cultureName.ToLower() == "zh-cn")
            {
                cultureName = "zh-CN";
            }
            else if (cultureName.ToLower() == "zh-tw")
            {
                cultureName = "zh-TW";
            }
            else if (cultureName.ToLower() == "en-us")
            {
                cultureName = "en-US";
            }
            if (_lazyLoaderResDirs.Count == 0)
            {
                this.Init(null);
            }
            //使用第一级命名空间作为系统KEY,快速定位
            int dot_pos = resId.IndexOf('.', 0);
            // Same routing as FindBaseResourceFile. A namespace that returns null for the string
            // in this culture leads to the "U8Other" attempt.
            if (dot_pos <= 0)//没有包含命名空间的资源,找系统杂项空间
            {
                string sysKey = "U8Other";
                if (_lazyLoaderResDirs.ContainsKey(sysKey))
                {
                    ResourceNameSpace res_dir = _lazyLoaderResDirs[sysKey] as ResourceNameSpace;
                    if (res_dir != null)
                    {
                        return res_dir.GetString(resId, cultureName);
                    }
                }
                return null;
            }
            else
            {
                //该资源对应的系统包名称
                string key = resId.Substring(0, dot_pos);
                if (key == null || key.Length == 0)
                {
                    ResSrvCommon.WriteResLog("资源ID无法匹配");
                    return null;
                }

                //查找指定的系统包
                string ret = null;
                if (_lazyLoaderResDirs.ContainsKey(key))
                {
                    ResourceNameSpace res_dir = _lazyLoaderResDirs[key] as ResourceNameSpace;
                    if (res_dir != null)
                    {
                        ret = res_dir.GetString(resId, cultureName);
                    }
                }

                //如果包中没有找到,查找系统杂项空间
                if (ret == null)
                {
                    string u8Second_key = "U8Other";
                    if (_lazyLoaderResDirs.ContainsKey(u8Second_key))
                    {
                        ResourceNameSpace res_dir = _lazyLoaderResDirs[u8Second_key] as ResourceNameSpace;
                        if (res_dir != null)
                        {
                            ret = res_dir.GetString(resId, cultureName);
                        }
                    }
                }
                return ret;
            }
        }
        /// <summary>
        /// Resolves through _nameSpaceQuickNavigationTable instead of _lazyLoaderResDirs, starting
        /// with the whole ID as the namespace name; the culture handling and on-demand Init match
        /// __GetString.
        /// </summary>
        private string __GetStringQuickly(string resId, string cultureName)
        {
            if (cultureName == null || cultureName.Trim().Length == 0)
            {
                cultureName = LocalService.GetLocalID();
            }
            if (cultureName.ToLower() == "zh-cn")
            {
                cultureName = "zh-CN";
            }
            else if (cultureName.ToLower() == "zh-tw")
            {
                cultureName = "zh-TW";
            }
            else if (cultureName.ToLower() == "en-us")
            {
                cultureName = "en-US";
            }

            if (_lazyLoaderResDirs.Count == 0)
            {
                this.Init(null);
            }

            //该资源对应的系统包名称
            string key = resId;
            return __GetStringIterator(key, resId, cultureName);
        }

        private string __GetStringFromU8Other(string resId, string cultureName)
        {
            string sysKey = "U8Other";
            if (_nameSpaceQuickNavigationTable.ContainsKey(sysKey))
            {
                ResourceNameSpace res_dir = _nameSpaceQuickNavigationTable[sysKey] as ResourceNameSpace;
                if (res_dir != null)
                {
                    return res_dir.GetStringQuickly(resId, cultureName);
                }
            }
            return null;
        }

        /// <summary>
        /// Walks from the most specific namespace upward, dropping the last segment each time. For
        /// "A.B.C" it checks "A.B.C", then "A.B", then "A". The first namespace present whose
        /// GetStringQuickly returns non-null wins, and once no dot remains, "U8Other" is asked
        /// last.
        /// </summary>
        private string __GetStringIterator(string nameSpace, string resId, string cultureName)
        {
            int dot_pos = -1;
            //循环查找直到查到目标空间节点
            while (!_nameSpaceQuickNavigationTable.ContainsKey(nameSpace))
            {
                dot_pos = nameSpace.LastIndexOf('.');
                if (dot_pos <= 0)
                {
                    return __GetStringFromU8Other(resId, cultureName);
                }
                nameSpace = nameSpace.Substring(0, dot_pos);
            }
            //指定资源空间存在,开始查找
            ResourceNameSpace res_dir = _nameSpaceQuickNavigationTable[nameSpace] as ResourceNameSpace;
            if (res_dir != null)
            {
                string retInner = res_dir.GetStringQuickly(resId, cultureName);
                if (retInner != null)
                {
                    return retInner;
                }
            }

            // A namespace that is present but lacks the string sends the search one level up by
            // recursion, so the depth is bounded by the number of dots in the ID.
            dot_pos = nameSpace.LastIndexOf('.');
            if (dot_pos <= 0)
            {
                return __GetStringFromU8Other(resId, cultureName);
            }
            nameSpace = nameSpace.Substring(0, dot_pos);

            return __GetStringIterator(nameSpace, resId, cultureName);
        }

        #region private field
        private static ResourceService __instance;
        private ResourceCache _resourceCache;
        private GarbagesCollector _garbagesCollector;
        /// <summary>
        /// Together these mark a load in progress (startInit true, initialized false); after a
        /// completed load startInit is false and initialized true.
        /// </summary>
        private bool initialized;
        private bool startInit;
        private Thread __resInitTd;
        private XDocument resDom;
        /// <summary>
        /// Maps a namespace name to its ResourceNameSpace. Values are stored as object and cast
        /// with as, so an entry of another type is skipped; keys come from the ID's first segment
        /// or are "U8Other".
        /// </summary>
        private Dictionary<object, object> _lazyLoaderResDirs = new Dictionary<object, object>();
        private Dictionary<object, object> _nameSpaceQuickNavigationTable = new Dictionary<object, object>();
        private string _sResFileDir = "";
        /// <summary>
        /// Chooses escape conversion in GetString and whether UnInit also releases trade services;
        /// ResourceServiceForTrade sets it to false.
        /// </summary>
        public bool bReplaceSymbol = true;
        public bool bReplaceTradeVar = true;
        #endregion
    }
    /// <summary>
    /// 资源处理服务
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ResourceServiceForTrade : ResourceService
    {
        #region 构造函数
        /// <summary>
        /// 创建一个行业资源处理服务
        /// </summary>
        public ResourceServiceForTrade()
        {
            // Runs after the base constructor, so ResSrvCommon.Init has already run; the trade ID
            // defaults to the current TradeInfoService.TradeID.
            _sTradeId = TradeInfoService.TradeID;
            bReplaceSymbol = false;
        }

        /// <summary>
        /// 创建指定行业号的行业资源处理服务
        /// </summary>
        /// <param name="sTradeId">指定的行业号</param>
        public ResourceServiceForTrade(string sTradeId)
            : this()
        {
            // this() first reads TradeInfoService.TradeID, which the given ID then replaces.
            _sTradeId = sTradeId;
            bReplaceSymbol = false;
        }
        #endregion

        #region public interface
        /// <summary>
        /// 获取当前资源服务对应的行业号
        /// </summary>
        public string TradeID
        {
            get
            {
                return this._sTradeId;
            }
        }

        /// <summary>
        /// 根据指定的行业号返回其对应的资源服务,如果指定的行业号为空则返回默认行业
        /// 号的资源服务,如果对应的资源服务不存在则为其创建一个资源服务
        /// 然后返回,如果没有取到当前行业用户信息且该行业号为空则返回null
        /// </summary>
        /// <param name="sTradeId">指定的行业号</param>
        /// <returns>对应的行业资源服务,如果指定的行业号为空且获取默认的行业号失败则返回null</returns>
        public static ResourceServiceForTrade GetResourceService(string sTradeId)
        {
            // A blank ID falls back to TradeInfoService.TradeID; if that is blank too, there is no
            // service to return, so callers must handle null.
            if (sTradeId == null || sTradeId.Trim().Length == 0)
            {
                sTradeId = TradeInfoService.TradeID;
            }
            if (sTradeId == null || sTradeId.Trim().Length == 0)
            {
                return null;
            }
            // An existing service for the ID is returned without taking the lock.
            if (_resourceServices.Count > 0 && _resourceServices.ContainsKey(sTradeId))
            {
                return _resourceServices[sTradeId] as ResourceServiceForTrade;
            }

            // Under the lock, a new service is built, initialized with the default Glossary path
            // for its ID, and stored, replacing any entry already held under that ID.
            lock (_resourceServices)
            {
                ResourceServiceForTrade resTrade = new ResourceServiceForTrade(sTradeId);
                resTrade.Init(null);        //调用默认参数的初始化函数,因为在初始化函数中代码会处理该参数的
                _resourceServices[sTradeId] = resTrade;
                return resTrade;
            }
        }

        /// <summary>
        /// 释放行业资源服务的所有资源
        /// </summary>
        public static void UnInitRes()
        {
            // Called from the main service's UnInit. A trade service's own UnInit does not call
            // back here because its bReplaceSymbol is false, and emptying the dictionary makes
            // later GetResourceService calls build new services.
            if (_resourceServices.Count > 0)
            {
                foreach (object objResSrv in _resourceServices.Values)
                {
                    ResourceServiceForTrade resSrv = objResSrv as ResourceServiceForTrade;
                    if (resSrv != null)
                    {
                        resSrv.UnInit();
                    }
                }
                _resourceServices.Clear();
            }
        }

        /// <summary>
        /// 初始化行业资源
        /// </summary>
        /// <param name="strTradeResPath">指定行业资源根路径,如果为空则使用
        /// ResSrvCommon.ResourcePath + "\\Glossary\\行业ID"作为根路径</param>
        public override void Init(string strTradeResPath)
        {
            //如果为空则使用指定的行业资源路径
            if (strTradeResPath != null && strTradeResPath.Trim().Length > 0)
            {
                // Appends Glossary with a single separator, so "Root" and "Root\" both give
                // "Root\Glossary\". A blank path uses ResourcePath instead, so with trade ID "T1"
                // the result is "/Resources\Glossary\T1". The composed path is never empty, so the
                // base class never falls back to its own root.
                if (strTradeResPath.EndsWith("\\"))
                {
                    strTradeResPath = strTradeResPath + "Glossary\\";
                }
                else
                {
                    strTradeResPath += "\\Glossary\\";
                }
            }
            else//否则使用默认的行业资源路径
            {
                strTradeResPath = ResSrvCommon.ResourcePath + "\\Glossary\\";
            }
            strTradeResPath = strTradeResPath + this._sTradeId;

            // base.Init still returns at once if this trade service already holds namespaces.
            base.Init(strTradeResPath);
        }
        /// <summary>
        /// 初始化行业资源
        /// </summary>
        /// <param name="strTradeResPath">指定行业资源根路径,如果为空则使用
        /// ResSrvCommon.ResourcePath + "\\Glossary\\行业ID"作为根路径</param>
        public override void InitForPortal(string strTradeResPath)
        {
            //如果为空则使用指定的行业资源路径
            if (strTradeResPath != null && strTradeResPath.Trim().Length > 0)
            {
                // Same path composition as Init, followed by the background load.
                if (strTradeResPath.EndsWith("\\"))
                {
                    strTradeResPath = strTradeResPath + "Glossary\\";
                }
                else
                {
                    strTradeResPath += "\\Glossary\\";
                }
            }
            else//否则使用默认的行业资源路径
            {
                strTradeResPath = ResSrvCommon.ResourcePath + "\\Glossary\\";
            }
            strTradeResPath = strTradeResPath + this._sTradeId;

            base.InitForPortal(strTradeResPath);
        }
        #endregion

        #region private field
        /// <summary>
        /// 存放资源服务的集合
        /// </summary>        
        private static Dictionary<object, object> _resourceServices = new Dictionary<object, object>();

        /// <summary>
        /// 当前资源服务关联的行业号
        /// </summary>
        private string _sTradeId = "";
        #endregion

    }
}
