/*
 * Lists table roles, main, fact and dimensionality, plus an UnKnown member, as a data contract.
 */
using System.Runtime.Serialization;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    [DataContract]
    public enum TableTypeEnum
    {
        [EnumMember]
        MainTable,
        [EnumMember]
        FactTable,
        [EnumMember]
        DimensionalityTable,
        [EnumMember]
        UnKnown
    }
}
