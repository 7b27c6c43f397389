/*
 * Formats functions as text. The user view and the prototype wrap the display name in "$<" and ">"
 * and follow it with a parenthesised list, and the original name joins class and name with a
 * separator chosen by expression type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UFIDA.U8.ExpressionEditor.Core;

namespace UFIDA.U8.ExpressionEditor.Convertor
{
    /// <summary>
    /// 函数帮助类。
    /// </summary>
    public class FunctionHelper
    {
        /// <summary>
        /// 获取函数的用户视图形式。
        /// </summary>
        /// <param name="func">函数。</param>
        /// <returns>函数的用户视图形式。</returns>
        public static string GetUserViewFormate(Function func)
        {
            string funcFormat = "$<{0}>({1})";
            StringBuilder sbArg = new StringBuilder();
            // Only commas are appended, one per parameter, and the last one is removed, so three
            // parameters give "$<Name>(,,)" and none give "$<Name>()".
            foreach (Parameter param in func.Params)
            {
                sbArg.Append(",");
            }
            if (sbArg.Length > 0)
                sbArg.Remove(sbArg.Length - 1, 1);
            return string.Format(funcFormat, func.DisplayName, sbArg.ToString());
        }


        /// <summary>
        /// 获取函数的原始名称。
        /// </summary>
        /// <param name="func">函数。</param>
        /// <param name="type">函数类型。</param>
        /// <returns>函数的原始名称。</returns>
        public static string GetOriginalName(Function func, ExpressionType type)
        {
            // Sql uses "Class_Name", the form SqlPositiveTextCreator places inside [dbo].[...];
            // every other type uses "Class.Name".
            string formatStr = type == ExpressionType.Sql ? "{0}_{1}" : "{0}.{1}";
            return string.Format(formatStr, func.ClassName, func.Name);
        }

        /// <summary>
        /// 获取函数的函数原型
        /// <remarks>格式为InvFunc(iarg)</remarks>
        /// </summary>
        /// <param name="func">函数。</param>
        /// <returns>函数的函数原型。</returns>
        public static string GetFunctionProtype(Function func)
        {
            if (func == null)
                return string.Empty;
            string funcFormat = "$<{0}>({1})";
            StringBuilder sbArg = new StringBuilder();
            foreach (Parameter param in func.Params)
            {
                // Parameter names are joined by commas and the trailing comma is dropped, so
                // parameters a and b give "$<Name>(a,b)".
                sbArg.AppendFormat("{0},", param.Name);
            }
            if (sbArg.Length > 0)
                sbArg.Remove(sbArg.Length - 1, 1);
            return string.Format(funcFormat, func.DisplayName, sbArg.ToString());
        }
    }
}
