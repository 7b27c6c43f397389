/*
 * Character-level helpers shared by the scanners. They read single characters with an end-of-text
 * sentinel, classify positions as tag starts, quotes, parentheses, braces or escapes, and strip
 * tag delimiters from matched tag text.
 */
using System;
using UFIDA.U8.ExpressionEditor.ResourceManager;

namespace UFIDA.U8.ExpressionEditor.Convertor
{
    public abstract class HelperBase
    {
        #region Common
        /// <summary>
        /// Returns '\0' at or past the end, so lookahead such as offset + 1 in IsTagStart needs no
        /// bounds check.
        /// </summary>
        internal char ReadChar(string text, int offset)
        {
            if (offset < text.Length)
                return text[offset];
            return '\0';
        }

        internal bool IsTagStart(string text, int offset)
        {
            return (ReadChar(text, offset) == '$' && IsChars(ReadChar(text, offset + 1), '<'));
        }

        /// <summary>
        /// Only ASCII letters and underscore qualify; digits and non-ASCII letters do not.
        /// </summary>
        internal bool IsVariableStart(string text, int offset)
        {
            char c = ReadChar(text, offset);
            if ('_' == c) return true;
            if ('a' <= c && c <= 'z') return true;
            if ('A' <= c && c <= 'Z') return true;
            return false;
        }

        /// <summary>
        /// A character counts as escaped when the character just before it is a backslash; offset 0
        /// never does.
        /// </summary>
        internal bool IsEscapeCharacter(string text, int offset)
        {
            return (offset - 1 >= 0 && ReadChar(text, offset - 1) == '\\');
        }

        internal bool IsChars(char c, char c1)
        {
            return c == c1;
        }

        internal bool IsChars(char c, char c1, char c2)
        {
            return c == c1 || c == c2;
        }

        internal bool IsSingleQuotesStart(string text, int offset)
        {
            return ReadChar(text, offset) == '\'';
        }

        internal bool IsDoubleQuotesStart(string text, int offset)
        {
            return ReadChar(text, offset) == '\"';
        }

        internal bool IsBraceStart(string text, int offset)
        {
            return IsChars(ReadChar(text, offset), '{', '}');
        }

        /// <summary>
        /// True for both '(' and ')', so callers decide the direction from the character they read.
        /// </summary>
        internal bool IsParenthesesStart(string text, int offset)
        {
            return IsChars(ReadChar(text, offset), '(', ')');
        }

        /// <summary>
        /// Drops "$&lt;" and everything from the last "&gt;", so "$&lt;abc&gt;(" and
        /// "$&lt;abc&gt; (" give "abc". Four or fewer characters throw.
        /// </summary>
        internal virtual string ReadFuncContent(string text)
        {
            int len = text.Length;
            if (len <= 4) throw new Exception();
            return text.Substring(2, text.LastIndexOf('>') - 2);
        }

        /// <summary>
        /// Drops the two-character "$&lt;" prefix and the last character, so "$&lt;abc&gt;" gives
        /// "abc"; three or fewer characters throw.
        /// </summary>
        internal virtual string ReadArgContent(string text)
        {
            int len = text.Length;
            if (len <= 3) throw new Exception();
            return text.Substring(2, len - 3);
        }
        #endregion
    }
}
