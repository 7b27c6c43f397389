using System;
using System.ComponentModel;

namespace UFIDA.U8.Edit.Data
{
    /// <summary>
    /// 单元格编辑信息。
    /// </summary>
    public class EditCellInfo
    {
        /// <summary>
        /// 列(属性)Key。
        /// </summary>
        public string ColumnKey { get; set; }
        /// <summary>
        /// 行唯一键值（一般来说就是针对uifolidin类这一行的数据是代表oguid还是rowid）
        /// </summary>
        public object RowKey { get; set; }
        /// <summary>
        /// 行索引。该属性仅对UI操作有效。针对数据源操作时，应使用RowKey以确定数据源行。
        /// </summary>
        [Obsolete("该属性仅对UI操作有效。针对数据源操作时，应使用RowKey以确定数据源行。")]
        public int RowIndex { get; set; }

        /// <summary>
        /// 列索引。
        /// </summary>
        public int ColumnIndex { get; set; }
        /// <summary>
        /// 单元格数据。
        /// </summary>
        public object CellData { get; set; }
        /// <summary>
        /// 单元格隐藏数据。
        /// </summary>
        public object CellHiddenData { get; set; }
        /// <summary>
        /// 编辑数据源。
        /// </summary>
        public IEditDataSource DataSource { get; set; }

        /// <summary>
        /// 单元格是否可用。
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// 单元格是否为只读。
        /// </summary>
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Lower-case name kept as is; bindings that refer to it by name depend on this exact
        /// spelling.
        /// </summary>
        public string propertyName { get; set; }

        /// <summary>
        /// Display text of the cell, kept separate from CellData, which holds the raw value.
        /// </summary>
        public string CellText { get; set; }
    }
}
