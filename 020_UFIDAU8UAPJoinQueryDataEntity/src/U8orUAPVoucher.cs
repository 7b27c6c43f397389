namespace UFIDA.U8.UAP.JoinQuery.DataEntity
{
    /// <summary>
    /// 凭证类型
    /// </summary>
    public enum U8orUAPVoucher
    {
        /// <summary>
        /// Separates U8 vouchers from UAP vouchers.
        /// </summary>
        U8Voucher,
        UAPVoucher,
        /// <summary>
        /// Second name used by the link runtime (022).
        /// </summary>
        U8 = U8Voucher
    }
}
