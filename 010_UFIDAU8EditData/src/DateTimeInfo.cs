/*
 * Adds date input and display formats to the common column settings and lets a customised format
 * replace both of them.
 */
namespace UFIDA.U8.Edit.Data
{
    public class DateTimeInfo : BusinessInfo
    {
        /// <summary>
        /// 获取或设置
        /// </summary>
        public bool FormatInput { get; set; }

        /// <summary>
        /// 输入框
        /// </summary>
        public string InputFormat { get; set; }

        /// <summary>
        /// 表格框
        /// </summary>
        public string DisplayFormat { get; set; }

        /// <summary>
        /// A customised format replaces both display and input formats; without one they stay.
        /// </summary>
        public override void MergeCustomInfo(ColumnCustomInfo customInfo, bool notifyUpdate)
        {
            if (customInfo == null)
                return;
            // Runs the common merge first, which also copies the current formats into
            // MetaColumnInfo. Passing false holds back BusinessCustomized until the formats are
            // set.
            base.MergeCustomInfo(customInfo, false);
            if (!string.IsNullOrEmpty(customInfo.Format))
            {
                this.DisplayFormat = customInfo.Format;
                this.InputFormat = customInfo.Format;
            }
            // BusinessChanged fires a second time here so that listeners see the new formats.
            this.Apply();
            if (notifyUpdate)
                this.NotifyCustomization();
        }

        public override void Reset()
        {
            // The formats are restored before base.Reset, whose Apply then reports them together
            // with the common values.
            DateTimeInfo meta = this.MetaColumnInfo as DateTimeInfo;
            if (meta != null)
            {
                this.DisplayFormat = meta.DisplayFormat;
                this.InputFormat = meta.InputFormat;
            }
            base.Reset();
        }
    }
}
