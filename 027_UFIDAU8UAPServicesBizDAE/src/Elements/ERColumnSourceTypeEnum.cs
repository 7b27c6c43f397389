
/*
 * Lists where an ER column's value comes from: a calculated formula or a property.
 */
using System.Runtime.Serialization;
namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    [DataContract]
    public enum ERColumnSourceTypeEnum
    {
        [EnumMember]
        CalculateFormula,

        [EnumMember]
        Property
    }
}
