using System;

namespace UFIDA.U8.BSP.Constant
{
    /// <summary>
    /// 我的消息筛选属性名称常量
    /// </summary>
    public class MyMessageSearchPropertyNameConst
    {
        /// <summary>
        /// 最小的SqlServer日期型常量
        /// </summary>
        public static readonly DateTime MinSqlDateTime = new DateTime(1900, 1, 1);
        /// <summary>
        /// 最大的SqlServer日期型常量
        /// </summary>
        public static readonly DateTime MaxSqlDateTime = new DateTime(2079, 6, 6); 
        /// <summary>
        /// 矫正最大最小日期以符合数据库规范
        /// </summary>
        public static void CorrectSqlDateTime(ref DateTime dateTime)
        {
            // Clamp to the SQL Server smalldatetime range. The default DateTime.MinValue, for
            // example, becomes 1900-01-01. A value equal to either bound is left unchanged.
            if (dateTime < MinSqlDateTime)
            {
                dateTime = MinSqlDateTime;
            }
            // The upper bound is midnight. A time later that same day, such as 2079-06-06 10:00,
            // is greater than it and is cut back to 2079-06-06 00:00.
            if (dateTime > MaxSqlDateTime)
            {
                dateTime = MaxSqlDateTime;
            }
        }

        #region GroupSearchPropertyValueSourceProvider
                /// <summary>
        /// 标题
        /// </summary>
        public const string TitleSearch = "TitleSearch";

        /// <summary>
        /// 紧急程度
        /// </summary>
        public const string UrgentSearch = "UrgentSearch";

        /// <summary>
        /// 类型
        /// </summary>
        public const string TypeSearch = "TypeSearch";

        /// <summary>
        /// 发送人
        /// </summary>
        public const string SenderSearch = "SenderSearch";

        /// <summary>
        /// 紧急程度
        /// </summary>
        public const string Urgent = "Urgent";

        /// <summary>
        /// 类型
        /// </summary>
        public const string MsgTypeID = "MsgTypeID";

        /// <summary>
        /// 发送人
        /// </summary>
        public const string Sender = "Sender";

        /// <summary>
        /// 发送时间
        /// </summary>
        public const string SendTime = "SendTime";

        /// <summary>
        /// 标题
        /// </summary>
        public const string Title = "Title";

        /// <summary>
        /// 单据类型
        /// </summary>
        public const string VoucherType = "VoucherType";

        /// <summary>
        /// 单据ID
        /// </summary>
        public const string VoucherId = "VoucherId";
        #endregion
    }
}
