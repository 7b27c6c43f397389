using System;

namespace UFIDA.U8.Edit.Data
{
    /// <summary>
    /// 单元格进入编辑事件。
    /// </summary>
    public class CellEditingEventArgs : EventArgs
    {
        /// <summary>
        /// 单元格编辑信息。
        /// </summary>
        public EditCellInfo CellInfo { get; set; }

        /// <summary>
        /// 是否取消进入单元格编辑状态。
        /// </summary>
        public bool Cancel { get; set; }
    }
}
