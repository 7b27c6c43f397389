/*
 * Abstract contract for converting expression text to another form within an expression context.
 */
using System;
using UFIDA.U8.ExpressionEditor.Core;

namespace UFIDA.U8.ExpressionEditor.Convertor
{
    public abstract class ConvertorBase
    {
        public abstract string Convert(string text, ExpressionContext context);
    }
}
