namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    /// <summary>
    /// The basic description of a named query that can be serialized to XML.
    /// </summary>
    public interface IQuerySetting : IXmlFormatter
    {
        /// <summary>
        /// 查询名
        /// </summary>
        string Name
        {
            get;
            set;
        }

        /// <summary>
        ///  描述
        /// </summary>
        string Description
        {
            get;
            set;
        }

        /// <summary>
        ///  查询结果集定义
        /// </summary>
        QueryResultTable QueryResultTable
        {
            // Read-only; the result definition belongs to the setting.
            get;
        }

        /// <summary>
        /// 查询人
        /// </summary>
        string QueristName
        {
            get;
        }

        /// <summary>
        /// 查询内容
        /// </summary>
        string Content
        {
            get;
            set;
        }

        /// <summary>
        /// 查询函数名
        /// </summary>
        QueryFunction Function
        {
            get;
        }
    }
}
