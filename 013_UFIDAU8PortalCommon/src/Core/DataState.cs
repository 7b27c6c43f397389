/*
 * Defines four states. Deleted is 12, which equals New | Modified (4 | 8), so a mask test for
 * either also matches Deleted.
 */
namespace UFIDA.U8.Portal.Common.Core
{
    public enum DataState
    {
        New = 1 << 2
        , Modified = 1 << 3
        , Deleted = 12
        , Original = 1 << 4
    }
}
