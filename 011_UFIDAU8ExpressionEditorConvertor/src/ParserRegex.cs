/*
 * Holds compiled, case-insensitive patterns shared by the convertor for finding function and
 * argument tags and for recognising direct calls, variables and return statements.
 */
using System.Text.RegularExpressions;

namespace UFIDA.U8.ExpressionEditor.Convertor
{
    internal static class ParserRegex
    {
        /// <summary>
        /// 匹配函数标签
        /// </summary>
        internal static readonly Regex TagFuncRegex = new Regex(@"\$\<[\wa-zA-Z0-9._\[\]\\/（）]*?\>\s*\(", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        /// <summary>
        /// 匹配参数标签
        /// </summary>
        internal static readonly Regex TagParamRegex = new Regex(@"\$\<[\wa-zA-Z0-9\r －@#%％&._~\[\]\{\}\(\)\\/（）\-]*?\>", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        /// <summary>
        /// Matches "return" followed by whitespace and preceded by whitespace, "{" or "(", with
        /// optional whitespace after the brace or parenthesis.
        /// </summary>
        internal static readonly Regex ReturnRegex = new Regex(@"[ \t\r\n]+return[ \t\r\n]+|\{[ \t\r\n]*return[ \t\r\n]+|\([ \t\r\n]*return[ \t\r\n]+", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        /// <summary>
        /// 匹配Sql对象
        /// </summary>
        internal static readonly Regex SqlFuncRegex = new Regex(@"^[\w\W]+\([\w\W]*\)\s*$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        /// <summary>
        /// 匹配SqlCallFunction
        /// </summary>
        internal static readonly Regex SqlCallFuncRegex = new Regex(@"^\[dbo\].\[Func_[\w\W]+\]$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        /// <summary>
        /// 匹配CSharpCallFunction
        /// </summary>
        internal static readonly Regex CSharpCallFuncRegex = new Regex(@"^[_a-zA-Z0-9]+\.[_a-zA-Z0-9]+$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        /// <summary>
        /// 匹配C#变量
        /// </summary>
        internal static readonly Regex CSharpVariableRegex = new Regex(@"[a-zA-Z_]+[a-zA-Z0-9._]*", RegexOptions.Compiled | RegexOptions.IgnoreCase);
    }
}
