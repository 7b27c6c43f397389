namespace UFIDA.U8.Edit.Data
{
    /// <summary>
    /// 行复选状态改变事件。
    /// </summary>
    /// <param name="sender">发送者。</param>
    /// <param name="e">事件参数。</param>
    public delegate void RowCheckEventHandler(object sender, RowCheckEventArgs e);
}
