/*
 * Lists how an SQL string was built: by hand or with the graph tool.
 */
using System.Runtime.Serialization;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    [DataContract]
    public enum SqlStrToolType
    {
        [EnumMember]
        Manual,
        [EnumMember]
        GraphTool
    }
}
