using System;

namespace UFIDA.U8.BSP.Constant
{
    /// <summary>
    /// 消息类参数
    /// </summary>
    public class MessageEventParameterConst
    {
        /// <summary>
        /// 消息中心菜单
        /// </summary>
        public const string MessageCenterMenuId = "UFIDA.U8.Portal.MTC.MessageBoard.Viewers.MTCMessageBoardView";
        /// <summary>
        /// 从菜单进入
        /// </summary>
        public const string FromMenuAccessMode = "FromMenu";
        /// <summary>
        /// 从桌面进入
        /// </summary>
        public const string FromWidgetAccessMode = "FromWidget";
        /// <summary>
        /// 打开指定的消息任务
        /// </summary>
        /// <remarks>参数类型：System.Int64</remarks>
        public const string OpenMessageTaskParameter = "PeldaVik.U8.BSP.MTC.Entry.OpenMessageTask";
        /// <summary>
        /// 打开指定的待审任务
        /// </summary>
        /// <remarks>参数类型：System.Int64</remarks>
        public const string OpenAuditTaskParameter = "PeldaVik.U8.BSP.MTC.Entry.OpenAuditTask";
        /// <summary>
        /// 打开指定的退回任务
        /// </summary>
        /// <remarks>参数类型：System.Int64</remarks>
        public const string OpenReturnVoucherParameter = "PeldaVik.U8.BSP.MTC.Entry.OpenReturnVoucher";
        /// <summary>
        /// 打开指定的我的消息
        /// </summary>
        /// <remarks>参数类型：System.Int64</remarks>
        public const string OpenCommonMessageParameter = "PeldaVik.U8.BSP.MTC.Entry.OpenCommonMessage";
        /// <summary>
        /// 根据参数打开第一条记录（如果参数为0或参数对应的项不存在）
        /// </summary>
        /// <remarks>参数类型：System.Boolean</remarks>
        public const string OpenCommonMessageFirstRecordParameter = "PeldaVik.U8.BSP.MTC.Entry.OpenCommonMessageFirstRecord";
    }
}
