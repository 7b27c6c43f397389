namespace UFIDA.U8.Edit.Data
{
    /// <summary>
    /// 请求行操作事件。
    /// </summary>
    /// <param name="sender">发送者。</param>
    /// <param name="e">事件参数。</param>
    public delegate void RowRequestEventHandler(object sender, RequestRowOperationEventArgs e);
}
