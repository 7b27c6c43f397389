namespace UFIDA.U8.UAP.JoinQuery.DataEntity
{
    /// <summary>
    /// 联查类型
    /// </summary>
    public enum JointTypeEnum : byte
    {
        /// <summary>
        /// 正常的联查
        /// </summary>
        NormalJoint,
        /// <summary>
        /// 凭证辅助查询联查
        /// </summary>
        VoucherHelperViewPart
    }

    /// <summary>
    /// 联查的类型，是凭证、UAP单据和Portal中的视图部分
    /// </summary>
    public enum JointQueryEntityType
    {
        /// <summary>
        /// 未指出
        /// </summary>
        None,
        /// <summary>
        /// 凭证
        /// </summary>
        Voucher,
        /// <summary>
        /// UAP单据
        /// </summary>
        UAPReport,
        /// <summary>
        /// Portal的视图部分
        /// </summary>
        PortalViewPart,
        /// <summary>
        /// 档案
        /// </summary>
        Archive,
        /// <summary>
        /// A report's links to vouchers (022 CreateReportJointQueryVoucher); opened as a voucher.
        /// </summary>
        Report,
        /// <summary>
        /// A target whose key is the condition value itself (022 ExcuteJoinQuery skips the
        /// voucher-number lookup).
        /// </summary>
        Proc,
        /// <summary>
        /// Second name used by the link runtime (022) for a report target.
        /// </summary>
        ReportView = UAPReport
    }
}
