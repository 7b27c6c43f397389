/*
 * Describes one data-source row: its key, its values by column key, its owning source and an
 * insert position. The constructors chain, so each of them creates the empty Values dictionary.
 */
using System.Collections.Generic;

namespace UFIDA.U8.Edit.Data
{
    /// <summary>
    /// 编辑数据源行。
    /// </summary>
    public class EditRowInfo
    {
        /// <summary>
        /// Stays -1 until a caller sets a position.
        /// </summary>
        private int _insertIndex = -1;

        public EditRowInfo()
        {
            // Values is never null right after construction, though the public setter can replace
            // it, even with null.
            Values = new Dictionary<string, object>();
        }

        public EditRowInfo(object rowKey)
            : this()
        {
            this.RowKey = rowKey;
        }

        public EditRowInfo(object rowKey, IEditDataSource dataSource)
            : this(rowKey)
        {
            this.DataSource = dataSource;
        }

        /// <summary>
        /// 行唯一键值（一般来说就是针对uifolidin类这一行的数据是代表oguid还是rowid）
        /// </summary>
        public object RowKey { get; set; }

        /// <summary>
        /// 行数据。
        /// </summary>
        public Dictionary<string, object> Values { get; set; }

        /// <summary>
        /// 所属编辑数据源。
        /// </summary>
        public IEditDataSource DataSource { get; set; }

        /// <summary>
        /// 插入的位置
        /// </summary>
        public int InsertIndex
        {
            get { return _insertIndex; }
            set { _insertIndex = value; }
        }
    }
}
