/*
 * Extends IAdaptable with text, image and tooltip lookups, each taking an untyped element.
 */
namespace UFIDA.U8.Portal.Common.Core
{
    public interface ILabelProvider : IAdaptable
    {
        string GetText(object element);
        object GetImage(object element);
        string GetTooltipText(object element);
    }
}
