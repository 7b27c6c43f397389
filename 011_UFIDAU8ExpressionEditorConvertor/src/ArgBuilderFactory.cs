/*
 * Picks the argument builder for an expression type: C# expressions get a new
 * CSharpArgumentBuilder, while Sql and any other type get null, so callers must check the result.
 */
using UFIDA.U8.ExpressionEditor.Core;

namespace UFIDA.U8.ExpressionEditor.Convertor
{
    /// <summary>
    /// ArgumentBuilder 工厂类。
    /// </summary>
    public class ArgBuilderFactory
    {
        /// <summary>
        /// 根据ExpressionType创建ArgumentBuilder。
        /// </summary>
        /// <param name="type">描述式的类型。</param>
        /// <returns>ArgumentBuilderBase。</returns>
        public static ArgumentBuilderBase Create(ExpressionType type)
        {
            switch (type)
            {
                case ExpressionType.CS:
                    {
                        return new CSharpArgumentBuilder();
                    }
                // Sql leaves the switch through break and reaches the final return null, which is
                // the same result as the default case.
                case ExpressionType.Sql:
                    {
                        break;
                    }
                default:
                    return null;
            }
            return null;
        }
    }
}
