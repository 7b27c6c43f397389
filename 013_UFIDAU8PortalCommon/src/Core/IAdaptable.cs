/*
 * Declares one method that returns an object for a requested target Type.
 */
namespace UFIDA.U8.Portal.Common.Core
{
    public interface IAdaptable
    {
        object GetAdapter(System.Type targetType);
    }
}
