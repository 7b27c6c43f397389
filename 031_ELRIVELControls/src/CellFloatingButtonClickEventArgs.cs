/*
 * Carries the clicked cell's data, row index, column key and a UTUStyle value to handlers of a
 * floating cell-button click.
 */
using System;

namespace ELRIVEL.Controls
{
    /// <summary>
    /// 触发自定义按钮
    /// </summary>
    public class CellFloatingButtonClickEventArgs : System.EventArgs
    {
        public object CellData { get; set; }

        public int RowIndex { get; set; }

        public string ColumnKey { get; set; }

        public int UTUStyle { get; set; }

        public CellFloatingButtonClickEventArgs()
        {
        }
    }
}
