/*
 * Base for the convertors' text creators: subclasses write the converted form of a matched
 * function or argument tag, and CreateText copies literal spans of the source.
 */
using System.IO;
using System.Text.RegularExpressions;
using UFIDA.U8.ExpressionEditor.Core;
using UFIDA.U8.ExpressionEditor.ResourceManager;

namespace UFIDA.U8.ExpressionEditor.Convertor
{
    internal abstract class TextCreatorBase : HelperBase
    {
        public abstract void CreateFunctionText(StringWriter writer, ExpressionContext context,Match match, int offset);

        public abstract void CreateArgumentText(StringWriter writer, ExpressionContext context,Match match, int offset);

        /// <summary>
        /// A zero or negative length writes nothing, so adjacent tags with no text between them add
        /// no output.
        /// </summary>
        internal void CreateText(StringWriter writer, string text, int offset, int length)
        {
            if (length > 0)
            {
                string s = text.Substring(offset, length);
                writer.Write(s);
            }
        }
    }
}
