/*
 * Lists query actions as a data contract; members start at 1, so a default 0 is none of them.
 */
using System.Runtime.Serialization;

namespace UFIDA.U8.UAP.Services.BizDAE.DBServices.QueryServices
{
    [DataContract]
    public enum QueryActionEnum
    {
        [EnumMember]
        GetData = 1,
        [EnumMember]
        GetSqlScript = 2,
        [EnumMember]
        All = 3,
        [EnumMember]
        GetDirtyData = 4
    }
}
