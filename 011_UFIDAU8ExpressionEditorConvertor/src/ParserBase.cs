/*
 * Abstract contract for parsing expression text forward and in reverse within a context.
 */
using UFIDA.U8.ExpressionEditor.Core;

namespace UFIDA.U8.ExpressionEditor.Convertor
{
    public abstract class ParserBase
    {
        public abstract string PositiveParse(string text, ExpressionContext context);

        public abstract string InverseParse(string text, ExpressionContext context);
    }
}
