/*
 * Declares two parameterless methods, each returning a product list as an untyped object.
 */
namespace UFIDA.U8.Portal.Common.Core
{
    public interface IAdminProductInfo
    {
        object GetSupportProductList();

        object GetAvailableProductList();
    }
}
