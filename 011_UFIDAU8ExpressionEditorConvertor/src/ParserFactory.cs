/*
 * Returns a new parser on each call for the expression type: CSharpParser for CS, SqlParser for
 * Sql, and null for any other value, which callers must handle.
 */
using UFIDA.U8.ExpressionEditor.Core;

namespace UFIDA.U8.ExpressionEditor.Convertor
{
    /// <summary>
    /// Parser 工厂类。
    /// </summary>
    public class ParserFactory
    {
        /// <summary>
        /// 根据ExpressionType创建Parser。
        /// </summary>
        /// <param name="type">描述式的类型。</param>
        /// <returns>ParserBase。</returns>
        public static ParserBase CreateParser(ExpressionType type)
        {
            switch (type)
            {
                case ExpressionType.CS:
                {
                    return new CSharpParser();
                }
                case ExpressionType.Sql:
                {
                    return new SqlParser();
                }
                default:
                    return null;
            }
        }
    }
}
