using System;
using System.Windows;

namespace UFIDA.U8.Edit.Data
{
    /// <summary>
    /// 参照关闭事件
    /// </summary>
    public class ReferCloseEventArgs : EventArgs
    {
        /// <summary>
        /// 单元格编辑信息。
        /// </summary>
        public EditCellInfo CellInfo { get; set; }

        /// <summary>
        /// 参照参照服务。
        /// </summary>
        public object RefService { get; set; }

        /// <summary>
        /// 参照返回结果。
        /// </summary>
        public object ReturnData { get; set; }

        /// <summary>
        /// View element of the lookup that closed; may be null.
        /// </summary>
        public FrameworkElement View { get; set; }
    }
}
