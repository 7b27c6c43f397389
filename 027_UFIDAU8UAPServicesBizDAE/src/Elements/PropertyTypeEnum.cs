/*
 * Lists property kinds: calculated, physical column, or enum property.
 */
using System.Runtime.Serialization;
namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    [DataContract]
    public enum PropertyTypeEnum
    {
        [EnumMember]
         CalcProperty,
        [EnumMember]
         PhysicsColumn,
        [EnumMember]
         EnumProperty
    }
}
