using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using UFIDA.U8.ExpressionEditor.Core;

namespace UFIDA.U8.ExpressionEditor.Convertor
{
    /// <summary>
    /// Converts between editor formula text and query text in one left-to-right scan, handing each
    /// function or argument tag to a text creator.
    /// </summary>
    public class SqlParser : ParserBase
    {
        /// <summary>
        /// SqlPositiveTextCreator rewrites the tags. All other text, including quoted text, is
        /// copied unchanged.
        /// </summary>
        public override string PositiveParse(string text, ExpressionContext context)
        {
            StringWriter writer = new StringWriter();
            TextCreatorBase tempText = new SqlPositiveTextCreator();
            int couBeforeS = 0;
            int couS = 0;
            Match match = null;
            bool inDQ = false;
            bool inSQ = false;
            Stack<char> dqStack = new Stack<char>();
            Stack<char> sqStack = new Stack<char>();
            try
            {
                while (couS < text.Length)
                {
                    // Tags are recognised only outside single and double quotes, so a "$<" inside
                    // a string literal stays literal text.
                    if (!inDQ && !inSQ && tempText.IsTagStart(text, couS) && (match = ParserRegex.TagFuncRegex.Match(text, couS)).Success)
                    {
                        // The regex may succeed further along the text. Only a match starting
                        // exactly here counts; otherwise the argument-tag form is tried at this
                        // position.
                        if (match.Index == couS)
                        {
                            tempText.CreateText(writer, text, couBeforeS, match.Index - couBeforeS);
                            tempText.CreateFunctionText(writer, context, match, couS);
                        }
                        else if ((match = ParserRegex.TagParamRegex.Match(text, couS)).Success)
                        {
                            if (match.Index == couS)
                            {
                                tempText.CreateText(writer, text, couBeforeS, match.Index - couBeforeS);
                                tempText.CreateArgumentText(writer, context, match, couS);
                            }
                            else
                            {
                                // Clearing match makes the step below advance by one character
                                // instead of jumping.
                                match = null;
                            }
                        }
                        else
                            match = null;
                    }
                    else if (!inDQ && !inSQ && tempText.IsTagStart(text, couS) && (match = ParserRegex.TagParamRegex.Match(text, couS)).Success)
                    {
                        if (match.Index == couS)
                        {
                            tempText.CreateText(writer, text, couBeforeS, match.Index - couBeforeS);
                            tempText.CreateArgumentText(writer, context, match, couS);
                        }
                        else
                        {
                            match = null;
                        }
                    }
                    else if (!inSQ && tempText.IsDoubleQuotesStart(text, couS) && !tempText.IsEscapeCharacter(text, couS))
                    {
                        string s = text.Substring(0, couS);
                        char c = tempText.ReadChar(text, couS);
                        if (dqStack.Count > 0)
                        {
                            dqStack.Pop();
                            inDQ = false;
                        }
                        else
                        {
                            inDQ = true;
                            dqStack.Push(c);
                        }
                    }
                    else if (!inDQ && tempText.IsSingleQuotesStart(text, couS) && !tempText.IsEscapeCharacter(text, couS))
                    {
                        char c = tempText.ReadChar(text, couS);
                        if (sqStack.Count > 0)
                        {
                            sqStack.Pop();
                            inSQ = false;
                        }
                        else
                        {
                            sqStack.Push(c);
                            inSQ = true;
                        }
                    }

                    // After a tag, scanning resumes right behind it and the copy start moves with
                    // it, so the tag's own text is never copied verbatim.
                    if (match != null && match.Success)
                    {
                        couBeforeS = couS = match.Index + match.Length;
                        match = null;
                    }
                    else
                    {
                        couS++;
                    }
                }

                // Copies whatever follows the last tag. Empty text yields an empty string.
                tempText.CreateText(writer, text, couBeforeS, text.Length - couBeforeS);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dqStack.Clear();
                dqStack = null;
                sqStack.Clear();
                sqStack = null;
            }
            return writer.ToString();
        }

        /// <summary>
        /// This is the reverse direction. It runs the same scan with SqlInverseTextCreator, which
        /// turns query-side tags back into display names.
        /// </summary>
        public override string InverseParse(string text, ExpressionContext context)
        {
            StringWriter writer = new StringWriter();
            TextCreatorBase tempText = new SqlInverseTextCreator();
            int couBeforeS = 0;
            int couS = 0;
            Match match = null;
            bool inDQ = false;
            bool inSQ = false;
            Stack<char> dqStack = new Stack<char>();
            Stack<char> sqStack = new Stack<char>();
            try
            {
                while (couS < text.Length)
                {
                    // The same quote rules apply as in PositiveParse: tags inside quotes are left
                    // as they are.
                    if (!inDQ && !inSQ && tempText.IsTagStart(text, couS) && (match = ParserRegex.TagFuncRegex.Match(text, couS)).Success)
                    {
                        if (match.Index == couS)
                        {
                            tempText.CreateText(writer, text, couBeforeS, match.Index - couBeforeS);
                            tempText.CreateFunctionText(writer, context, match, couS);
                        }
                        else if ((match = ParserRegex.TagParamRegex.Match(text, couS)).Success)
                        {
                            if (match.Index == couS)
                            {
                                tempText.CreateText(writer, text, couBeforeS, match.Index - couBeforeS);
                                tempText.CreateArgumentText(writer, context, match, couS);
                            }
                            else
                            {
                                match = null;
                            }
                        }
                        else
                            match = null;
                    }
                    else if (!inDQ && !inSQ && tempText.IsTagStart(text, couS) && (match = ParserRegex.TagParamRegex.Match(text, couS)).Success)
                    {
                        if (match.Index == couS)
                        {
                            tempText.CreateText(writer, text, couBeforeS, match.Index - couBeforeS);
                            tempText.CreateArgumentText(writer, context, match, couS);
                        }
                        else
                        {
                            match = null;
                        }
                    }
                    else if (!inSQ && tempText.IsDoubleQuotesStart(text, couS) && !tempText.IsEscapeCharacter(text, couS))
                    {
                        string s = text.Substring(0, couS);
                        char c = tempText.ReadChar(text, couS);
                        if (dqStack.Count > 0)
                        {
                            dqStack.Pop();
                            inDQ = false;
                        }
                        else
                        {
                            inDQ = true;
                            dqStack.Push(c);
                        }
                    }
                    else if (!inDQ && tempText.IsSingleQuotesStart(text, couS) && !tempText.IsEscapeCharacter(text, couS))
                    {
                        char c = tempText.ReadChar(text, couS);
                        if (sqStack.Count > 0)
                        {
                            sqStack.Pop();
                            inSQ = false;
                        }
                        else
                        {
                            sqStack.Push(c);
                            inSQ = true;
                        }
                    }

                    if (match != null && match.Success)
                    {
                        couBeforeS = couS = match.Index + match.Length;
                        match = null;
                    }
                    else
                    {
                        couS++;
                    }
                }

                tempText.CreateText(writer, text, couBeforeS, text.Length - couBeforeS);
            }
            finally
            {
                dqStack.Clear();
                dqStack = null;
                sqStack.Clear();
                sqStack = null;
            }

            // Reached only when the whole text was scanned.
            return writer.ToString();
        }
    }
}
