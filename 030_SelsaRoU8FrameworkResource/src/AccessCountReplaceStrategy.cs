/*
 * Evicts from a shared package cache the ResourcePackage with the fewest accesses and puts the new
 * package in its place, all under the list's SyncRoot lock. Nothing happens if the list or the
 * package is null, if the package is already cached, or if the cache is empty, so this strategy
 * never adds to an empty cache. The evicted package is removed before the new one is added, and it
 * is unloaded asynchronously even if the add throws.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Resources;
using System.Collections;
namespace SelsaRo.U8.Framework.Resource
{
    /// <summary>
    /// 计数替换策略
    /// </summary>
    [ComVisible(false)]
    public class AccessCountReplaceStrategy : IReplaceStrategy
    {
        public AccessCountReplaceStrategy() { }

        #region IReplaceStrategy Members
        /// <summary>
        /// 资源包替换
        /// </summary>
        /// <param name="resCache">资源缓存</param>
        /// <param name="newResPkg">新的资源包</param>
        public void ResPkgReplace(ref IList resCache, ResourcePackage newResPkg)
        {
            if ((resCache != null) && (newResPkg!=null))
            {
                lock (resCache.SyncRoot)
                {
                    // Contains compares with Equals, so a package equal to a cached one counts as
                    // cached and nothing is evicted.
                    if (resCache.Contains(newResPkg))
                    {
                        return;
                    }
                    int count = resCache.Count;
                    if (count > 0)
                    {
                        long accessCounts = long.MaxValue;
                        ResourcePackage resPkg = null;
                        int removeIdx = -1;
                        int i;
                        ResourcePackage tempResPkg;
                        // Picks the package with the lowest AccessCount; "<=" makes the last of
                        // equal counts win. The floor starts at the largest value, so any
                        // package can be chosen.
                        for (i = 0; i < count; i++)
                        {
                            // Entries that are not ResourcePackage are skipped and can never be
                            // evicted.
                            tempResPkg = resCache[i] as ResourcePackage;
                            if (tempResPkg != null)
                            {
                                if (tempResPkg.AccessCount <= accessCounts)
                                {
                                    accessCounts = tempResPkg.AccessCount;
                                    resPkg = tempResPkg;
                                    removeIdx = i;
                                }
                            }
                        }
                        // Example: AccessCount values 5, 2, 2 at indexes 0 to 2 remove index 2.
                        if (resPkg != null && removeIdx >= 0)
                        {
                            resCache.RemoveAt(removeIdx);
                            try
                            {
                                // A failed Add is swallowed, which leaves the cache one entry
                                // shorter while the old package is still unloaded.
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
