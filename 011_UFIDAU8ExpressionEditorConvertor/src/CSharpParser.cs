/*
 * Converts C# expression text in both directions between the form a user types and an internal
 * tagged form. Both methods run the same single forward scan: outside string literals, at a
 * position the text creator reports as a tag start, they try the function-tag regex and then the
 * parameter-tag regex, pass the plain text since the last tag to CreateText, and hand the tag to
 * CreateFunctionText or CreateArgumentText. Quote tracking keeps tags inside literals from being
 * converted. The two directions differ only in the text creator they use, which decides how plain
 * text and tags are written.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using UFIDA.U8.ExpressionEditor.Core;

namespace UFIDA.U8.ExpressionEditor.Convertor
{
    /// <summary>
    /// C# expression parser
    /// </summary>
    public class CSharpParser : ParserBase
    {
        /// <summary>
        /// Converts user text into the internal tagged text.
        /// </summary>
        public override string PositiveParse(string text,ExpressionContext context)
        {
            using (StringWriter sw = new StringWriter())
            {
                // The positive creator writes the tagged form; the scanning logic below is
                // otherwise the same as in InverseParse.
                TextCreatorBase textCreator = new CSharpPositiveTextCreator();
                // beginIndex marks the start of plain text not yet written, and index is the scan
                // position; index only moves forward and is never behind beginIndex.
                int beginIndex = 0;
                int index = 0;
                Match m = null;
                // The flags say whether the scan is inside a double- or single-quoted literal.
                // Each stack holds at most the one opening quote of the open literal, and its
                // Count decides whether the next quote opens or closes it.
                bool doubleQuotes = false;
                bool singleQuotes = false;
                Stack<char> doubleQuotesStack = new Stack<char>();
                Stack<char> singleQuotesStack = new Stack<char>();
                try
                {
                    while (index < text.Length)
                    {
                        // Regex.Match(text, index) searches from index onward, so a successful
                        // match may start further on; only a match starting exactly at index is
                        // treated as a tag here.
                        if (!doubleQuotes && !singleQuotes &&
                            textCreator.IsTagStart(text, index) &&
                            (m = ParserRegex.TagFuncRegex.Match(text, index)).Success)
                        {
                            if (m.Index == index)
                            {
                                // Writes the pending plain text between the previous tag's end and
                                // this tag before the converted tag, so output stays in source
                                // order.
                                textCreator.CreateText(sw, text, beginIndex, m.Index - beginIndex);
                                textCreator.CreateFunctionText(sw, context, m, index);
                            }
                            else
                            {
                                // The function regex matched only further on, so the parameter
                                // regex is tried at this same position before the character is
                                // counted as plain text.
                                if ((m = ParserRegex.TagParamRegex.Match(text, index)).Success)
                                {
                                    if (m.Index == index)
                                    {
                                        textCreator.CreateText(sw, text, beginIndex, m.Index - beginIndex);
                                        textCreator.CreateArgumentText(sw, context, m, index);
                                    }
                                    else
                                        m = null;
                                }
                                else
                                    m = null;
                            }
                        }
                        else if (!doubleQuotes && !singleQuotes &&
                            textCreator.IsTagStart(text, index) &&
                            (m = ParserRegex.TagParamRegex.Match(text, index)).Success)
                        {
                            if (m.Index == index)
                            {
                                textCreator.CreateText(sw, text, beginIndex, m.Index - beginIndex);
                                textCreator.CreateArgumentText(sw, context, m, index);
                            }
                            else
                                m = null;
                        }
                        else if (!singleQuotes && textCreator.IsDoubleQuotesStart(text, index) && !textCreator.IsEscapeCharacter(text, index))
                        {
                            // A non-escaped double quote outside a single-quoted literal opens a
                            // literal if none is open, otherwise closes it. The pushed character
                            // is never compared on pop.
                            char ch = textCreator.ReadChar(text, index);
                            if (doubleQuotesStack.Count > 0)
                            {
                                doubleQuotesStack.Pop();
                                doubleQuotes = false;
                            }
                            else
                            {
                                doubleQuotes = true;
                                doubleQuotesStack.Push(ch);
                            }
                        }
                        else if (!doubleQuotes && textCreator.IsSingleQuotesStart(text, index) && !textCreator.IsEscapeCharacter(text, index))
                        {
                            // Same toggling for single quotes, ignored while a double-quoted
                            // literal is open, so a quote of the other kind inside a literal does
                            // not end it.
                            char ch = textCreator.ReadChar(text, index);
                            if (singleQuotesStack.Count > 0)
                            {
                                singleQuotesStack.Pop();
                                singleQuotes = false;
                            }
                            else
                            {
                                singleQuotesStack.Push(ch);
                                singleQuotes = true;
                            }
                        }
                        // When a tag was converted, both indices jump past it so its raw text is
                        // never copied; for example, a tag at 4 of length 6 sets both to 10.
                        // Otherwise the character stays in the pending plain text and the scan
                        // moves one on.
                        if (m != null && m.Success)
                        {
                            beginIndex = index = m.Index + m.Length;
                            m = null;
                        }
                        else 
                        {
                            index++;
                        }
                    }
                    // Flushes the text after the last tag; for empty input this is a single call
                    // with length 0. If a literal is never closed, all text after its opening
                    // quote, tags included, is written here as plain text.
                    textCreator.CreateText(sw, text, beginIndex, text.Length - beginIndex);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    // Runs whether the scan finished or threw; the stacks are local, so this only
                    // drops their contents.
                    doubleQuotesStack.Clear();
                    doubleQuotesStack = null;
                    singleQuotesStack.Clear();
                    singleQuotesStack = null;
                }

                return sw.ToString();
            }
        }

        /// <summary>
        /// Converts the internal tagged text into text the user can read.
        /// </summary>
        public override string InverseParse(string text, ExpressionContext context)
        {
            using (StringWriter sw = new StringWriter())
            {
                // The inverse creator turns tags back into readable text.
                TextCreatorBase textCreator = new CSharpInverseTextCreator();
                int beginIndex = 0;
                int index = 0;
                Match m = null;
                bool doubleQuotes = false;
                bool singleQuotes = false;
                Stack<char> doubleQuotesStack = new Stack<char>();
                Stack<char> singleQuotesStack = new Stack<char>();

                try
                {
                    while (index < text.Length)
                    {
                        // Unlike PositiveParse, the check that the match starts at index is part
                        // of this condition, so a function match found further on falls through to
                        // the parameter branch below.
                        if (!doubleQuotes && !singleQuotes &&
                            textCreator.IsTagStart(text, index) &&
                            (m = ParserRegex.TagFuncRegex.Match(text, index)).Success &&
                            m.Index == index)
                        {
                            textCreator.CreateText(sw, text, beginIndex, m.Index - beginIndex);
                            textCreator.CreateFunctionText(sw, context, m, index);
                        }
                        else if (!doubleQuotes && !singleQuotes &&
                            textCreator.IsTagStart(text, index) &&
                            (m = ParserRegex.TagParamRegex.Match(text, index)).Success)
                        {
                            // A parameter match that starts later is discarded so this character
                            // is treated as plain text.
                            if (m.Index == index)
                            {
                                textCreator.CreateText(sw, text, beginIndex, m.Index - beginIndex);
                                textCreator.CreateArgumentText(sw, context, m, index);
                            }
                            else
                                m = null;
                        }
                        else if (!singleQuotes && textCreator.IsDoubleQuotesStart(text, index) && !textCreator.IsEscapeCharacter(text, index))
                        {
                            char ch = textCreator.ReadChar(text, index);
                            if (doubleQuotesStack.Count > 0)
                            {
                                doubleQuotesStack.Pop();
                                doubleQuotes = false;
                            }
                            else
                            {
                                doubleQuotes = true;
                                doubleQuotesStack.Push(ch);
                            }
                        }
                        else if (!doubleQuotes && textCreator.IsSingleQuotesStart(text, index) && !textCreator.IsEscapeCharacter(text, index))
                        {
                            char ch = textCreator.ReadChar(text, index);
                            if (singleQuotesStack.Count > 0)
                            {
                                singleQuotesStack.Pop();
                                singleQuotes = false;
                            }
                            else
                            {
                                singleQuotesStack.Push(ch);
                                singleQuotes = true;
                            }
                        }
                        // Same advance rule as in PositiveParse: skip past a converted tag, else
                        // move one character.
                        if (m != null && m.Success)
                        {
                            beginIndex = index = m.Index + m.Length;
                            m = null;
                        }
                        else 
                        {
                            index++;
                        }
                    }

                    // Any exception thrown while scanning is passed on to the caller.
                    textCreator.CreateText(sw, text, beginIndex, text.Length - beginIndex);
                }
                finally
                {
                    // No catch here, so exceptions reach the caller after these stacks are
                    // cleared.
                    doubleQuotesStack.Clear();
                    doubleQuotesStack = null;
                    singleQuotesStack.Clear();
                    singleQuotesStack = null;
                }

                // Reached only when the whole text was scanned.
                return sw.ToString();
            }
        }
    }
}
