/*
 * Maps a .NET type to the grid's data kind and falls back to String for anything it does not
 * recognise.
 */
using System;

namespace UFIDA.U8.Edit.Data
{
    /// <summary>
    /// 数据类型转换器。
    /// </summary>
    public static class EditDataTypeConverter
    {
        /// <summary>
        /// 将.NET类型转化为列表数据类型。
        /// </summary>
        /// <param name="objectType">.NET类型。</param>
        /// <returns>列表数据类型。</returns>
        public static EditDataType From(Type objectType)
        {
            // Only Int32, Double and Decimal count as numbers; Int64, Single or a nullable int
            // fall through to String.
            if (
                objectType == typeof(System.Int32) ||
                objectType == typeof(System.Double) ||
                objectType == typeof(System.Decimal)
                )
            {
                return EditDataType.Decimal;
            }

            if (objectType == typeof(System.Boolean))
            {
                return EditDataType.Boolean;
            }

            if (objectType == typeof(System.DateTime))
            {
                return EditDataType.DateTime;
            }

            // Every other type, including a null type, becomes String.
            return EditDataType.String;
        }
    }
}
