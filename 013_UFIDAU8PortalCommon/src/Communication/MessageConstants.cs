/*
 * String pieces that Message.ToXml joins into the opening and closing Message tags. EQUATION
 * carries a space on each side of the equals sign.
 */
namespace UFIDA.U8.Portal.Common.Communication
{
    public class MessageConstants
    {
        public const string WHITESPACE = " ";
        public const string RIGHT_ANGLE = ">";
        public const string EQUATION = " = ";
        public const string DOUBLE_QUOTATION_MARK = "\"";
        public const string MESSAGE_START = "<Message";
        public const string MESSAGE_END = "</Message>";  
        public const string MESSAGE_TYPE = "type";
    }
}
