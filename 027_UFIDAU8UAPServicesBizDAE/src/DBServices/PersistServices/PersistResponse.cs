/*
 * Declares a class whose only member is an empty parameterless constructor.
 */
namespace UFIDA.U8.UAP.Services.BizDAE.DBServices.PersistServices
{
    public class PersistResponse
    {
        public PersistResponse()
        {

        }
    }
}
