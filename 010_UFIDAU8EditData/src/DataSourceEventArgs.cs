using System;

namespace UFIDA.U8.Edit.Data
{
    /// <summary>
    /// 数据源修改事件参数。
    /// </summary>
    public class DataSourceEventArgs : EventArgs
    {
        /// <summary>
        /// 数据源。
        /// </summary>
        public IEditDataSource DataSource { get; set; }
    }
}
