/*
 * Splits and builds names of the form owner.item, where the part before the first dot is the owner
 * and the part after it is the item.
 */
using System;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    /// <summary>
    /// 组装名工具。组装名>>ownerName.itemName
    /// </summary>
    public class AssembliedNameUtil
    {
        /// <summary>
        /// 解析组装名。
        /// </summary>
        /// <param name="name">组装名。</param>
        /// <param name="ownerName">拥有者名。</param>
        /// <param name="itemName">对象名。</param>
        public static void ParseName(string name, ref string ownerName, ref string itemName)
        {
            // A null, empty or all-whitespace name returns at once and leaves both ref values
            // exactly as the caller passed them.
            if (name == null || name.Trim() == "")
                return;
            name = name.Trim();
            // Only the first two dot-separated parts are used: "a.b.c" gives owner "a" and item
            // "b", and "c" is dropped.
            string[] ret = name.Split('.');
            // With no dot, only itemName is set and ownerName keeps whatever the caller passed in.
            if (ret.Length == 1)
                itemName = ret[0];
            else
            {
                ownerName = ret[0];
                itemName = ret[1];
            }
        }

        /// <summary>
        /// 组装组装名。
        /// </summary>
        /// <param name="ownerName">拥有者名。</param>
        /// <param name="itemName">对象名。</param>
        /// <returns>组装名。</returns>
        public static string AssemblyName(string ownerName, string itemName)
        {
            return string.Format("{0}.{1}", ownerName, itemName);
        }
    }
}
