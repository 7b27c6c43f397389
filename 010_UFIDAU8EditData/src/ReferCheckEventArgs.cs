using System;

namespace UFIDA.U8.Edit.Data
{
    /// <summary>
    /// Lookup validation of typed input; the handler sets IsValid and optionally ReturnData.
    /// </summary>
    public class ReferCheckEventArgs : EventArgs
    {
        /// <summary>
        /// 单元格编辑信息。
        /// </summary>
        public EditCellInfo CellInfo { get; set; }

        /// <summary>
        /// 检测输入信息
        /// </summary>
        public string Input { get; set; }

        /// <summary>
        /// 检测结果
        /// </summary>
        public bool IsValid { get; set; }

        /// <summary>
        /// 参照返回对象
        /// </summary>
        public object ReturnData { get; set; }
    }
}
