/*
 * Holds the options of one enumeration as a dictionary whose values are expected to be EnumItem
 * objects, with lookup by key, by Number and by ResString. Values of any other type are skipped by
 * the scans or yield null.
 */
using System.Collections.Generic;

namespace SelsaRo.U8.Framework.Resource
{
	/// <summary>
	/// 枚选项字典类
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
    public class U8Enum : Dictionary<object, object>
    {
		/// <summary>
		/// 枚选项ID
		/// </summary>
		public string EnumID
		{
			get { return __enumId; }
			set { __enumId = value; }
		}
		/// <summary>
		/// Starts empty, so an instance built without an ID has an empty EnumID until one is set.
		/// </summary>
		private string __enumId = "";

		/// <summary>
		/// 构造函数
		/// </summary>
        public U8Enum()
        {
        }

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="enumId">枚选项ID</param>
        public U8Enum(string enumId)
        {
            EnumID = enumId;
        }

        /// <summary>
        /// 根据索引（即数据库中的enum表中的id;在客户端Enum的Item字典中对应于Key）获取一个枚选项
        /// </summary>
        /// <param name="index">索引</param>
        /// <returns>相应的枚选项</returns>
        public EnumItem GetItemByIndex(int index)
        {
            // The int is boxed as the key, so an entry stored under a long or string key with the
            // same number is not found; a value that is not an EnumItem also gives null.
            if (this.ContainsKey(index))
            {
                EnumItem it = this[index] as EnumItem;
                return it;
            }
            return null;
        }

        /// <summary>
        /// 根据编码（即数据库中的enum表中的number, 也即字典值类EnumItem中的Value）ID字符串获取一个枚选项
        /// </summary>
        /// <param name="number">编码</param>
        /// <returns>相应的枚选项</returns>
        public EnumItem GetItemByNumber(string number)
        {
            EnumItem it;
            // Linear scan in dictionary enumeration order that returns the first match; string ==
            // compares ordinally and case-sensitively.
            foreach (object ob in Values)
            {
                it = ob as EnumItem;
                if (it != null && it.Number == number)
                {
                    return it;
                }
            }
            return null;
        }

		/// <summary>
		/// 根据资源字符串获取一个枚选项
		/// </summary>
		/// <param name="rsString">资源字符串</param>
		/// <returns>相应的枚选项</returns>
        public EnumItem GetItemByRsString(string rsString)
        {
            EnumItem it;
            // Same scan as GetItemByNumber, matched on ResString; a null rsString matches an item
            // whose ResString is null.
            foreach (object ob in Values)
            {
                it = ob as EnumItem;
                if (it != null && it.ResString == rsString)
                {
                    return it;
                }
            }
            return null;
        }
    }
}
