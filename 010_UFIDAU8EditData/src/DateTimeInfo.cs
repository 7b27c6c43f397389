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
        /// Format is copied even when it is null, so an uncustomised format clears both display and
        /// input formats.
        /// </summary>
        public override void MergeCustomInfo(ColumnCustomInfo customInfo, bool notifyUpdate)
        {
            base.MergeCustomInfo(customInfo, notifyUpdate);
            this.DisplayFormat = customInfo.Format;
            this.InputFormat = customInfo.Format;
            this.Apply();
            if (notifyUpdate)
                this.NotifyCustomization();
        }
    }
}
