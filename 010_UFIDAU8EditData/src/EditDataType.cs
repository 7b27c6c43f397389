/*
 * The value kinds a grid column can hold; EditDataTypeConverter maps .NET types onto them.
 */
using System;

namespace UFIDA.U8.Edit.Data
{
    /// <summary>
    /// 表格支持的数据类型。
    /// </summary>
    public enum EditDataType
    {
        String,
        Decimal,
        Boolean,
        DateTime,
    }
}
