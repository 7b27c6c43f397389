using System;
using System.Windows;

namespace UFIDA.U8.Edit.Data
{
    /// <summary>
    /// 参照打开事件。
    /// </summary>
    public class ReferOpenEventArgs : EventArgs
    {
        /// <summary>
        /// 单元格编辑信息。
        /// </summary>
        public EditCellInfo CellInfo { get; set; }

        /// <summary>
        /// 参照服务对象。
        /// </summary>
        public object RefService { get; set; }

        /// <summary>
        /// View element involved in the lookup; may be null.
        /// </summary>
        public FrameworkElement View { get; set; }

        /// <summary>
        /// 是否取消参照
        /// </summary>
        public bool Cancel { get; set; }
    }
}
