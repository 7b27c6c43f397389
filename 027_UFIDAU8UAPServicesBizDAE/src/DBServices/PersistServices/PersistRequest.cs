/*
 * Declares a class with no members beyond an empty parameterless constructor.
 */
namespace UFIDA.U8.UAP.Services.BizDAE.DBServices.PersistServices
{
    public class PersistRequest
    {
        public PersistRequest()
        {

        }
    }
}
