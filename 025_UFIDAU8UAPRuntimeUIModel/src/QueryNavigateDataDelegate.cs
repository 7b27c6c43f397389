using UFIDA.U8.Silverlight.DataSet;
using UFIDA.U8.UAP.Runtime.Common;

namespace UFIDA.U8.UAP.Runtime.UIModel
{
    /// <summary>
    /// 导航区获取数据委托
    /// </summary>
    /// <param name="sender">事件的发送对象</param>
    /// <param name="e">类型为:QueryNavigateDataEventArgs</param>
    public delegate DataTable QueryNavigateDataDelegate(object sender, QueryNavigateDataEventArgs e);
}
