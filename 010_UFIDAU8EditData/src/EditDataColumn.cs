using System;

namespace UFIDA.U8.Edit.Data
{
    /// <summary>
    /// 编辑数据源列。
    /// </summary>
    public class EditDataColumn
    {
        /// <summary>
        /// Columns are displayed by default unless Allowdisplay is set to false.
        /// </summary>
        private bool allowdisplay = true;

        public EditDataColumn()
        {
        }

        /// <summary>
        /// 列表索引。
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 列表标题。
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// 数据类型。
        /// </summary>
        public Type DataType { get; set; }

        /// <summary>
        /// 序号。
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        /// 额外参数。
        /// </summary>
        public string Parameter { get; set; }

        /// <summary>
        /// 单元格业务类型。
        /// </summary>
        public BusinessDataType BusinessType { get; set; }

        /// <summary>
        /// Type-specific rules (text, number, date, lookup or enum) for the column; it may be null
        /// for columns without business rules.
        /// </summary>
        public BusinessInfo BusinessInfo { get; set; }

        public bool Allowdisplay
        {
            get { return allowdisplay; }
            set { allowdisplay = value; }
        }

        //核数关系防止在应用层修改关系丢失
        public int IMFlag { get; set; }
    }
}
