/*
 * Combines the structured content provider contracts and adds SetParent, which takes a child and
 * its new parent.
 */
namespace UFIDA.U8.Portal.Common.Core
{
    public interface IRdStructuredContentProvider : IStructuredContentProvider, IContentProvider, IAdaptable
    {
        void SetParent(object child, object newParent);
    }
}
