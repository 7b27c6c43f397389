/*
 * Exposes a function's return and extra-info tables together with the FunctionRequest it answers.
 */
namespace UFIDA.U8.UAP.Services.BizDAE.DBServices
{
    public interface IFunctionResponse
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

        #endregion
    }
}
