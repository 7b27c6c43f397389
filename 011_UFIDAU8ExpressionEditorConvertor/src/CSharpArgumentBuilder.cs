/*
 * Collects a dictionary from argument name to CLR type out of a C# expression. Build walks the
 * text one character at a time and notes when it is inside a double- or single-quoted literal, so
 * tags there are ignored. Each argument tag found outside literals goes to BuildArgument, which
 * parses it and fills the shared dictionary, and the scan then jumps past the tag. Only arguments
 * whose apply mode is Value are added, and their type text is first mapped through
 * TypeMappingManager for the context's expression type.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UFIDA.U8.ExpressionEditor.Core;
using UFIDA.U8.ExpressionEditor.ResourceManager;

namespace UFIDA.U8.ExpressionEditor.Convertor
{
    /// <summary>
    /// CSharp参数构造类。封装了参数构造的行为。
    /// </summary>
    internal class CSharpArgumentBuilder : ArgumentBuilderBase
    {
        #region 方法
        /// <summary>
        /// 创建参数集合。
        /// </summary>
        /// <param name="context">描述式的上下文对象。</param>
        /// <param name="match">参数。</param>
        /// <param name="args">参数集合。</param>
        private void BuildArgument(ExpressionContext context, Match match, params object[] args)
        {
            if (match == null)
                throw new ArgumentNullException("match");
            if (args.Length <= 0)
                throw new ArgumentNullException("args");
            IDictionary<string, Type> arguments = args[0] as IDictionary<string, Type>;
            if (args == null)
                throw new ArgumentException("args[0]");
            // If parsing one tag fails, for example because it has fewer than two '@' separators
            // or its mode is not an integer, the error is swallowed and that tag is skipped.
            try
            {
                // The tag text has the form name@type@mode, as SqlPositiveTextCreator writes it;
                // only the last two parts are split off, so a name may itself contain '@'.
                string arg = ReadArgContent(match.Value).Trim();
                string[] tmp = arg.Split("@".ToCharArray());
                string argType = tmp[tmp.Length-2];
                string argApply = tmp[tmp.Length - 1];
                ArgumentApplyMode applyMode = CommonUtils.EnumConvert<ArgumentApplyMode>(int.Parse(argApply));
                int index = arg.Length - argType.Length - argApply.Length - 2;
                string argName = arg.Substring(0, index);

                if (applyMode == ArgumentApplyMode.Value)
                {
                    TypeMapping mapping = TypeMappingManager.GetTypeMapping(argType, context.Type.ToString(), context);
                    // With no mapping the raw type text goes to Type.GetType, which returns null
                    // for a name it cannot resolve, so an entry's type may be null.
                    Type t = Type.GetType(mapping == null ? argType : mapping.Type);
                    // Add throws on a repeated name and the catch swallows it, so the first
                    // occurrence of an argument keeps its type.
                    arguments.Add(argName, t);
                }
            }
            catch
            {
            }
        }
        #endregion

        #region override
        /// <summary>
        /// 创建参数。
        /// </summary>
        /// <param name="text">CSharp程序段。</param>
        /// <param name="context">CSharp程序段的上下文对象。</param>
        /// <returns>参数实例。</returns>
        public override object Build(string text, ExpressionContext context)
        {
            int startIndex = 0, index = 0;
            Match match = null;
            bool isDoubleQuotes=false;//是否双引号中
            bool isSingleQuotes = false;//是否单引号重
            Stack<char> quotesStack = new Stack<char>();  //双引号
            Stack<char> singleQuotesStack = new Stack<char>();  //单引号
            IDictionary<string, Type> arguments = new Dictionary<string, Type>();
            try
            {
                for (; index < text.Length; )
                {
                    string content;
                    char ch;
                    if (!isDoubleQuotes && !isSingleQuotes && IsTagStart(text, index)
                        && (match = ParserRegex.TagFuncRegex.Match(text, index)).Success)
                    {
                        // A function tag normally starts exactly here, so this condition fails and
                        // match is cleared. The scan then moves one character on and still reaches
                        // the argument tags inside the call's parameters. The parameter regex is
                        // only tried here when the function regex matched further along.
                        if (match.Index != index
                            && (match = ParserRegex.TagParamRegex.Match(text, index)).Success)
                        {
                            if (match.Index == index)
                                BuildArgument(context, match, arguments);
                            else match = null;
                        }
                        else match = null;
                    }
                    else if (!isDoubleQuotes && !isSingleQuotes && IsTagStart(text, index)
                        && (match = ParserRegex.TagParamRegex.Match(text, index)).Success)
                    {
                        if (match.Index == index)
                            BuildArgument(context, match, arguments);
                        else match = null;
                    }
                    else if (!isSingleQuotes && IsDoubleQuotesStart(text, index) && !IsEscapeCharacter(text, index))
                    {
                        content = text.Substring(0, index);
                        ch = ReadChar(text, index);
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
                    else if (!isDoubleQuotes && IsSingleQuotesStart(text, index) && !IsEscapeCharacter(text, index))
                    {
                        ch = ReadChar(text, index);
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
                        // After a recorded tag the scan resumes right after it, so the tag's text
                        // is not scanned again; otherwise it advances by one character.
                        index = startIndex = match.Index + match.Length;
                        match = null;
                    }
                    else
                        index++;
                    
                }
            }
            catch
            {
            }
            finally
            {
                quotesStack.Clear();
                quotesStack = null;
                singleQuotesStack.Clear();
                singleQuotesStack = null;
            }
            return arguments;
        }

        /// <summary>
        /// 创建参数。
        /// </summary>
        /// <typeparam name="T">泛型。</typeparam>
        /// <param name="text">CSharp程序段。</param>
        /// <param name="context">CSharp程序段的上下文对象。</param>
        /// <returns>参数泛型。</returns>
        public override T Build<T>(string text, ExpressionContext context)
        {
            object arguments = Build(text, context);
            return arguments == null ? default(T) : (T)arguments;
        }
        #endregion
    }
}
