/*
 * Owns a list of cached resource packages and empties it on shutdown. Destroy unloads every
 * ResourcePackage synchronously under a lock on the list, then clears the list.
 */
using System;
using System.Runtime.InteropServices;
using System.Resources;
using System.Collections.Generic;
namespace SelsaRo.U8.Framework.Resource
{
    /// <summary>
    /// 资源缓存
    /// </summary>
    [ComVisible(false)]
    public class ResourceCache
    {
        /// <summary>
        /// 资源包缓存
        /// </summary>
        private List<Object> _resourcePackages = new List<Object>();

        /// <summary>
        /// 资源缓存
        /// </summary>
        public ResourceCache() { }

        public List<Object> ResourcePackages {
            get {
                return _resourcePackages;
            }
            // Replacing the list swaps the object that Destroy locks and clears; the old list is
            // left as it was.
            set {
                _resourcePackages = value;
            }
        }

        /// <summary>
        /// 释放缓存
        /// </summary>
        public void Destroy()
        {
            lock (_resourcePackages)
            {
                try
                {
                    if (_resourcePackages != null)
                    {
                        if (_resourcePackages.Count > 0)
                        {
                            foreach (object obj in _resourcePackages)
                            {
                                ResourcePackage resPkg = obj as ResourcePackage;
                                if (resPkg != null)
                                {
                                    // UnLoad runs while the lock is held, so other code that locks
                                    // this list waits until every package is unloaded.
                                    resPkg.UnLoad();
                                }
                            }
                        }
                        // Reached only if every unload succeeded. A failure is logged, and the
                        // list keeps all its entries.
                        _resourcePackages.Clear();
                    }
                }
                catch (Exception e)
                {
                    string logStr = "资源包卸载错误!" + e.Message + e.StackTrace;
                    ResSrvCommon.WriteResLog(logStr);
                }

            }
        }
    }
}
