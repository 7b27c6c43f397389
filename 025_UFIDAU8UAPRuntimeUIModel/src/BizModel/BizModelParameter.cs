namespace UFIDA.U8.UAP.Runtime.BizModel
{
    /// <summary>
    /// What a business model is built from: its kind and its meta XML (entities, columns, view
    /// states; see BizModelBase).
    /// </summary>
    public class BizModelParameter
    {
        public string BizModelMeta { get; set; }

        public BizModelTypeEnum BizModelType { get; set; }
    }

    public enum BizModelTypeEnum
    {
        /// <summary>单据</summary>
        Voucher,
        /// <summary>档案</summary>
        Archive
    }

    /// <summary>
    /// Kind of voucher, read from the meta's voucher/@vouchertype.
    /// </summary>
    public enum VoucherTypeEnum
    {
        /// <summary>普通单据</summary>
        Normal,
        /// <summary>查询单据：导航区数据由宿主查询</summary>
        Queries
    }

    /// <summary>
    /// The extension points a host can serve through UIModelBase.ExtendModelDelegateEventHandler.
    /// </summary>
    public enum ExtendModelDelegateType
    {
        CellChanged
    }
}
