/*
 * Base for print data providers that fetch a report's rows from the client service and turn them
 * into printable data. PrepareData starts the row request on a new thread and immediately calls
 * the subclass's HandleData. HandleData has to wait until _hasPageTo is set before reading, and
 * PrepareData then returns the subclass's Data. InitPrintSection, which subclasses call, registers
 * the header, page-title and page-end cells with the shared PrintPages and may switch the report
 * to paging by group.
 */
using System;
using UFIDA.U8.Report.SLElements;
using UFIDA.U8.Report.SLServiceProxy;
using System.Windows.Controls;
using System.Threading;

namespace UFIDA.U8.Report.SLPrint
{
    public abstract class PrintDataProviderBase:IDisposable
    {
        protected abstract void HandleData();
        protected Report2 _report;
        protected ClientService _semirowscontainer;
        protected PrintPages _printpages;
        protected int _rowscount;
        protected bool _bfirstrow = true;//第1行
        protected bool _hasPageTo = false;//已经调用pageto

        /// <summary>
        /// 打印数据提供器
        /// </summary>
        /// <param name="report">U8报表对象，服务端选择数据的依据</param>
        /// <param name="clientServer">可以获取分页过滤过分组汇总的数据</param>
        public PrintDataProviderBase(Report2 report, ClientService clientServer)
        {
            this._report = report;
            this._printpages = new PrintPages();
            this._semirowscontainer = clientServer;
        }

        /// <summary>
        /// 增加动态要取的数据
        /// 是否分页控制,分组小记等.
        /// </summary>
        protected void InitPrintSection()
        {
            //标题要认识的Key, 页脚要认识的Key
            foreach (SectionType type in new[] { SectionType.ReportHeader, SectionType.PrintPageTitle, SectionType.PageEnd })
            {
                Section section = _report.Sections[type];
                if (section != null)
                {
                    foreach (Cell cell in section.Cells)
                    {
                        // Every cell of these sections is registered, whatever its type or
                        // visibility.
                        this._printpages.AddAKey(cell);
                    }
                }
            }
            {
                int nGroupLevel = _report.GroupLevels;
                //有分组，并且Grouprelated
                if(_report.HasGroupRelateExpression)
                {
                    // Paging by group is switched on when group expressions exist and either
                    // details are shown with at least one group level, or details are hidden with
                    // at least two. GroupLevels 1 with details hidden leaves it unchanged, and it
                    // is never cleared here.
                    if (_report.bShowDetail && nGroupLevel > 0
                        || !_report.bShowDetail && nGroupLevel > 1)
                    {
                        //分页小计，分组底部要认识的Key
                        _report.bPageByGroup = true;
                    }
                }
            }
        }

        /// <summary>
        /// 获得要打印的页面信息
        /// 比如一行即一页, 页码从1开始.
        /// </summary>
        /// <param name="index">指定取的页码</param>
        /// <returns></returns>
        public PrintPage GetPrintPage(int index)
        {
            return this._printpages[index];
        }
        public virtual Object PrepareData(Boolean bpreview)
        {
            //1. 先访问数据
            this.GetDataFromServer(bpreview);
            //2. 生成本地数据
            this.HandleData();
            //3. 返回数据
            return this.Data;
        }
        private void GetDataFromServer(Boolean bpreview)
        {
            //PageTo是耗时的调用，故另开线程来执行
            ParameterizedThreadStart ts = new ParameterizedThreadStart(this.Pageto);
            Thread stline = new Thread(ts);
            // Start returns at once, so callers cannot assume rows are available until _hasPageTo
            // is true.
            stline.Start(bpreview);
        }
        private void Pageto(object bpreview)
        {
            int len;
            // Preview asks for 50 when paging by group and 500 otherwise; printing passes
            // RowsCount - 1.
            if ((Boolean)bpreview)
                if (_report.bPageByGroup)
                    len = 50;
                else
                    len = 500;
            else
                len = this._report.RowsCount - 1;
            this._semirowscontainer.PageTo(this._report.CacheID, -1, len, true);
            // Set only after PageTo returns; a derived HandleData polls this flag.
            _hasPageTo = true;
        }

        public virtual void Dispose()
        {
        }

        protected abstract Object Data { get; }
        protected abstract ShowStyle ShowStyle { get; }
    }
}
