/*
 * Lists whether a data processor handles queries, persistence, or both.
 */
namespace UFIDA.U8.UAP.Services.BizDAE
{
    [System.Runtime.InteropServices.GuidAttribute("BAD5322D-B3C6-4a92-AC84-E8D3444AEA2A")]
    public enum DataProcessorSupportTypeEnum
    {
        Query,
        Persist,
        Both
    }
}
