using System.Collections.Generic;

namespace UFIDA.U8.Edit.Data
{
    /// <summary>
    /// 获取行的实体数据接口
    /// </summary>
    public interface IEditRowDataProvider
    {
        /// <summary>
        /// 获取行的实体数据
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="bandLevel"></param>
        /// <returns></returns>
        Dictionary<string, object> GetRowData(int rowIndex, int bandLevel);

        /// <summary>
        /// 获取行的实体隐藏数据
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="bandLevel"></param>
        /// <returns></returns>
        Dictionary<string, object> GetRowHiddenData(int rowIndex, int bandLevel);
    }
}
