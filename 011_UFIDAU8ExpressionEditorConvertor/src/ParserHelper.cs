/*
 * Shared parser utilities: reporting an unclosed delimiter, stripping line breaks, and counting
 * statements.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UFIDA.U8.ExpressionEditor.ResourceManager;
using System.Text.RegularExpressions;

namespace UFIDA.U8.ExpressionEditor.Convertor
{
    public class ParserHelper
    {
        /// <summary>
        /// Any entry left on the stack means an unclosed delimiter, and the message names the top
        /// one.
        /// </summary>
        internal static void CheckTagClose(Stack<char> stack)
        {
            if (stack.Count >= 1)
            {
                throw new Exception(string.Format(RsManager.GetString("Expression.001.NotClosed"), stack.Pop()));
            }
        }

        /// <summary>
        /// Removes each line break together with the spaces and tabs around it, joining lines: "a
        /// \r\n  b" becomes "ab".
        /// </summary>
        internal static string CompressText(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                value = Regex.Replace(value, "[ \\t]*\\r?\\n[ \\t]*", "");
            }
            return value;
        }

        /// <summary>
        /// Text without ';' counts as one statement. Otherwise only the non-blank pieces before the
        /// last ';' count, so "a;b;" gives 2 and "a;b" gives 1.
        /// </summary>
        internal static int CountStatements(string text)
        {
            string[] fragments = text.Split(";".ToCharArray());
            if (fragments.Length <= 1) return 1;
            int len = fragments.Length, couQ = 0;
            for (int i = 0; i < len - 1; i++)
            {
                string s = CompressText(fragments[i]);
                if (!string.IsNullOrEmpty(s)) couQ++;
            }
            return couQ;
        }
    }
}
