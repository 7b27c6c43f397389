/*
 * Expands a formula by scanning it one character at a time, copying plain text through the text
 * creator and acting on each "$<...>" tag it finds. A function tag is either copied unchanged or,
 * when the function's code is a template, replaced by that template filled with the call's
 * arguments. ParserArgmuments cuts those arguments out of the text and moves the shared index past
 * the call, and each argument is run through Convert again with the same context. Parenthesis and
 * quote stacks track nesting, so tags inside quoted text are skipped and, while splitting
 * arguments, only top-level commas separate them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace UFIDA.U8.ExpressionEditor.Convertor
{
    using UFIDA.U8.ExpressionEditor.ResourceManager;
    using UFIDA.U8.ExpressionEditor.Core;

    //该类用于处理公式文本转换成表达式类型的代码
    internal class CodeTransfer : ConvertorBase
    {
        /// <summary>
        /// Decides what counts as a tag, parenthesis, quote or escape at a position, and writes
        /// plain text; the same instance serves the whole scan, recursive calls included.
        /// </summary>
        private TextCreatorBase textCreator;

        /// <summary>
        /// TextCreator的构造器
        /// </summary>
        public CodeTransfer(TextCreatorBase textCreator)
        {
            // A null creator is rejected here, so every later call can rely on it being set.
            if (textCreator == null)
                throw new ArgumentNullException("textCreator");
            this.textCreator = textCreator;
        }

        /// <param name="text">Sql表达式原文</param>
        /// <param name="context">表达式上下文</param>
        public override string Convert(string text, ExpressionContext context)
        {
            StringWriter writer = new StringWriter();//写字符流
            // Marks the start of text not yet written; everything between lastIndex and index is
            // written in one piece when a tag is found or when the scan ends.
            int lastIndex = 0;//上次匹配的位置 
            int index = 0;//正则查询的位置
            Match match = null;
            Stack<char> parenthesisStacks = new Stack<char>();//'('
            Stack<char> quoteMarksStacks = new Stack<char>();//"
            Stack<char> singleQuoteStacks = new Stack<char>();//'
            // Set inside double quotes; in this method it only stops single quotes from being
            // counted there.
            bool beClosed = false;//是否是闭合的
            // Set inside single quotes; while it is set, tags, parentheses and double quotes are
            // not recognised, so a quoted tag stays plain text.
            bool beTagClosed = false;//标签的引号是否是闭合的
            string ret = string.Empty;//返回结果

            try
            {
                while (index < text.Length)
                {
                    // TagFuncRegex.Match searches forward from index, so it can succeed on a later
                    // tag; the position check below keeps only a tag that starts exactly here.
                    if (!beTagClosed && textCreator.IsTagStart(text, index) && (match = ParserRegex.TagFuncRegex.Match(text, index)).Success)//标签函数
                    {
                        if (match.Index == index)//匹配的位置正确
                        {
                            //写入匹配部分前方的文本
                            textCreator.CreateText(writer, text, lastIndex, match.Index - lastIndex);
                            //处理函数
                            string funcCode = textCreator.ReadFuncContent(match.Value).Trim();
                            // Direct calls, meaning a "[dbo].[Func_...]" name in SQL or a two-part
                            // "A.B" name in C#, are copied unchanged, tag included.
                            if (context.Type == ExpressionType.Sql && ParserRegex.SqlCallFuncRegex.Match(funcCode).Success)//编写Sql时调用Sql函数
                                writer.Write(match.Value);
                            else if (context.Type == ExpressionType.CSharp && ParserRegex.CSharpCallFuncRegex.Match(funcCode).Success)
                                writer.Write(match.Value);
                            else
                            {
                                //参数合法性校验
                                string funcCacheKey = CommonUtils.GenerateFuncCacheKey(funcCode);
                                Cache cache = context.Cache.Get<Cache>("FUNC_CACHE_KEY");
                                Function func = cache.Get<Function>(funcCacheKey);
                                // The offset is the tag's start in the text being converted;
                                // during a recursive call it is relative to the argument text, not
                                // to the whole formula.
                                if (func == null)
                                    throw new ConvertorException(index, funcCode.Length, string.Format(RsManager.GetString("Expression.001.NonrecFunc", funcCode)));
                                // A Text-type function is copied as its tag, leaving its arguments
                                // to be scanned by this same loop.
                                if (func.CodeType == CodeType.Text)
                                    writer.Write(match.Value);
                                else
                                {
                                    string code = func.Code;
                                    // ParserArgmuments starts at the tag itself and returns with
                                    // index just past the call's closing parenthesis, so the whole
                                    // call is consumed here.
                                    string[] args = ParserArgmuments(text, ref index, textCreator);
                                    string[] outterArgs = new string[func.Params.Count];
                                    // Arguments map to parameters by position: extra ones are
                                    // dropped, and missing ones are converted from the empty
                                    // string, which yields an empty result.
                                    for (int i = 0; i < func.Params.Count; i++)
                                    {
                                        string innerText = (args != null && args.Length > i) ? args[i] : string.Empty;
                                        outterArgs[i] = Convert(innerText, context);
                                    }
                                    // The template uses string.Format placeholders, so a Code of
                                    // "ABS({0})" with an argument that converts to "x" writes
                                    // "(ABS(x))". Literal braces in a template must be doubled, or
                                    // Format throws.
                                    code = string.Format(code, outterArgs);
                                    writer.Write(string.Format("({0})", code));

                                    //移动索引位置
                                    lastIndex = index;
                                    match = null;
                                    continue;
                                }
                            }

                            // A copied function tag already contains its "(", so a level is pushed
                            // here for the matching ")" to pop later.
                            parenthesisStacks.Push('(');
                        }
                        else if ((match = ParserRegex.TagParamRegex.Match(text, index)).Success)
                        {
                            if (match.Index == index)//匹配的位置正确
                            {
                                //写入匹配部分前方的文本
                                textCreator.CreateText(writer, text, lastIndex, match.Index - lastIndex);

                                writer.Write(match.Value);//写标签参数
                            }
                            else
                                match = null;
                        }
                        else
                            match = null;
                    }//end if
                    else if (!beTagClosed && textCreator.IsTagStart(text, index) && (match = ParserRegex.TagParamRegex.Match(text, index)).Success)
                    {
                        if (match.Index == index)//匹配的位置正确
                        {
                            //写入匹配部分前方的文本
                            textCreator.CreateText(writer, text, lastIndex, match.Index - lastIndex);

                            writer.Write(match.Value);//写标签参数
                        }
                        else
                            match = null;
                    }//end else if
                    else if (textCreator.IsParenthesesStart(text, index) && !beTagClosed)//标签参数里可能会出现函数 “(”情况 
                    {
                        // A character equal to the top of the stack is pushed and any other
                        // character pops it, so '(' nests and ')' closes. With an empty stack,
                        // whatever character was read is pushed and stays there for CheckTagClose
                        // at the end.
                        char ch = textCreator.ReadChar(text, index);

                        if (parenthesisStacks.Count > 0)
                        {
                            if (parenthesisStacks.Peek() == ch)
                                parenthesisStacks.Push(ch);
                            else
                                parenthesisStacks.Pop();
                        }
                        else
                        {
                            parenthesisStacks.Push(ch);
                        }
                    }
                    else if (!beTagClosed && textCreator.IsDoubleQuotesStart(text, index) && !textCreator.IsEscapeCharacter(text, index))
                    {
                        string preCode = text.Substring(0, index);//前半截代码
                        char ch = textCreator.ReadChar(text, index);

                        // Double quotes toggle: the first one opens and sets beClosed, and the
                        // next one closes and clears it.
                        if (quoteMarksStacks.Count > 0)
                        {
                            quoteMarksStacks.Pop();
                            beClosed = false;
                        }
                        else
                        {
                            beClosed = true;
                            quoteMarksStacks.Push(ch);
                        }
                    }
                    else if (!beClosed && textCreator.IsSingleQuotesStart(text, index) && !textCreator.IsEscapeCharacter(text, index))
                    {
                        char ch = textCreator.ReadChar(text, index);

                        // Single quotes toggle beTagClosed the same way; an escaped quote never
                        // reaches this branch because of the condition above.
                        if (singleQuoteStacks.Count > 0)
                        {
                            singleQuoteStacks.Pop();
                            beTagClosed = false;
                        }
                        else
                        {
                            singleQuoteStacks.Push(ch);
                            beTagClosed = true;
                        }
                    }

                    // After a tag, both indexes jump past it so the tag is not written twice;
                    // otherwise the character stays in the pending text and the scan moves one
                    // step.
                    if (match != null && match.Success)
                    {
                        lastIndex = index = match.Index + match.Length;
                        match = null;
                    }
                    else
                    {
                        ++index;
                    }
                }

                // Text after the last tag also goes through the creator, so a formula with no tags
                // at all is written entirely by this call.
                textCreator.CreateText(writer, text, lastIndex, text.Length - lastIndex);//将剩余内容添加至writer

                // The checks run only once the scan is done, on the stacks exactly as the loop
                // left them.
                ParserHelper.CheckTagClose(parenthesisStacks);
                ParserHelper.CheckTagClose(singleQuoteStacks);
                ret = writer.ToString();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                //回收资源
                if (parenthesisStacks != null)
                {
                    parenthesisStacks.Clear();
                    parenthesisStacks = null;
                }
                if (singleQuoteStacks != null)
                {
                    singleQuoteStacks.Clear();
                    singleQuoteStacks = null;
                }
                if (quoteMarksStacks != null)
                {
                    quoteMarksStacks.Clear();
                    quoteMarksStacks = null;
                }
            }

            return ret;
        }

        /// <summary>
        /// 解析实参
        /// </summary>
        private string[] ParserArgmuments(string text, ref int index, TextCreatorBase TextCreator)
        {
            // Worked example: for "$<Math.Max>(a, $<Math.Min>(b, c))", the outer tag is skipped
            // and opens depth 1, and "a, " is written as it is. The inner tag raises the depth to
            // 2, "b, c" is written as "b# c", and the last ")" empties the stack. Splitting "a,
            // $<Math.Min>(b# c)" then gives "a" and " $<Math.Min>(b, c)".
            StringWriter writer = new StringWriter();//写字符流
            int lastIndex = index;//上次匹配的位置 
            // Keeps the starting position, so the call's own tag can be told apart from nested
            // tags met later.
            int spiIndex = index;//正则查询的位置
            Match match = null;
            Stack<char> parenthesisStacks = new Stack<char>();//'('
            Stack<char> quoteMarksStacks = new Stack<char>();//"
            Stack<char> singleQuoteStacks = new Stack<char>();//'
            bool beClosed = false;//是否是闭合的
            // Set when the call's own closing parenthesis empties the stack; the loop then ends
            // after one more index step.
            bool stop = false;
            // The roles swap from Convert: here beTagClosed is set inside double quotes and
            // beClosed inside single quotes, and either one stops tags and parentheses from being
            // recognised.
            bool beTagClosed = false;//标签的引号是否是闭合的
            string[] outterArgs = null;

            try
            {
                while (index < text.Length)
                {
                    if (!beTagClosed && !beClosed && TextCreator.IsTagStart(text, index) && (match = ParserRegex.TagFuncRegex.Match(text, index)).Success)//标签函数
                    {
                        if (match.Index == index)//匹配的位置正确
                        {
                            // At the starting index this is the call's own tag, so nothing is
                            // written and only its "(" is counted. A nested tag is written after
                            // the pending text, whose commas are masked as '#' once inside a
                            // nested level.
                            if (index != spiIndex)
                            {
                                string temp = text.Substring(lastIndex, match.Index - lastIndex);
                                if(parenthesisStacks.Count > 1)
                                    writer.Write(temp.Replace(',', '#'));
                                else
                                    writer.Write(temp);
                                writer.Write(match.Value);
                            }
                            // The tag's "(" opens a level; the outer call sits at depth 1, where
                            // commas still split arguments.
                            parenthesisStacks.Push('(');
                        }
                        else if ((match = ParserRegex.TagParamRegex.Match(text, index)).Success)
                        {
                            if (match.Index == index)//匹配的位置正确
                            {
                                //写入匹配部分前方的文本
                                string temp = text.Substring(lastIndex, match.Index - lastIndex);
                                if (parenthesisStacks.Count > 1)
                                    writer.Write(temp.Replace(',', '#'));
                                else
                                    writer.Write(temp);
                                // Commas inside an argument tag are always masked, so they never
                                // split arguments.
                                writer.Write(match.Value.Replace(',', '#'));//将,替换成#
                            }
                            else
                                match = null;
                        }
                        else
                            match = null;
                    }//end if
                    else if (!beTagClosed && !beClosed && TextCreator.IsTagStart(text, index) && (match = ParserRegex.TagParamRegex.Match(text, index)).Success)
                    {
                        if (match.Index == index)//匹配的位置正确
                        {
                            //写入匹配部分前方的文本
                            string temp = text.Substring(lastIndex, match.Index - lastIndex);
                            if (parenthesisStacks.Count > 1)
                                writer.Write(temp.Replace(',', '#'));
                            else
                                writer.Write(temp);
                            writer.Write(match.Value.Replace(',', '#'));//将,替换成#
                        }
                        else
                            match = null;
                    }//end else if
                    else if (TextCreator.IsParenthesesStart(text, index) && !beClosed && !beTagClosed)//标签参数里可能会出现函数 “(”情况 
                    {
                        string preCode = text.Substring(0, index + 1);//前半截代码
                        char ch = TextCreator.ReadChar(text, index);

                        // Text before each parenthesis is written with the depth in force for it,
                        // so commas inside nested calls stay masked.
                        string temp = text.Substring(lastIndex, index - lastIndex);
                        if (parenthesisStacks.Count > 1)
                            writer.Write(temp.Replace(',', '#'));
                        else
                            writer.Write(temp);
                        // The parenthesis itself stays pending and is written with the next piece,
                        // at the depth after this change; this is how the ")" of a nested call
                        // ends up at the outer level.
                        lastIndex = index;

                        if (parenthesisStacks.Count > 0)
                        {
                            if (parenthesisStacks.Peek() == ch)
                                parenthesisStacks.Push(ch);
                            else
                                parenthesisStacks.Pop();
                        }
                        else
                        {
                            parenthesisStacks.Push(ch);
                        }

                        // An empty stack means the call's own ")" was reached. That ")" is never
                        // written, because lastIndex sits on it and the final write stops one
                        // short of index.
                        if (parenthesisStacks.Count == 0)
                        {
                            stop = true;
                        }
                    }
                    else if (!beClosed && TextCreator.IsDoubleQuotesStart(text, index) && !TextCreator.IsEscapeCharacter(text, index))
                    {
                        string preCode = text.Substring(0, index);//前半截代码
                        char ch = TextCreator.ReadChar(text, index);

                        // Closing double quote: the quoted content and the quote are written with
                        // every comma masked, since commas in a string literal never separate
                        // arguments.
                        if (quoteMarksStacks.Count > 0)
                        {
                            quoteMarksStacks.Pop();
                            beTagClosed = false;

                            string temp = text.Substring(lastIndex, index - lastIndex + 1);
                            writer.Write(temp.Replace(',', '#'));
                            lastIndex = index = index + 1;
                            continue;
                        }
                        else
                        {
                            // Opening double quote: text up to and including the quote is written,
                            // masked only inside nested levels; continue skips the stop check,
                            // which only parentheses can set.
                            beTagClosed = true;
                            quoteMarksStacks.Push(ch);
                            string temp = text.Substring(lastIndex, index - lastIndex + 1);
                            if (parenthesisStacks.Count > 1)
                                writer.Write(temp.Replace(',', '#'));
                            else
                                writer.Write(temp);
                            lastIndex = index = index + 1;
                            continue;
                        }
                    }
                    else if (!beTagClosed && TextCreator.IsSingleQuotesStart(text, index) && !TextCreator.IsEscapeCharacter(text, index))
                    {
                        char ch = TextCreator.ReadChar(text, index);

                        // Single quotes are handled the same way as double quotes, except that
                        // they flag beClosed instead.
                        if (singleQuoteStacks.Count > 0)
                        {
                            singleQuoteStacks.Pop();
                            beClosed = false;

                            string temp = text.Substring(lastIndex, index - lastIndex + 1);
                            writer.Write(temp.Replace(',', '#'));
                            lastIndex = index = index + 1;
                            continue;
                        }
                        else
                        {
                            singleQuoteStacks.Push(ch);
                            beClosed = true;
                            string temp = text.Substring(lastIndex, index - lastIndex + 1);
                            if (parenthesisStacks.Count > 1)
                                writer.Write(temp.Replace(',', '#'));
                            else
                                writer.Write(temp);
                            lastIndex = index = index + 1;
                            continue;
                        }
                    }

                    if (match != null && match.Success)
                    {
                        lastIndex = index = match.Index + match.Length;
                        match = null;
                    }
                    else
                    {
                        ++index;
                    }

                    // The break comes after the step, so index ends one past the closing
                    // parenthesis, which is where the caller resumes scanning.
                    if (stop)
                        break;
                }

                // Runs on both exits from the loop; when the text ends before the call closes, the
                // parenthesis stack still holds entries here.
                ParserHelper.CheckTagClose(parenthesisStacks);
                ParserHelper.CheckTagClose(quoteMarksStacks);
                ParserHelper.CheckTagClose(singleQuoteStacks);

                // Normally this writes nothing: after a stop, lastIndex is on the closing
                // parenthesis and index is one past it, so the length is zero.
                writer.Write(text.Substring(lastIndex, index - lastIndex - 1));//将剩余内容添加至writer

                string args = writer.ToString();
                // Only unmasked commas split; "()" yields a single empty argument, and each piece
                // has its '#' characters turned back into commas.
                outterArgs = args.Split(",".ToCharArray());
                for (int i = 0; i < outterArgs.Length; i++)
                {
                    string outterArg = outterArgs[i].Replace('#', ',');
                    outterArgs[i] = outterArg;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                //回收资源
                if (parenthesisStacks != null)
                {
                    parenthesisStacks.Clear();
                    parenthesisStacks = null;
                }
                if (quoteMarksStacks != null)
                {
                    quoteMarksStacks.Clear();
                    quoteMarksStacks = null;
                }
                if (singleQuoteStacks != null)
                {
                    singleQuoteStacks.Clear();
                    singleQuoteStacks = null;
                }
            }

            return outterArgs;
        }
    }
}
