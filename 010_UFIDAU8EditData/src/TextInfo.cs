namespace UFIDA.U8.Edit.Data
{
    /// <summary>
    /// 文本单元格业务信息。
    /// </summary>
    public class TextInfo : BusinessInfo
    {
        /// <summary>
        /// 获取是否多行。
        /// </summary>
        public bool MultiLine { get; set; }

        /// <summary>
        /// 无效字符。
        /// </summary>
        public string InvalidChars { get; set; }

        /// <summary>
        /// 是否为自定义的枚举
        /// </summary>
        public bool IsUserDefineRef { get; set; }

        /// <summary>
        /// 是否自动换行
        /// </summary>
        public bool WrapText { get; set; }

        /// <summary>
        /// 客户化信息合并
        /// </summary>
        public override void MergeCustomInfo(ColumnCustomInfo customInfo, bool notifyUpdate)
        {
            // The base call applies the common rules and raises BusinessChanged; this override
            // then applies again after setting MultiLine, and notifies once all values are set.
            if (customInfo == null)
                return;
            base.MergeCustomInfo(customInfo, false);
            //从客户化信息中取出多行信息
            this.MultiLine = customInfo.MultiLine;

            //apply
            this.Apply();
            // BusinessCustomized is raised only when the caller asks for it, after all values are
            // in place.
            if (notifyUpdate)
                this.NotifyCustomization();
        }
    }
}
