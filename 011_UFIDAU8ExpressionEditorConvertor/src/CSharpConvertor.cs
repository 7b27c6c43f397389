/*
 * Converts an expression into a C# script. The text first passes through CodeTransfer and is then
 * scanned character by character. Plain text between tags is copied unchanged through CreateText,
 * function and argument tags are rewritten by CSharpConvertorTextCreator, and braces, parentheses
 * and quotes are tracked on stacks. After the scan the stacks are checked for unclosed pairs, and
 * a single expression without a return statement becomes "return ...;". Errors from any step
 * propagate to the caller.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using UFIDA.U8.ExpressionEditor.Core;
using UFIDA.U8.ExpressionEditor.ResourceManager;

namespace UFIDA.U8.ExpressionEditor.Convertor
{
    /// <summary>
    /// CSharpConvertor 转换器的类。
    /// </summary>
    public class CSharpConvertor : ConvertorBase
    {
        /// <summary>
        ///  将描述式转换成C#代码。
        /// </summary>
        /// <param name="text">描述式。</param>
        /// <param name="context">描述式的上下文对象。</param>
        /// <returns>C#程序段。</returns>
        public override string Convert(string text, ExpressionContext context)
        {
            // Clears the argument manager and the reference and namespace entries cached on the
            // context, so this run does not start with entries left by an earlier conversion on
            // the same context.
            ArgmentsManager.Clear();
            context.Cache.Remove("REF_CACHE_KEY");
            context.Cache.Remove("NS_CACHE_KEY");

            TextCreatorBase creator = new CSharpConvertorTextCreator();
            StringWriter writer = new StringWriter();
            int startIndex = 0, index = 0;
            Match match = null;
            Stack<char> braceStack = new Stack<char>() ;   //大括号
            Stack<char> parenthesesStack = new Stack<char>();//小括号
            Stack<char> quotesStack = new Stack<char>() ;  //双引号
            Stack<char> singleQuotesStack = new Stack<char>();  //单引号
            string script = string.Empty;
            bool isDoubleQuotes = false;//是否双引号中
            bool isSingleQuotes = false;//是否单引号重
            ConvertorBase ctBase = new CodeTransfer(creator);
            try
            {
                // The scan and all later offsets work on the output of CodeTransfer, not on the
                // caller's original text.
                text = ctBase.Convert(text,context);

                for (; index < text.Length; )
                {
                    string content;
                    char ch;
                    if (!isDoubleQuotes && !isSingleQuotes && creator.IsTagStart(text, index) 
                        && (match = ParserRegex.TagFuncRegex.Match(text, index)).Success)
                    {
                        // A function tag starting exactly here writes the pending plain text and
                        // then the rewritten call. '(' is pushed so that the call's closing
                        // parenthesis later pops it.
                        if (match.Index == index)
                        {
                            creator.CreateText(writer, text, startIndex, match.Index - startIndex);
                            creator.CreateFunctionText(writer, context, match, index);
                            parenthesesStack.Push('(');
                        }
                        else if ((match = ParserRegex.TagParamRegex.Match(text, index)).Success)
                        {
                            if (match.Index == index)
                            {
                                creator.CreateText(writer, text, startIndex, match.Index - startIndex);
                                creator.CreateArgumentText(writer, context, match, index);
                            }
                            else match = null;

                        }
                        else match = null;
                    }
                    else if (!isDoubleQuotes && !isSingleQuotes && creator.IsTagStart(text, index) 
                        && (match = ParserRegex.TagParamRegex.Match(text, index)).Success)
                    {
                        if (match.Index == index)
                        {
                            creator.CreateText(writer, text, startIndex, match.Index - startIndex);
                            creator.CreateArgumentText(writer, context, match, index);
                        }
                        else match = null;
                    }
                    else if (creator.IsBraceStart(text, index) && !isDoubleQuotes && !isSingleQuotes)
                    {
                        content = text.Substring(0, index);
                        ch = creator.ReadChar(text, index);
                        //创建节点或者弹出节点。
                        if (braceStack.Count > 0)
                        {
                            if (braceStack.Peek() == ch)
                            {
                                braceStack.Push(ch);
                            }
                            else braceStack.Pop();
                        }
                        else
                        {
                            braceStack.Push(ch);
                        }
                    }
                    else if (creator.IsParenthesesStart(text, index) && !isDoubleQuotes && !isSingleQuotes)
                    {
                        content = text.Substring(0, index + 1);//包含当前字符
                        ch = creator.ReadChar(text, index);
                        //创建节点或者弹出节点。
                        if (parenthesesStack.Count > 0)
                        {
                            if (parenthesesStack.Peek() == ch)
                                parenthesesStack.Push(ch);
                            else parenthesesStack.Pop();
                        }
                        else
                        {
                            parenthesesStack.Push(ch);
                        }
                    }
                    else if (!isSingleQuotes && creator.IsDoubleQuotesStart(text, index) && !creator.IsEscapeCharacter(text, index))
                    {
                        content = text.Substring(0, index);
                        ch = creator.ReadChar(text, index);
                        //创建节点或者弹出节点。
                        if (quotesStack.Count > 0)
                        {
                            quotesStack.Pop();
                            isDoubleQuotes = false;
                        }
                        else
                        {
                            isDoubleQuotes = true;
                            quotesStack.Push(ch);
                        }
                    }
                    else if (!isDoubleQuotes && creator.IsSingleQuotesStart(text, index) && !creator.IsEscapeCharacter(text, index))
                    {
                        ch = creator.ReadChar(text, index);
                        //创建节点或者弹出节点。
                        if (singleQuotesStack.Count > 0)
                        {
                            singleQuotesStack.Pop();
                            isSingleQuotes = false;
                        }
                        else
                        {
                            singleQuotesStack.Push(ch);
                            isSingleQuotes = true;
                        }
                    }


                    if (match != null && match.Success)
                    {
                        // startIndex marks the first character not yet written. If it is 0 and a
                        // tag of length 8 matches at 5, characters 0 to 4 are copied, the tag is
                        // rewritten, and both indexes become 13.
                        index = startIndex = match.Index + match.Length;
                        match = null;
                    }
                    else
                        index++;
                }

                // Writes whatever plain text follows the last tag.
                creator.CreateText(writer, text, startIndex, text.Length - startIndex);

                // Every stack is empty once all its pairs are closed; each of the four is passed
                // in turn to ParserHelper.CheckTagClose.
                ParserHelper.CheckTagClose(parenthesesStack);
                ParserHelper.CheckTagClose(braceStack);
                ParserHelper.CheckTagClose(quotesStack);
                ParserHelper.CheckTagClose(singleQuotesStack);

                script = writer.ToString().Trim();
                // A return is added only when the script has no return match and at most one
                // statement. "a + b" becomes "return a + b;", and "a + b;" becomes "return a + b;"
                // with no second semicolon.
                if (!(match = ParserRegex.ReturnRegex.Match(script, 0)).Success 
                    && ParserHelper.CountStatements(script) <= 1)
                {
                    script = "return " + script;
                    if (creator.ReadChar(script, script.Length - 1) != ';')
                    {
                        script += ";";
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The stacks are emptied whether the scan succeeds or throws.
                parenthesesStack.Clear();
                parenthesesStack = null;
                braceStack.Clear();
                braceStack = null;
                quotesStack.Clear();
                quotesStack = null;
                singleQuotesStack.Clear();
                singleQuotesStack = null;
            }

            return script;
        }   
    }
}
