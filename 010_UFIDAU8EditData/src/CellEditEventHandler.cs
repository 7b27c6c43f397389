namespace UFIDA.U8.Edit.Data
{
    /// <summary>
    /// 单元格编辑事件。
    /// </summary>
    /// <param name="sender">发送者。</param>
    /// <param name="e">事件参数。</param>
    public delegate void CellEditEventHandler(object sender, CellEditEventArgs e);
}
