namespace UFIDA.U8.UAP.JoinQuery.DataEntity
{
    /// <summary>
    /// The kind of a condition operand. It controls how Condition hands out and accepts operand
    /// values.
    /// </summary>
    public enum ConditionFieldType
    {
        /// <summary>
        /// 非任何类型，未知的
        /// </summary>
        None,
        /// <summary>
        /// 变量
        /// </summary>
        Variable,
        /// <summary>
        /// 常量
        /// </summary>
        Constant,
        /// <summary>
        /// 日期谓词
        /// </summary>
        DatePredicate,
        /// <summary>
        /// 当前登录用户谓词
        /// </summary>
        LoginUserPredicate,
        /// <summary>
        /// 当前登录会计月谓词
        /// </summary>
        AccountMonthPredicate,
        /// <summary>
        /// 查询条件(公式)谓词
        /// </summary>
        FilterCondition,
        /// <summary>
        /// 查询条件ex谓词
        /// </summary>
        FilterConditionEx,

        /// <summary>
        /// Second names used by the link runtime (022) for the same stored numbers.
        /// </summary>
        NULL = None,
        Time = DatePredicate,
        LoginUser = LoginUserPredicate


    }
}
