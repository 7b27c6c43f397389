/*
 * Maps an ExpressionType to a new convertor: CSharp gives a CSharpConvertor, SQL a SqlConvertor,
 * and any other value null, which callers must check.
 */
using UFIDA.U8.ExpressionEditor.Core;

namespace UFIDA.U8.ExpressionEditor.Convertor
{
    public class ConvertorFactory
    {
        public static ConvertorBase CreateConvertor(ExpressionType type)
        {
            switch (type)
            { 
                case ExpressionType.CSharp:
                    return new CSharpConvertor();
                case ExpressionType.SQL:
                    return new SqlConvertor();
                default: return null;
            }
        }
    }
}
