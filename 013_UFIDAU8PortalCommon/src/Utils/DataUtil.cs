/*
 * Turns a string into the DataSet types from UFIDA.U8.Silverlight.DataSet through FromMSDataSet,
 * and maps null strings to empty ones.
 */
using UFIDA.U8.Silverlight.DataSet;

namespace UFIDA.U8.Portal.Common.Utils
{
    /// <summary>
    /// 获得根据类型的数据集合
    /// </summary>
    public class DataUtil
    {
        /// <summary>
        /// 获得表格数据
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static DataTable ToDataTable(string value)
        {
            DataTable dt = new DataTable();
            DataSet ds = new DataSet();
            ds.FromMSDataSet(value);

            // When the parsed set has no tables, the new empty DataTable is returned, not null.
            if (ds != null && ds.Tables.Count > 0)
            {
                dt = ds.Tables[0];
            }

            return dt;
        }

        /// <summary>
        /// 获得数据集合
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static DataSet ToDataSet(string value)
        {
            DataSet ds = new DataSet();
            ds.FromMSDataSet(value);

            return ds;
        }

        /// <summary>
        /// 将null值转换成字符串
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetValue(string value)
        {
            // A null gives ""; any other string, "" included, comes back unchanged.
            if (value !=null)
            {
                return value;
            }

            return  string.Empty;
        }
    }
}
