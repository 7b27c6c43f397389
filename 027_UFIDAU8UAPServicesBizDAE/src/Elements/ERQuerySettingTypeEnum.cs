/*
 * Lists ER query setting kinds, simple or compound, as a data contract.
 */
using System.Runtime.Serialization;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    [DataContract]
    public enum ERQuerySettingTypeEnum
    {
        [EnumMember]
        SimpleQuery,
        [EnumMember]
        CompoundQuery
    }
}
