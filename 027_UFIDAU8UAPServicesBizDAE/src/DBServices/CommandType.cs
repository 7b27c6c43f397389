/*
 * Lists the command kinds a request can carry, serialized as a data contract.
 */
using System.Runtime.Serialization;

namespace UFIDA.U8.UAP.Services.BizDAE.DBServices
{
    [DataContract]
    public enum CommandType
    {
        [EnumMember]
        StoredProcedure,
        [EnumMember]
        TableDirect,
        [EnumMember]
        Text
    }
}
