/*
 * Lists the two function kinds, query and persist, as a data contract.
 */
using System.Runtime.Serialization;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    [DataContract]
    public enum FunctionTypeEnum
    {
        [EnumMember]
        Query,
        [EnumMember]
        Persist
    }
}
