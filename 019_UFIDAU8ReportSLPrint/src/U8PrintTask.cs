/*
 * Holds one print task: the rows assigned to it and a dictionary of dynamic values keyed by
 * expression text, both created on first access.
 */
using System;
using System.Collections.Generic;
using UFIDA.U8.Report.SLElements;

namespace UFIDA.U8.Report.SLPrint
{
    /// <summary>
    /// 打印Task，它保存了一次Pageto需要的动态值，和所保存的行 
    /// From GroupBottom or PageEnd
    /// </summary>
    public class U8PrintTask
    {
        private Dictionary<String, Object> _dynamicvalues;
        private SemiRows _rows;

        /// <summary>
        /// 新页面打印时，对动态值数据给予初始化
        /// 页面结束时，把计算所得的分页汇总和分组汇总记入。
        /// <EXAMPLE>
        /// 比如：regioncode, getdata("regioncode")
        ///      pagesum("Sball") <=> 从头到尾的SubTotalCache累加起来
        ///      groupaccsum("Sball") <=>分组号赢SubTotalCache累加起来
        /// </EXAMPLE>
        /// </summary>
        public Dictionary<String, Object> DynamicValues
        {
            get
            {
                if (_dynamicvalues == null)
                {
                    // Created lazily, so the getter never returns null, even after null is
                    // assigned through the setter.
                    _dynamicvalues = new Dictionary<String, object>();
                }
                return _dynamicvalues;
            }
            set
            {
                _dynamicvalues = value;
            }
        }

        public SemiRows SemiRows
        {
            get
            {
                // SemiRows has no setter; callers add rows to the collection returned here.
                if (_rows == null)
                    _rows = new SemiRows();
                return _rows;
            }
        }
    }
}
