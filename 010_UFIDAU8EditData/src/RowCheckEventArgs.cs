namespace UFIDA.U8.Edit.Data
{
    /// <summary>
    /// 行复选状态改变事件参数。
    /// </summary>
    public class RowCheckEventArgs : RowEventArgs
    {
        /// <summary>
        /// 复选状态是否选中。
        /// </summary>
        public bool Checked { get; set; }
    }
}
