/*
 * Defines the four show/hide and expand/shrink states, numbered from 1.
 */
namespace UFIDA.U8.Portal.TabModule
{
    public enum State
    {
        ShowExpand = 1,
        ShowShrink = 2,
        HideExpand = 3,
        HideShrink = 4,
    }
}
