namespace UFIDA.U8.Edit.Data
{
    /// <summary>
    /// 参照关闭事件。
    /// </summary>
    /// <param name="sender">发送者。</param>
    /// <param name="e">事件参数。</param>
    public delegate void ReferCloseEventHandler(object sender, ReferCloseEventArgs e);
}
