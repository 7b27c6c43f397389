using System.Runtime.Serialization;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    /// <summary>
    /// Column of a query's result table (QueryResultTable); it is saved like any table column.
    /// </summary>
    [DataContract]
    public class QueryResultColumn : TableColumn
    {
    }
}
