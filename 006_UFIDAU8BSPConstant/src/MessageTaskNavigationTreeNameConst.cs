namespace UFIDA.U8.BSP.Constant
{
    /// <summary>
    /// 消息任务导航树节点名称常量
    /// </summary>
    public class MessageTaskNavigationTreeNameConst
    {
        /// <summary>
        /// 待审任务
        /// </summary>
        public const string AuditTask = "7";

        /// <summary>
        /// 退回任务
        /// </summary>
        public const string ReturnVoucher = "8";

        /// <summary>
        /// 单据提交
        /// </summary>
        public const string SubmitVoucher = "9";

        /// <summary>
        /// 系统公告
        /// </summary>
        public const string Notice = "Notice";

        /// <summary>
        /// 业务巡检
        /// </summary>
        public const string BizInspect = "BizInspect";

        /// <summary>
        /// 日常事务
        /// </summary>
        public const string DailyAffair = "DailyAffair";

        /// <summary>
        /// 触发提醒
        /// </summary>
        public const string Alarmed = "Alarmed";
      
        /// <summary>
        /// 定时任务
        /// </summary>
        public const string TimingTask = "TimingTask";
    }
}
