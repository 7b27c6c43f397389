/*
 * Represents one resource file held in an assembly read from disk as bytes. Load reads
 * "<ResFileName>.<local id>.dll" from ResSrvCommon's resource path, loads it with Assembly.Load,
 * and wraps it in a ResourceManager whose base name is the file name plus culture. GetString
 * counts the access, loads lazily, and reloads when the requested culture differs from the end of
 * that base name. After a successful Load, a background thread adds the package to the shared
 * cache, handing off to a replacement strategy once the cache is full. loadLock guards Load, while
 * setters, the counter and UnLoad lock on the instance.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Resources;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Runtime.InteropServices;
using System.Windows;

namespace SelsaRo.U8.Framework.Resource
{
    [ComVisible(false)]
    public class ResourcePackage
    {
        /// <summary>
        /// Not used for loading here, since paths come from SL_RESOURCEPATH; ResourceNameSpace
        /// prefixes it when reporting a package's file.
        /// </summary>
        public string ResFileDir = "";

        public ResourcePackage()
        {
        }

        public ResourcePackage(System.Collections.IList resCache)
        {
            _resCache = resCache;
        }

        private ResourceManager _resMgr;
        private string _resFileName = "";
        private System.Collections.IList _resCache;

        /// <summary>
        /// Load locks this object while UnLoad locks the instance, so the two do not exclude each
        /// other.
        /// </summary>
        private object loadLock = new object();

        public string ResFileName
        {
            get { return _resFileName; }
            set
            {
                // Passing lockTaken by ref makes sure Exit runs only when Enter succeeded; the
                // getter reads without locking.
                bool __lock__ = false;
                try
                {
                    Monitor.Enter(this, ref __lock__);
                    _resFileName = value;
                }
                finally
                {
                    if (__lock__) Monitor.Exit(this);
                }
            }
        }

        private DateTime _accessTimeLamp = DateTime.Now;
        public System.DateTime AccessTimeLamp
        {
            get { return _accessTimeLamp; }
            set
            {
                bool __lock__ = false;
                try
                {
                    Monitor.Enter(this, ref __lock__);
                    _accessTimeLamp = value;
                }
                finally
                {
                    if (__lock__) Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Incremented under the instance lock by AddAccCount on every GetString, but read without
        /// a lock.
        /// </summary>
        private long _accessCount = 0;
        public long AccessCount
        {
            get { return _accessCount; }
        }

        public void AddAccCount()
        {
            bool __lock__ = false;
            try
            {
                Monitor.Enter(this, ref __lock__);
                this._accessCount++;
            }
            finally
            {
                if (__lock__) Monitor.Exit(this);
            }
        }

        private bool _isLoaded = false;
        public bool IsLoaded
        {
            get { return _isLoaded; }
        }


        /// <summary>
        /// Returns at once when already loaded. For ResFileName "String.U8.AA" and local id "zh-CN"
        /// it reads "String.U8.AA.zh-CN.dll". Failures are logged and leave _isLoaded false, so the
        /// next GetString tries again.
        /// </summary>
        public void Load()
        {
            bool __lock__ = false;
            try
            {
                Monitor.Enter(loadLock, ref __lock__);

                if (_isLoaded)
                {
                    return;
                }

                if (_resMgr == null)
                {
                    try
                    {

                        string localId = LocalService.GetLocalID();
                        string fileName = _resFileName + "." + localId;
                        MemoryStream assemblyBytes = new MemoryStream();
                        using (Stream s = ResSrvCommon.GetFileStream(ResSrvCommon.SL_RESOURCEPATH + fileName + ".dll")) s.CopyTo(assemblyBytes);
                        // The file is copied into memory inside the using block, so the stream is
                        // closed before the assembly is loaded from the bytes.
                        Assembly resAssemblyMgr = Assembly.Load(assemblyBytes.ToArray());

                        if (resAssemblyMgr == null)
                        {
                            string Msg = "加载资源dll:" + ResSrvCommon.SL_RESOURCEPATH + fileName + "失败";
                            ResSrvCommon.WriteResLog(Msg);
                            return;
                        }
                        // The base name is the full file name, e.g. "String.U8.AA.zh-CN", whose
                        // last five characters GetString compares with the requested culture.
                        _resMgr = new System.Resources.ResourceManager(fileName, resAssemblyMgr);
                        if (_resMgr != null)
                        {
                            _isLoaded = true;
                            if (_resCache != null)
                            {
                                // The cache push runs on its own thread, so Load does not wait for
                                // it; it runs only when a cache list was supplied.
                                Thread worker = new Thread(new ThreadStart(PushToCacheThread));
                                worker.Start();
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        string Msg = "加载资源" + _resFileName + "失败，原因:" + e.Message;
                        ResSrvCommon.WriteResLog(Msg);
                    }
                }//end if (null==_resMgr)
            }
            finally
            {
                if (__lock__) Monitor.Exit(loadLock);
            }
        }

        /// <summary>
        /// Clearing _resCache first makes a push thread that has not yet read the field skip adding
        /// this package. Setting _isLoaded false makes the next GetString load again.
        /// </summary>
        public void UnLoad()
        {
            bool __lock__ = false;
            try
            {
                Monitor.Enter(this, ref __lock__);
                try
                {
                    _resCache = null;
                    if (this._resMgr != null)
                    {
                        this._resMgr.ReleaseAllResources();
                        _resMgr = null;
                        ResSrvCommon.WriteResLog("垃圾包" + this.ResFileName + "卸载完成!");
                    }
                    _isLoaded = false;
                }
                catch (Exception e)
                {
                    string Msg = "资源文件" + this.ResFileName + "卸载错误!" + e.Message + e.StackTrace;
                    ResSrvCommon.WriteResLog(Msg);
                }
            }
            finally
            {
                if (__lock__) Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Returns immediately; only a failure to start the thread is logged here, and UnLoad logs
        /// its own errors.
        /// </summary>
        public void AsyncUnLoad()
        {
            try
            {
                Thread worker = new Thread(new ThreadStart(UnLoad));
                worker.Start();
            }
            catch (Exception e)
            {
                string Msg = "卸载资源" + _resFileName + "失败，原因:{" + e.Message + "}" + e.StackTrace;
                ResSrvCommon.WriteResLog(Msg);
            }
        }

        /// <summary>
        /// 没有做线程锁定
        /// </summary>
        private void Reload(string cultureName)
        {
            // 清除缓存
            if (this._resMgr != null)
            {
                // Reload runs without any lock and replaces the manager with one for the requested
                // culture, releasing the old one's cached sets first.
                this._resMgr.ReleaseAllResources();
            }

            try
            {
                // For culture "en-US" this reads "String.U8.AA.en-US.dll", and the new base name
                // then ends in "en-US".
                string fileName = _resFileName + "." + cultureName;
                MemoryStream assemblyBytes = new MemoryStream();
                using (Stream s = ResSrvCommon.GetFileStream(ResSrvCommon.SL_RESOURCEPATH + fileName + ".dll")) s.CopyTo(assemblyBytes);
                Assembly resAssemblyMgr = Assembly.Load(assemblyBytes.ToArray());
                if (resAssemblyMgr == null)
                {
                    string Msg = "加载资源dll:" + ResSrvCommon.SL_RESOURCEPATH + fileName + "失败";
                    ResSrvCommon.WriteResLog(Msg);
                    return;
                }
                _resMgr = new System.Resources.ResourceManager(fileName, resAssemblyMgr);
            }
            catch (Exception e)
            {
                string Msg = "加载资源" + _resFileName + "失败，原因:" + e.Message;
                ResSrvCommon.WriteResLog(Msg);
                // No package for this culture: this lookup misses, and the next one loads afresh.
                _resMgr = null;
                _isLoaded = false;
            }
        }

        public string GetString(string resId, string cultureName)
        {
            this.AddAccCount();
            this.AccessTimeLamp = DateTime.Now;

            // An empty or blank name falls back to the local id. Only three names have their case
            // normalised, e.g. "ZH-cn" becomes "zh-CN"; others are kept as given.
            if ((cultureName == null) || (cultureName.Trim().Length == 0)) cultureName = LocalService.GetLocalID();
            if (cultureName.ToLower() == "zh-cn") cultureName = "zh-CN";
            else if (cultureName.ToLower() == "zh-tw") cultureName = "zh-TW";
            else if (cultureName.ToLower() == "en-us") cultureName = "en-US";

            if (!IsLoaded) this.Load();

            // The compare ignores case. Example: base "String.U8.AA.zh-CN" asked for "en-US"
            // reloads. A culture name that is not five characters long never matches, so every
            // such call reloads.
            if (this._resMgr != null && this._resMgr.BaseName.Substring(this._resMgr.BaseName.Length - 5).ToLower() != cultureName.ToLower())
            {
                this.Reload(cultureName);
            }

            if (this._resMgr != null)
            {
                CultureInfo cultureInfo;
                try
                {
                    // 转换字串为区域语言对象
                    // 如 "zh-CN","enc-US","jp-JP"
                    cultureInfo = LocalService.GetCultureInfo(cultureName);
                }
                catch (Exception e)
                {
                    string Msg = "[cultureInfo]:" + cultureName + "错误，原因:{" + e.Message + "}" + e.StackTrace;
                    ResSrvCommon.WriteResLog(Msg);
                    return null;
                }

                try
                {
                    // The ignoreCase argument of true makes the id match regardless of case; a
                    // missing id gives null.
                    ResourceSet resSet = ResSrvCommon.LoadResourceSet(this._resMgr, cultureInfo);
                    String s = resSet.GetString(resId, true);
                    if (s != null)
                    {
                        // When customizeEnabled is set, each hit appends a line "id,File.xml" to a
                        // fixed log file.
                        if (ResSrvCommon.customizeEnabled)
                        {
                            FileStream fs = new FileStream(@"c:\FormAndResourceLog.txt", FileMode.Append, FileAccess.Write);
                            StreamWriter strmWriter = new StreamWriter(fs);
                            strmWriter.WriteLine(resId + "," + this.ResFileName + ".xml");
                            strmWriter.Close();
                        }
                        return s;
                    }
                    return null;
                }
                catch (Exception e)
                {
                    string Msg = "取资源" + resId + "[" + this.ResFileName + " ]出错，原因:{" + e.Message + "}" + e.StackTrace;
                    ResSrvCommon.WriteResLog(Msg);
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Adds the package only when the cache does not already hold it. At or above ResCacheSize
        /// it hands off to the replacement strategy; if there is none, the package is left out.
        /// Exceptions from Add are swallowed.
        /// </summary>
        private void PushToCacheThread()
        {
            // Read once: UnLoad may clear the field while this thread runs.
            System.Collections.IList resCache = _resCache;
            if (this != null && resCache != null)
            {
                if (!resCache.Contains(this))
                {
                    if (resCache.Count >= ResSrvCommon.ResCacheSize)
                    {
                        IReplaceStrategy res = ResSrvCommon.GetResReplaceStrategy();
                        if (res != null)
                        {
                            res.ResPkgReplace(ref resCache, this);
                            return;
                        }
                    }
                    else
                    {
                        bool __lock__ = false;
                        try
                        {
                            Monitor.Enter(resCache.SyncRoot, ref __lock__);
                            try
                            {
                                resCache.Add(this);
                            }
                            catch { }
                        }
                        finally
                        {
                            if (__lock__) Monitor.Exit(resCache.SyncRoot);
                        }
                    }
                }
            }
        }
    }
}
