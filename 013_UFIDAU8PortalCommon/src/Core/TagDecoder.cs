using System;

namespace UFIDA.U8.Portal.Common.Core
{
    /// <summary>
    /// 工具栏项目的标记(Tag)参数解析器
    /// </summary>
    public class TagDecoder
    {
        /// <summary>
        /// 动作集
        /// </summary>
        public const string TAG_ACTIONSET = "ACTIONSET";
        /// <summary>
        /// 标识
        /// </summary>
        public const string TAG_ID = "ID";
        /// <summary>
        /// 图片
        /// </summary>
        public const string TAG_IMAGE = "IMAGE";
        /// <summary>
        /// 位置定位
        /// </summary>
        public const string TAG_POSITION = "POSITION";
        /// <summary>
        /// 工具栏类型
        /// </summary>
        public const string TAG_TOOLBARTYPE = "TOOLBARTYPE";

        /// <summary>
        /// 获取Tag中某个值
        /// </summary>
        /// <param name="tagID">参照常量定义</param>
        /// <param name="tag">标识，标记内容</param>
        /// <returns></returns>
        public static string GetTagValue(string tagID, string tag)
        {
            return GetTagValue(tagID, tag, "&&&");
        }
        /// <summary>
        /// 获取Tag中某个值
        /// </summary>
        /// <param name="tagID"></param>
        /// <param name="tag"></param>
        /// <param name="spliter"></param>
        /// <returns></returns>
        public static string GetTagValue(string tagID, string tag, string spliter)
        {
            // Splits on single characters, so "&&&" acts like "&": each '&' separates, and runs of
            // '&' give empty items that are skipped below.
            string[] items = tag.Split(spliter.ToCharArray()); //&&&
            foreach (string item in items)
            {
                if (item == "") continue;
                // Case-insensitive prefix match, first hit wins, so "ID" also matches an item such
                // as "IDENT=5".
                if (item.ToUpper().StartsWith(tagID.ToUpper()))
                {
                    // Skips one separator character after the name, e.g. "ID=42" gives "42"; an
                    // item that is exactly the name throws ArgumentOutOfRangeException.
                    return item.Substring(tagID.Length + 1);
                }
            }
            // A missing name gives an empty string, not null.
            return "";
        }
    }
}
