/*
 * Passes the cell whose UI properties changed to handlers; CellInfo can also be set after using
 * the empty constructor.
 */
using System;

namespace UFIDA.U8.Edit.Data
{
    /// <summary>
    /// UI属性改变事件。
    /// </summary>
    public class UIPropertyChangedEventArgs : EventArgs
    {
        public UIPropertyChangedEventArgs() { }
        public UIPropertyChangedEventArgs(EditCellInfo cellInfo)
        {
            this.CellInfo = cellInfo;
        }

        public EditCellInfo CellInfo { get; set; }
    }
}
