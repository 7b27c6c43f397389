/*
 * Defines how argument text is built into a value within an expression context, either untyped or
 * as a requested type T.
 */
using UFIDA.U8.ExpressionEditor.Core;

namespace UFIDA.U8.ExpressionEditor.Convertor
{
    public abstract class ArgumentBuilderBase : HelperBase
    {
        public abstract object Build(string text, ExpressionContext context);

        public abstract T Build<T>(string text, ExpressionContext context);
    }
}
