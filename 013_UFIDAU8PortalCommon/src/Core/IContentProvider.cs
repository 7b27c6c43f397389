/*
 * Extends IAdaptable with a GetElements method that returns an object array.
 */
namespace UFIDA.U8.Portal.Common.Core
{
    public interface IContentProvider : IAdaptable
    {
        object[] GetElements();
    }
}
