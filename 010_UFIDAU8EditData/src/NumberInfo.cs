/*
 * Adds numeric limits, digits, format and summary display to the common column settings. IsInteger
 * narrows or widens the limits while they still hold their defaults. MergeCustomInfo and Reset
 * handle Digits, Format, ShowSummary and AllowZero before handing over to the base versions.
 */
using System;

namespace UFIDA.U8.Edit.Data
{
    public class NumberInfo : BusinessInfo
    {
        #region 变量
        private bool _isInterger;
        #endregion

        #region 构造
        public NumberInfo()
        {
            // Starts with the full decimal range, which IsInteger treats as unset limits.
            this.MaxValue = Decimal.MaxValue;
            this.MinValue = Decimal.MinValue;
        }
        #endregion

        #region 属性
        public bool IsInteger
        {
            get { return _isInterger; }
            set
            {
                this._isInterger = value;
                if (value)
                {
                    // Only untouched limits are swapped. With MaxValue at Decimal.MaxValue,
                    // setting true gives 2147483647 and setting false restores Decimal.MaxValue,
                    // while a MaxValue of 1000 stays 1000 either way. A limit set to exactly
                    // Int32.MaxValue is widened when IsInteger becomes false.
                    if (this.MaxValue == Decimal.MaxValue)
                        this.MaxValue = Int32.MaxValue;
                    if (this.MinValue == Decimal.MinValue)
                        this.MinValue = Int32.MinValue;
                }
                else
                {
                    if (this.MaxValue == Int32.MaxValue)
                        this.MaxValue = Decimal.MaxValue;
                    if (this.MinValue == Int32.MinValue)
                        this.MinValue = Decimal.MinValue;
                }
            }
        }

        /// <summary>
        /// 格式化
        /// </summary>
        public string Format { get; set; }

        /// <summary>
        /// 显示小数位数。
        /// </summary>
        public int Digits { get; set; }

        /// <summary>
        /// 最大值
        /// </summary>
        public decimal MaxValue { get; set; }

        /// <summary>
        /// 最小值
        /// </summary>
        public decimal MinValue { get; set; }

        /// <summary>
        /// 是否显示合计值。
        /// </summary>
        public bool ShowSummary { get; set; }

        #endregion

        #region 方法
        /// <summary>
        /// 合并客户化信息
        /// </summary>
        public override void MergeCustomInfo(ColumnCustomInfo customInfo, bool notifyUpdate)
        {
            if(customInfo == null)
                return;

            // The snapshot is taken here, before Digits and Format change, because the base method
            // would only clone after them.
            if (this.MetaColumnInfo == null)
                this.MetaColumnInfo = this.MemberwiseClone() as BusinessInfo;

            // Digits and ShowSummary are always overwritten, so a customisation without digit sets
            // 0 digits and one without sum turns the summary off.
            this.Digits = customInfo.Digit;

            if (!string.IsNullOrEmpty(customInfo.Format))
                this.Format = customInfo.Format;

            this.ShowSummary = customInfo.AllowSum;

            if (!customInfo.AllowZero)
                this.AllowZero = customInfo.AllowZero;

            base.MergeCustomInfo(customInfo,notifyUpdate);
        }

        public override void Reset()
        {
 	        if(this.MetaColumnInfo != null)
            {
                NumberInfo temp = this.MetaColumnInfo as NumberInfo;
                if(temp != null)
                {
                    this.Digits = temp.Digits;
                    this.Format = temp.Format;
                    this.ShowSummary = temp.ShowSummary;
                    this.AllowZero = temp.AllowZero;
                }
            }
            base.Reset();
        }
        #endregion
    }
}
