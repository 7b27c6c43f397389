/*
 * Holds one enumeration entry as plain mutable data: its index, number, local identifier,
 * reference and resolved resource text. The constructors only fill properties, and no constructor
 * sets RsId, so it stays empty unless assigned. Every string except Number starts as an empty
 * string, while Number stays null until it is set.
 */
using System;
using System.Runtime.InteropServices;
namespace SelsaRo.U8.Framework.Resource
{
    [ComVisible(false)]
    public class EnumItem
    {
        public EnumItem() { }
		/// <summary>
		/// This overload leaves ResString at its empty default.
		/// </summary>
		public EnumItem(int index, string number, string localId, string reference)
		{
			Index = index;
			Number = number;
			LocalID = localId;
			Reference = reference;
		}
        /// <summary>
        /// Same as the four-argument form, plus the resolved resource text.
        /// </summary>
        public EnumItem(int index, string number, string localId, string reference, string resStr) {
            Index = index;
            Number = number;
            LocalID = localId;
            Reference= reference;
            ResString = resStr;
        }

		/// <summary>
		/// Zero until set; the parameterless constructor leaves it at zero.
		/// </summary>
		private int __index = 0;
        /// <summary>
        /// 序号
        /// </summary>
        public int Index
        {
            get
            {
                return __index;
            }
            set
            {
                __index = value;
            }
        }
		
		private String __number;
        /// <summary>
        /// 编码
        /// </summary>
        public String Number
        {
            get
            {
                return __number;
            }
            set
            {
                __number = value;
            }
        }

		private String __localId = "";
        /// <summary>
        /// 本地化标识
        /// </summary>
        public String LocalID
        {
            get
            {
                return __localId;
            }
            set
            {
                __localId = value;
            }
        }

        /// <summary>
        /// Independent of LocalID and ResString; nothing here keeps them in step.
        /// </summary>
        private String __rsId = "";
        /// <summary>
        /// 本地化资源标识
        /// </summary>
        public String RsId
        {
            get{
                return __rsId;
            }
            set{
                __rsId = value;
            }
        }

        private String __resStr = "";
        /// <summary>
        /// 本地化资源内容
        /// </summary>
        public String ResString {
            get {
                return __resStr;
            }
            set {
                __resStr = value;
            }
        }
        
        private String __reference = "";
        /// <summary>
        /// 引用
        /// </summary>
        public String Reference
        {
            get{
                return __reference;
            }
            set{
                __reference = value;
            }
        }


    }
}
