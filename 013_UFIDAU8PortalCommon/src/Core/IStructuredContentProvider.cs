/*
 * Extends IContentProvider with tree navigation: a child's parent, a parent's children, and
 * whether a parent has any children.
 */
namespace UFIDA.U8.Portal.Common.Core
{
    public interface IStructuredContentProvider : IContentProvider
    {
        object GetParent(object child);
        object[] GetChildren(object parent);
        bool HasChildren(object parent);
    }
}
