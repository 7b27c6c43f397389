/*
 * Names three kinds of collection change: add, refresh and remove.
 */
namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    public enum CollectionChangeAction
    {
        Add,
        Refresh,
        Remove
    }
}
