/*
 * Converts expression text to SQL text. The text first passes through a CodeTransfer built on a
 * SqlConvertorTextCreator. It is then scanned for function and parameter tags, which the same
 * creator rewrites, while literal spans between tags are copied unchanged. Parentheses and quotes
 * are tracked to confirm nesting and to leave tags inside single-quoted strings alone. In Run
 * mode, a new TableVariable is stored in the context cache first and wraps the final text through
 * GenerateSql; in other modes the converted text is returned as is.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using UFIDA.U8.ExpressionEditor.Core;
using System.Text.RegularExpressions;

namespace UFIDA.U8.ExpressionEditor.Convertor
{
    public class SqlConvertor : ConvertorBase
    {
        public override string Convert(string text, ExpressionContext context)
        {
            TableVariable tableVariable = null;
            // Run mode replaces any cached table variable with a new one named "tv" before the
            // alias pass and the scan run.
            if (context.Mode == RunMode.Run)
            {
                context.Cache.Remove("TABLVAR_CACHE_KEY");
                tableVariable = new TableVariable("tv");
                context.Cache.Set("TABLVAR_CACHE_KEY", tableVariable);
            }

            // One creator serves both the CodeTransfer pass and the tag rewriting below.
            TextCreatorBase tempText = new SqlConvertorTextCreator();
            StringWriter simpleWriter = new StringWriter();
            int couBeforeS = 0;
            int couS = 0;
            Match match = null;
            bool inDQ = false;
            bool inSQ = false;
            Stack<char> dqStack = new Stack<char>();
            Stack<char> parenthesesStack = new Stack<char>();
            Stack<char> sqStack = new Stack<char>();
            string sql = string.Empty;
            ConvertorBase aliasConvertor = new CodeTransfer(tempText);
            try
            {
                // The alias pass runs first, so the scan below sees its output rather than the
                // caller's text.
                text = aliasConvertor.Convert(text, context);
                while (couS < text.Length)
                {
                    // Only single quotes disable tag conversion here; tags inside double quotes
                    // are still rewritten.
                    if (!inSQ && tempText.IsTagStart(text, couS) && (match = ParserRegex.TagFuncRegex.Match(text, couS)).Success)
                    {
                        if (match.Index == couS)
                        {
                            // Literal text from the end of the previous tag up to this one is
                            // copied first. couBeforeS moves only after tags, so any parentheses
                            // and quotes in between are copied within these spans.
                            tempText.CreateText(simpleWriter, text, couBeforeS, match.Index - couBeforeS);
                            tempText.CreateFunctionText(simpleWriter, context, match, couS);
                            // A function tag counts as an opening parenthesis, which a later ')'
                            // in the text must close.
                            parenthesesStack.Push('(');
                        }
                        else if ((match = ParserRegex.TagParamRegex.Match(text, couS)).Success)
                        {
                            if (match.Index == couS)
                            {
                                tempText.CreateText(simpleWriter, text, couBeforeS, match.Index - couBeforeS);
                                tempText.CreateArgumentText(simpleWriter, context, match, couS);
                            }
                            else
                                match = null;
                        }
                        else
                            match = null;
                    }
                    else if (!inSQ && tempText.IsTagStart(text, couS) && (match = ParserRegex.TagParamRegex.Match(text, couS)).Success)
                    {
                        if (match.Index == couS)
                        {
                            tempText.CreateText(simpleWriter, text, couBeforeS, match.Index - couBeforeS);
                            tempText.CreateArgumentText(simpleWriter, context, match, couS);
                        }
                        else
                            match = null;
                    }
                    else if (tempText.IsParenthesesStart(text, couS) && !inSQ)
                    {
                        char c = tempText.ReadChar(text, couS);
                        if (parenthesesStack.Count > 0)
                        {
                            if (parenthesesStack.Peek() == c)
                                parenthesesStack.Push(c);
                            else
                                parenthesesStack.Pop();
                        }
                        else
                        {
                            parenthesesStack.Push(c);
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

                    // After a tag, both the scan and the uncopied span resume at the tag's end.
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

                // Copies whatever text follows the last tag.
                tempText.CreateText(simpleWriter, text, couBeforeS, text.Length - couBeforeS);
                // An unclosed parenthesis or single quote throws here.
                ParserHelper.CheckTagClose(parenthesesStack);
                ParserHelper.CheckTagClose(sqStack);

                // Run mode hands the converted text to the table variable created at the start;
                // other modes return it directly.
                if (context.Mode == RunMode.Run)
                    sql = tableVariable.GenerateSql(simpleWriter.ToString());
                else
                    sql = simpleWriter.ToString();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                parenthesesStack.Clear();
                parenthesesStack = null;
                sqStack.Clear();
                sqStack = null;
                dqStack.Clear();
                dqStack = null;
            }
            return sql;
        }
    }
}
