/*
 * Passes the edited cell to handlers after its value has changed; with either constructor,
 * CellInfo can still be set later.
 */
using System;

namespace UFIDA.U8.Edit.Data
{
    /// <summary>
    /// 单元格数据发生修改事件。在数据值已修改之后。
    /// </summary>
    public class DataChangedEventArgs : EventArgs
    {
        public DataChangedEventArgs() { }
        public DataChangedEventArgs(EditCellInfo cellInfo)
        {
            CellInfo = cellInfo;
        }

        public EditCellInfo CellInfo { get; set; }
    }
}
