/*
 * Lists the value types a data element can declare, serialized as a data contract.
 */
using System;
using System.Runtime.Serialization;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    [DataContract]
    public enum DataTypeEnum
    {
        /// <summary>
        /// Byte is 0 and Object is 13; values follow declaration order, so inserting or reordering
        /// members changes the number behind each name.
        /// </summary>
        [EnumMember]
        Byte,
        [EnumMember]
        Int16,
        [EnumMember]
        Int32,
        [EnumMember]
        Int64,
        [EnumMember]
        Single,
        [EnumMember]
        Decimal,
        [EnumMember]
        Double,
        [EnumMember]
        Boolean,
        [EnumMember]
        DateTime,
        [EnumMember]
        String,
        [EnumMember]
        Text,
        [EnumMember]
        Array,
        [EnumMember]
        Guid,
        [EnumMember]
        Object,
    }
}
