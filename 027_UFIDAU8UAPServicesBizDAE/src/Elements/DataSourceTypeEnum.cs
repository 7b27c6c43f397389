/*
 * Lists data source kinds: script text, stored procedure, or script ID.
 */
using System.Runtime.Serialization;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    [DataContract]
    public enum DataSourceTypeEnum
    {
        [EnumMember]
        Script,
        [EnumMember]
        Procedure,
        [EnumMember]
        ScriptID
    }
}
