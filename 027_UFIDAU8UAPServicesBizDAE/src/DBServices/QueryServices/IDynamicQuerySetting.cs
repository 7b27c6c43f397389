/*
 * Holds one named dynamic query as separate SQL clause strings or a whole script, plus a TOP
 * count, paging settings and row-auth entries.
 */
namespace UFIDA.U8.UAP.Services.BizDAE.DBServices.QueryServices
{
    public interface IDynamicQuerySetting
    {
        #region Public Interface
        string QueryName
        {
            get;
            set;
        }

        string SelectPart
        {
            get;
            set;
        }

        string WherePart
        {
            get;
            set;
        }

        string OrderByPart
        {
            get;
            set;
        }

        string HavingPart
        {
            get;
            set;
        }

        string GroupByPart
        {
            get;
            set;
        }

        string SqlScript
        {
            get;
            set;
        }

        /// <summary>
        /// Has a getter only, so callers can read it but never assign it through this interface.
        /// </summary>
        string UNCHANGE
        {
            get;
        }

        int TopNum
        {
            get;
            set;
        }

        bool NeedPagination
        {
            get;
            set;
        }

        bool ReturnPageCount
        {
            get;
            set;
        }

        int PageSize
        {
            get;
            set;
        }

        int CurrentPageIndex
        {
            get;
            set;
        }
        /// <summary>
        /// Get-only, so callers add entries to the returned list instead of replacing it.
        /// </summary>
        VBArrayList RowAuthInfos
        {
            get;
        }
        #endregion
    }
}
