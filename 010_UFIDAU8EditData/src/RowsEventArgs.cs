using System;

namespace UFIDA.U8.Edit.Data
{
    /// <summary>
    /// 多行事件参数。
    /// </summary>
    public class RowsEventArgs : EventArgs
    {
        /// <summary>
        /// 行信息。
        /// </summary>
        public EditRowInfo[] RowInfos { get; set; }
    }
}
