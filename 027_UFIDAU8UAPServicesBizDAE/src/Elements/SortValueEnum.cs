/*
 * Lists the two sort directions, ascending and descending.
 */
using System.Runtime.Serialization;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    [DataContract]
    public enum SortValueEnum
    {
        [EnumMember]
        Asc,
        [EnumMember]
        Desc
    }
}
