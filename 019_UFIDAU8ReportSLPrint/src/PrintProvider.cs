using System;
using System.Windows;
using UFIDA.U8.Report.SLElements;
using UFIDA.U8.Report.SLServiceProxy;

namespace UFIDA.U8.Report.SLPrint
{
    /// <summary>
    /// Raised when printing moves from one page to the next, giving the previous and the new page.
    /// </summary>
    public delegate void GroupEventHanlder(PrintPage oldpage, PrintPage newpage);
    /// <summary>
    /// 打印方向
    /// </summary>
    public enum PrintDirectionType
    {
        横向, 纵向
    }

    /// <summary>
    /// 报表打印接口
    /// </summary>
    public interface IPrintProvider
    {
        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="report">报表布局对象</param>
        /// <param name="context">报表分析结果</param>
        /// <param name="semirowscontainer"></param>
        /// <param name="owner_IWin32Window"></param>
        /// <param name="bpreveiw"></param>
        void Initialize(Report2 report, ReportContext context, ClientService semirowscontainer, Object owner_IWin32Window, bool bpreveiw);

        /// <summary>
        /// 打印预览
        /// </summary>
        void PrintPreview();

        /// <summary>
        /// 打印
        /// </summary>
        void Print();

        /// <summary>
        /// 刷新已加载的数据行
        /// </summary>
        void Update();

        /// <summary>
        /// 打印机设置完成事件
        /// </summary>
        event EventHandler PageSetupEvent;

        /// <summary>
        /// 打印进度完成事件
        /// </summary>
        event EventHandler PrintOnviewEvent;
    }


}
