/*
 * Adds enum-specific settings to the common column settings. It does not override MergeCustomInfo
 * or Reset, so customisation only touches the common values and leaves EnumMode, EnumType,
 * EnumString and AddNullItem as they were set.
 */
namespace UFIDA.U8.Edit.Data
{
    public class EnumInfo : BusinessInfo
    {
        #region 构造
        public EnumInfo()
        { 
        }
        #endregion

        //枚举类型参数
        private int _enumMode;
        
        //枚举类型参照对象
        private string _enumString;

        /// <summary>
        /// 枚举类型参数
        /// </summary>
        public int EnumMode
        {
            get { return this._enumMode; }
            set
            {
                // Setting the same value returns early; a change only stores the field and raises
                // no event.
                if (this._enumMode == value)
                    return;

                this._enumMode = value;
            }
        }

        /// <summary>
        /// 业务枚举类型
        /// </summary>
        public string EnumType { get; set; }

        /// <summary>
        /// 枚举类型参照对象
        /// </summary>
        public string EnumString
        {
            get { return this._enumString; }
            set { this._enumString = value; }
        }

        /// <summary>
        /// 是否添加空白的枚举项
        /// </summary>
        public bool AddNullItem { get; set; }
    }
}
