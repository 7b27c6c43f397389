/*
 * Passes the edit information of the cell concerned to handlers of CellEditEventHandler.
 */
using System;

namespace UFIDA.U8.Edit.Data
{
    /// <summary>
    /// 单元格编辑事件。
    /// </summary>
    public class CellEditEventArgs : EventArgs
    {
        public EditCellInfo CellInfo { get; set; }
    }
}
