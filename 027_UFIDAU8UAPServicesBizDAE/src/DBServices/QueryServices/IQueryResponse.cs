/*
 * Exposes a query's return and extra-info tables, both originating requests, and tables of page
 * counts, row counts and SQL scripts, all get-only so callers read or fill them but never replace
 * them.
 */
namespace UFIDA.U8.UAP.Services.BizDAE.DBServices.QueryServices
{
    public interface IQueryResponse
    {
        #region Public Interface
        VBHashtable ReturnInfos
        {
            get;
        }

        VBHashtable ExtendedInfos
        {
            get;
        }

        FunctionRequest Request
        {
            get;
        }

        QueryRequest QueryRequest
        {
            get;
        }

        VBHashtable PageCounts
        {
            get;
        }

        VBHashtable RowCounts
        {
            get;
        }

        VBHashtable SqlScripts
        {
            get;
        }
        #endregion
    }
}
