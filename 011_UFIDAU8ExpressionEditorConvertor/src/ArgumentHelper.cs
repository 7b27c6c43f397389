/*
 * Renders an argument in the user view as its display name wrapped in "$<" and ">", so DisplayName
 * "Qty" gives "$<Qty>".
 */
using UFIDA.U8.ExpressionEditor.Core;

namespace UFIDA.U8.ExpressionEditor.Convertor
{
    /// <summary>
    /// 参数帮助类。
    /// </summary>
    public class ArgumentHelper
    {
        /// <summary>
        /// 获取参数的用户视图形式。
        /// </summary>
        /// <param name="arg">参数。</param>
        /// <returns>参数的用户视图形式。</returns>
        public static string GetUserViewFormate(Argument arg)
        {
            string argFormat = "$<{0}>";
            return string.Format(argFormat, arg.DisplayName);
        }
    }
}
