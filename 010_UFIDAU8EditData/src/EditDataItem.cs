namespace UFIDA.U8.Edit.Data
{
    /// <summary>
    /// 单元格编辑数据项。
    /// </summary>
    public class EditDataItem
    {
        /// <summary>
        /// 单元格新的显示数据。
        /// </summary>
        public object NewValue { get; set; }

        /// <summary>
        /// 单元格新的隐藏数据。
        /// </summary>
        public object NewHiddenValue { get; set; }

        /// <summary>
        /// 额外数据。
        /// </summary>
        public object AdditionalData { get; set; }
    }
}
