namespace UFIDA.U8.Edit.Data
{
    /// <summary>
    /// 参照打开事件。
    /// </summary>
    /// <param name="sender">发送者。</param>
    /// <param name="e">事件参数。</param>
    public delegate void ReferOpenEventHandler(object sender, ReferOpenEventArgs e);
}
