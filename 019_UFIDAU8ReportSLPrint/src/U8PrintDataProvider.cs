/*
 * Splits the report's rows into print tasks, one per group page, each holding its rows and the
 * dynamic values for its getdata, groupsum and groupaccsum expressions. HandleData waits for the
 * background PageTo, then pulls row blocks from the client service until it reports completion.
 * Each row goes either into the current task or, when a group page or a fixed row count ends, to a
 * page break. Group events from PrintPages close the previous task with its sums and open a new
 * task seeded with getdata values.
 */
using System;
using UFIDA.U8.Report.SLElements;
using UFIDA.U8.Report.SLServiceProxy;
using System.Windows.Controls;
using System.Threading;

namespace UFIDA.U8.Report.SLPrint
{
    /// <summary>
    /// 打印数据提供器
    /// 在abackgroundwork中PrepareData
    /// </summary>
    public class U8PrintDataProvider:PrintDataProviderBase
    {
        private U8PrintTasks _data;
        private U8PrintTask _task;
        /// <summary>
        /// 打印数据提供器
        /// </summary>
        /// <param name="report">U8报表对象，服务端选择数据的依据</param>
        /// <param name="clientServer">可以获取分页过滤过分组汇总的数据</param>
        public U8PrintDataProvider(Report2 report, ClientService clientServer)
            : base(report, clientServer)
        {
            InitPrintSection();
            // The handler is the only place _task is assigned, so a task must be opened this way
            // before any row is stored.
            this._printpages.OnGroupEvent += new GroupEventHanlder(_printpages_OnGroupEvent);
        }
        void _printpages_OnGroupEvent(PrintPage oldpage, PrintPage newpage)
        {
            // EndTask runs before _task is replaced, so the sums go into the task of the page that
            // is ending.
            if (oldpage != null)
            {
                //结束原分组
                EndTask(oldpage);
            }
            if (newpage != null)
            {
                //开始新分组
                _task = new U8PrintTask();
                this._data.Add(_task);
                BeginTask(newpage);
            }
        }
        protected override object Data
        {
           get { return this._data; }
        }

        protected override ShowStyle ShowStyle
        {
            get { return ShowStyle.Order; }
        }

        protected override void HandleData()
        {
            // Polls every 50 ms until the background PageTo has finished, then clears the flag for
            // the next call.
            while (!_hasPageTo)
            {
                Thread.Sleep(50);
            }
            _hasPageTo = false;

            // Created before any row is handled, because the group handler adds each new task to
            // it.
            this._data = new U8PrintTasks();

            while (!this._semirowscontainer.bComplete)
            {
                SemiRows rows = this._semirowscontainer.GetABlockWait();
                if (rows != null)
                {
                    foreach (SemiRow row in rows)
                    {
                        // The first row always goes to HandleARow, because the flag starts false
                        // and _rowscount starts at 0, which never equals a positive
                        // FixedRowsPerPage. When both the group flag and the fixed count apply,
                        // PageDownBefore receives true and breaks by group.
                        if ((_bpagenextrow && (row.Level > 0)) || this.CheckFixedRows())
                        {
                            this.PageDownBefore(_bpagenextrow, row);
                        }
                        else
                        {
                            this.HandleARow(row);
                        }
                            
                        // Checked after the row is placed, so the flag affects only the following
                        // row.
                        this.CheckPageByGroup(row);
                    }
                }
            }
            this._printpages.OnGroup(null);
        }

        private Boolean _bpagenextrow = false;

        public override void Dispose()
        {
            base.Dispose();
        }
        /// <summary>
        /// 指定每组新页面从下一行开始打印
        /// </summary>
        /// <param name="row"></param>
        private void CheckPageByGroup(SemiRow row)
        {
            // Only a level-1 group bottom sets the flag; any other row clears it.
            if (_report.bPageByGroup && row.SectionType == SectionType.GroupBottom && row.Level == 1)
            {
                _bpagenextrow = true;
            }
            else
            {
                _bpagenextrow = false;
            }

        }

        private Boolean CheckFixedRows()
        {
            // With FixedRowsPerPage 20, the 21st row sees a count of 20 and starts a new page, and
            // counting restarts at 1.
            if (_report.FixedRowsPerPage > 0 && _rowscount == _report.FixedRowsPerPage)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 指定分组分页, Page在Row前分页. 会产生一个空行的问题, 在调用此函数前, 输出一空行即可解决.
        /// </summary>
        /// <param name="bpagebygroup"></param>
        /// <param name="row"></param>
        private void PageDownBefore(Boolean bpagebygroup, SemiRow row)
        {
            if (bpagebygroup)
            {
                _bpagenextrow = false;
                _printpages.OnGroup(row);
            }
            else
            {
                _printpages.OnPage(row);
            }
            _task.SemiRows.Add(row);
            // The count restarts at 1 because the row that opened the page is already in the task.
            _rowscount = 0;
            _rowscount++;
        }

        /// <summary>
        /// 新页面动态值开始起作用
        /// </summary>
        /// <param name="pp">新页面</param>
        private void BeginTask(PrintPage pp)
        {
            if (pp != null && this._printpages.GetDataKeys != null)
            {
                // Keys are stored in expression form, so key regioncode becomes
                // getdata("regioncode").
                foreach (String key in this._printpages.GetDataKeys)
                {
                    //在取动态值之前，增加Task要认识的Key
                    _task.DynamicValues.Add("getdata(\"" + key + "\")", pp.GetData(key));
                }
            }
        }
        /// <summary>
        /// 一页显示结束，汇总值赋值
        /// </summary>
        private void EndTask(PrintPage pp)
        {
            if (pp != null && this._printpages.GroupSumKeys != null)
            {
                foreach (String key in this._printpages.GroupSumKeys)
                {
                    _task.DynamicValues.Add("groupsum(\"" + key + "\")", pp.GetGroupSum(key));
                    _task.DynamicValues.Add("groupaccsum(\"" + key + "\")", pp.GetGroupAccSum(key));
                }
            }
        }

        /// <summary>
        /// 根据行的类型进行不同的处理
        /// </summary>
        private void HandleARow(SemiRow row)
        {
            if (_bfirstrow)
            {
                _printpages.OnGroup(row);
                _bfirstrow = false;
            }
            else
                _printpages.HandleARow(row);

            _rowscount++;
            _task.SemiRows.Add(row);
        }
    }
}
