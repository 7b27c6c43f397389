/*
 * Evicts from a shared package cache the ResourcePackage that has gone longest without access and
 * puts the new package in its place, under the list's SyncRoot lock. Nothing changes when either
 * argument is null, the package is already cached, or the cache is empty. The evicted package is
 * removed first and unloaded asynchronously after the add, even if the add throws.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Resources;
using System.Collections;
namespace SelsaRo.U8.Framework.Resource
{
    /// <summary>
    /// 时间最长久远未访问替换策略
    /// </summary>
    [ComVisible(false)]
    public class LatestAccessReplaceStrategy : IReplaceStrategy
    {
        public LatestAccessReplaceStrategy() { }

        #region IReplaceStrategy Members
        /// <summary>
        /// 资源包替换
        /// </summary>
        /// <param name="resCache">资源缓存</param>
        /// <param name="newResPkg">新的资源包</param>
        public void ResPkgReplace(ref IList resCache, ResourcePackage newResPkg)
        {
            if ((resCache != null) && newResPkg != null)
            {
                lock (resCache.SyncRoot)
                {
                    if (resCache.Contains(newResPkg))
                    {
                        return;
                    }
                    int count = resCache.Count;
                    if (count > 0)
                    {
                        // Because the search starts from a zero span, a package whose stamp lies
                        // ahead of the clock is never picked.
                        TimeSpan unAccessTimeSpan = new TimeSpan(0);
                        DateTime currDateTime = System.DateTime.Now;
                        ResourcePackage resPkg = null;
                        int removeIdx = -1;
                        int i;
                        ResourcePackage tempResPkg;
                        for (i = 0; i < count; i++)
                        {
                            tempResPkg = resCache[i] as ResourcePackage;
                            if (tempResPkg != null)
                            {
                                TimeSpan timeSpan = currDateTime - tempResPkg.AccessTimeLamp;
                                // ">=" makes the last of equal ages win. Example: at 10:00 with
                                // stamps 09:00, 07:30 and 08:00, index 1 (2.5 hours idle) is
                                // evicted.
                                if (timeSpan >= unAccessTimeSpan)
                                {
                                    unAccessTimeSpan = timeSpan;
                                    resPkg = tempResPkg;
                                    removeIdx = i;
                                }
                            }

                        }

                        if (resPkg != null && removeIdx>=0)
                        {
                            resCache.RemoveAt(removeIdx);
                            try
                            {
                                // A failed Add is swallowed, which leaves the cache one entry
                                // shorter.
                                resCache.Add(newResPkg);
                            }
                            catch { }
                            resPkg.AsyncUnLoad();
                        }

                    }
                }
            }
        }
        #endregion
    }
}
