using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Runtime.Serialization;
namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    /// <summary>
    /// Calculated property, physical column or enumerated value.
    /// </summary>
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
