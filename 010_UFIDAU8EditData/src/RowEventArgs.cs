/*
 * Identifies the row an event is about, by EditRowInfo, by UI row index or by both, and records
 * whether a mouse action raised the event.
 */
using System;

namespace UFIDA.U8.Edit.Data
{
    /// <summary>
    /// 行事件参数。
    /// </summary>
    public class RowEventArgs : EventArgs
    {
        /// <summary>
        /// Stays -1 until set, so the parameterless constructor and the one taking only a row info
        /// leave RowIndex at -1.
        /// </summary>
        private int _rowIndex = -1;
        public RowEventArgs()
        {
        }
        public RowEventArgs(EditRowInfo rowInfo)
        {
            RowInfo = rowInfo;
        }
        /// <summary>
        /// Leaves RowInfo null; handlers working on the data source need RowInfo's RowKey rather
        /// than this index.
        /// </summary>
        public RowEventArgs(int rowIndex)
        {
            RowIndex = rowIndex;
        }
        public RowEventArgs(EditRowInfo rowInfo, int rowIndex)
        {
            RowInfo = rowInfo;
            RowIndex = rowIndex;
        }

        /// <summary>
        /// 行索引。该属性仅对UI操作有效。针对数据源操作时，应使用RowInfo属性的RowKey以确定数据源行。。
        /// </summary>
        [Obsolete("该属性仅对UI操作有效。针对数据源操作时，应使用RowInfo属性的RowKey以确定数据源行。")]
        public int RowIndex { get { return _rowIndex; } set { _rowIndex = value; } }

        /// <summary>
        /// 行信息。
        /// </summary>
        public EditRowInfo RowInfo { get; set; }

        /// <summary>
        /// 如果Index是选中索引的时候，选中索引。
        /// </summary>
        public int RowSelectedIndex { get; set; }

        /// <summary>
        /// 事件来自于鼠标动作。
        /// </summary>
        public bool EventFromMouse { get; set; }
    }
}
