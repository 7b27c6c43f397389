using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace UFIDA.U8.Edit.Data
{
    /// <summary>
    /// 表格编辑数据源接口。
    /// </summary>
    public interface IEditDataSource : INotifyPropertyChanged
    {
        /// <summary>
        /// 列集合。
        /// </summary>
        ObservableCollection<EditDataColumn> Columns { get; }

        /// <summary>
        /// 数据源行主键字段。
        /// </summary>
        string RowKeyField { get; }

        /// <summary>
        /// 数据行数。
        /// </summary>
        /// <returns>数据行数。</returns>
        int GetCount();

        /// <summary>
        /// 获取显示数据。
        /// </summary>
        /// <param name="rowIndex">行索引。</param>
        /// <param name="columnKey">列索引。</param>
        /// <param name="bandLevel">指定编辑表格布局行的层级，根据此层级获取元素区域用于根据数据进行智能绘制。</param>
        /// <returns>数据内容。获取发生异常时返回填充N个“*”的字符串。</returns>
        object GetData(int rowIndex, string columnKey, int bandLevel);

        /// <summary>
        /// 获取隐藏数据。
        /// </summary>
        /// <param name="rowIndex">行索引。</param>
        /// <param name="columnKey">列索引。</param>
        /// <param name="bandLevel">指定编辑表格布局行的层级，根据此层级获取元素区域用于根据数据进行智能绘制。</param>
        /// <returns>返回数据内容。</returns>
        object GetHiddenData(int rowIndex, string columnKey, int bandLevel);

        /// <summary>
        /// 修改数据。
        /// </summary>
        /// <param name="rowIndex">需要修改数据的行索引。</param>
        /// <param name="columnKey">需要修改数据的列索引。</param>
        /// <param name="value">要修改为的数据。</param>
        void SetData(int rowIndex, string columnKey, object value);

        /// <summary>
        /// 修改数据。
        /// </summary>
        /// <param name="rowKey">要修改的行</param>
        /// <param name="columnKey">需要修改数据的列索引。</param>
        /// <param name="value">要修改为的数据。</param>
        void SetData(object rowKey, string columnKey, object value);

        /// <summary>
        /// 获取显示数据。
        /// </summary>
        /// <param name="rowKey">行Key</param>
        /// <param name="columnKey">列索引。</param>
        /// <param name="bandLevel">指定编辑表格布局行的层级，根据此层级获取元素区域用于根据数据进行智能绘制。</param>
        /// <returns>数据内容。获取发生异常时返回填充N个“*”的字符串。</returns>
        object GetData(object rowKey, string columnKey, int bandLevel);

        /// <summary>
        /// Key of the row currently active in the grid, shared between the data source and the UI.
        /// </summary>
        object ActiveRowKey { get; set; }

        /// <summary>
        /// 源数据值修改时触发。在值已经修改之后。
        /// </summary>
        event DataChangedEventHandler SourceDataChanged;

        /// <summary>
        /// 源数据行新增时触发。
        /// </summary>
        event RowEventHandler SourceRowAdd;

        /// <summary>
        /// 源数据行删除时触发。
        /// </summary>
        event RowEventHandler SourceRowRemoved;

        /// <summary>
        /// 源数据全部清空时触发。
        /// </summary>
        event EventHandler SourceDataReset;
        /// <summary>
        /// Raised when a row's check box state changes; RowCheckEventArgs.Checked carries the new
        /// state.
        /// </summary>
        event RowCheckEventHandler RowCheckStateChanged;
        /// <summary>
        /// Raised when a cell's UI state changes without a data change, for example Enabled or
        /// ReadOnly.
        /// </summary>
        event UIPropertyChangedEventHandler UIPropertyChanged;
    }
}
