/*
 * Finds the function call around a given index in expression text and splits it into argument
 * strings. LocationStartIndex walks left to the nearest "$<" and accepts it only when a function
 * tag starts there and the index falls inside that tag. Recoginize then scans forward from that
 * point and copies every span into two writers: one verbatim, to measure the call, and one in
 * which commas that do not separate top-level arguments become '#'. Parenthesis, double-quote and
 * single-quote stacks track nesting. When the outer call's parenthesis closes, the second writer
 * is split on commas and each piece is restored and added to the UIFunction.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UFIDA.U8.ExpressionEditor.Core;
using UFIDA.U8.ExpressionEditor.ResourceManager;
using System.IO;

namespace UFIDA.U8.ExpressionEditor.Convertor
{
    public sealed class FuncRecognition : HelperBase
    {
        /// <summary>
        /// Lazily created by Instance; the class keeps no per-call state in fields, so one instance
        /// is shared.
        /// </summary>
        static FuncRecognition _instance;

        private FuncRecognition()
        {

        }

        /// <summary>
        /// Returns null when index is not inside a function tag. It throws ConvertorException when
        /// the tag names a function missing from the context's function cache, and an exception
        /// when a parenthesis or quote is left open. couBeforeS marks the start of the span not yet
        /// copied, and couS is the scan position.
        /// </summary>
        public UIFunction Recoginize(string text,int index, ExpressionContext context)
        {
            UIFunction function = null;
            StringWriter writer = new StringWriter();
            StringWriter funcWriter = new StringWriter();
            int couBeforeS = index;
            int couS = index;
            Match match = null;
            Stack<char> parenthesesStack = new Stack<char>();
            Stack<char> dqStack = new Stack<char>();
            Stack<char> sqStack = new Stack<char>();
            bool inDQ = false;
            bool inSQ = false;
            bool isEndLocate = false;
            try
            {
                // Scanning starts on the function tag itself, so the first tag match below is the
                // outer function.
                if ((couS = LocationStartIndex(text, index)) == -1) return null;
                couBeforeS = couS;
                while (couS < text.Length)
                {
                    // Tags count only outside quotes and only where "$<" begins. If the function
                    // regex matches later in the text, that match is ignored and the parameter
                    // regex is tried instead.
                    if (!inDQ && !inSQ && IsTagStart(text, couS) && (match = ParserRegex.TagFuncRegex.Match(text, couS)).Success)
                    {
                        if (match.Index == couS)
                        {
                            // The first function tag is the outer call; its tag text goes only to
                            // the verbatim writer, so it never becomes part of an argument.
                            if (function == null)
                            {
                                string functionName = ReadFuncContent(match.Value).Trim();
                                string key = CommonUtils.GenerateFuncCacheKey(functionName);
                                Cache funcCache = context.Cache.Get<Cache>("FUNC_CACHE_KEY");
                                Function func = funcCache.Get<Function>(key);
                                if (func == null)
                                {
                                    throw new ConvertorException(couS, functionName.Length,
                                        string.Format(RsManager.GetString("Expression.001.NonrecFunc", functionName)));
                                }

                                function = new UIFunction(func, couBeforeS);

                                writer.Write(match.Value);
                            }
                            else
                            {
                                // In a nested function tag, the text before the tag is written at
                                // the current depth, while the tag's own commas always become '#',
                                // which keeps the nested call in one argument.
                                string s = text.Substring(couBeforeS, match.Index - couBeforeS);
                                writer.Write(s);
                                if (parenthesesStack.Count > 1) funcWriter.Write(s.Replace(',', '#'));
                                else funcWriter.Write(s);
                                writer.Write(match.Value);
                                funcWriter.Write(match.Value.Replace(',', '#'));
                            }

                            // Each function tag counts as one open parenthesis. The depth-one
                            // entry belongs to the outer call, which is why '#' replacement starts
                            // only above depth one.
                            parenthesesStack.Push('(');
                        }
                        else if ((match = ParserRegex.TagParamRegex.Match(text, couS)).Success)
                        {
                            // A parameter tag is copied like a nested tag but opens no depth, and
                            // commas inside it never split arguments.
                            if (match.Index == couS)
                            {
                                string s = text.Substring(couBeforeS, match.Index - couBeforeS);
                                writer.Write(s);
                                if (parenthesesStack.Count > 1) funcWriter.Write(s.Replace(',', '#'));
                                else funcWriter.Write(s);
                                writer.Write(match.Value);
                                funcWriter.Write(match.Value.Replace(',', '#'));
                            }
                            else
                                match = null;
                        }
                        else
                            match = null;
                    }
                    else if (!inDQ && !inSQ && IsTagStart(text, couS) && (match = ParserRegex.TagParamRegex.Match(text, couS)).Success)
                    {
                        // Same handling as the parameter branch above, reached when no function
                        // tag starts here.
                        if (match.Index == couS)
                        {
                            string s = text.Substring(couBeforeS, match.Index - couBeforeS);
                            writer.Write(s);
                            if (parenthesesStack.Count > 1) funcWriter.Write(s.Replace(',', '#'));
                            else funcWriter.Write(s);
                            writer.Write(match.Value);
                            funcWriter.Write(match.Value.Replace(',', '#'));
                        }
                        else
                            match = null;
                    }
                    else if (IsParenthesesStart(text, couS) && !inSQ && !inDQ)
                    {
                        string tempText = text.Substring(0, couS + 1);
                        char c = ReadChar(text, couS);
                        // The text up to this parenthesis is written at the depth it was read in.
                        string s = text.Substring(couBeforeS, couS - couBeforeS);
                        writer.Write(s);
                        if (parenthesesStack.Count > 1) funcWriter.Write(s.Replace(',', '#'));
                        else funcWriter.Write(s);
                        // The parenthesis itself stays uncopied and opens the next span. After a
                        // ')' that returns to depth one, the span starting with it is therefore
                        // written with its commas intact.
                        couBeforeS = couS;
                        // With the outer '(' always at the bottom, an opening parenthesis pushes
                        // and a closing one pops.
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
                        // Depth zero means the outer call just closed; the loop still steps past
                        // this ')' before breaking, so couS ends one past it.
                        if (parenthesesStack.Count == 0) isEndLocate = true;
                    }
                    else if (!inSQ && IsDoubleQuotesStart(text, couS) && !IsEscapeCharacter(text, couS))
                    {
                        string tempText = text.Substring(0, couS);
                        char c = ReadChar(text, couS);
                        // At a closing quote, the quoted content and the quote go to the argument
                        // writer with every comma as '#', so a comma inside a string never splits
                        // arguments.
                        if (dqStack.Count > 0)
                        {
                            dqStack.Pop();
                            inDQ = false;

                            string s = text.Substring(couBeforeS, couS - couBeforeS + 1);
                            writer.Write(s);
                            funcWriter.Write(s.Replace(',', '#'));
                            couBeforeS = couS = couS + 1;
                            continue;
                        }
                        else
                        {
                            // At an opening quote, the text up to and including the quote is
                            // written at the current depth, and scanning resumes after it.
                            inDQ = true;
                            dqStack.Push(c);

                            string s = text.Substring(couBeforeS, couS - couBeforeS + 1);
                            writer.Write(s);
                            if (parenthesesStack.Count > 1) funcWriter.Write(s.Replace(',', '#'));
                            else funcWriter.Write(s);
                            couBeforeS = couS = couS + 1;
                            continue;
                        }
                    }
                    else if (!inDQ && IsSingleQuotesStart(text, couS) && !IsEscapeCharacter(text, couS))
                    {
                        char c = ReadChar(text, couS);
                        // Single quotes follow the same open and close rules as double quotes;
                        // each kind is ignored while inside the other.
                        if (sqStack.Count > 0)
                        {
                            sqStack.Pop();
                            inSQ = false;

                            string s = text.Substring(couBeforeS, couS - couBeforeS + 1);
                            writer.Write(s);
                            funcWriter.Write(s.Replace(',', '#'));
                            couBeforeS = couS = couS + 1;
                            continue;
                        }
                        else
                        {
                            inSQ = true;
                            sqStack.Push(c);

                            string s = text.Substring(couBeforeS, couS - couBeforeS + 1);
                            writer.Write(s);
                            if (parenthesesStack.Count > 1) funcWriter.Write(s.Replace(',', '#'));
                            else funcWriter.Write(s);
                            couBeforeS = couS = couS + 1;
                            continue;
                        }
                    }

                    // After a tag, both the scan and the uncopied span resume at the tag's end;
                    // otherwise the scan advances one character.
                    if (match != null && match.Success)
                    {
                        couBeforeS = couS = match.Index + match.Length;
                        match = null;
                    }
                    else
                    {
                        couS++;
                    }
                    if (isEndLocate) break;
                }

                // If the scan runs off the end of the text with a parenthesis or quote still open,
                // this throws and names the unclosed character.
                ParserHelper.CheckTagClose(parenthesesStack);
                ParserHelper.CheckTagClose(dqStack);
                ParserHelper.CheckTagClose(sqStack);
                writer.Write(text.Substring(couBeforeS, couS - couBeforeS));
                // The argument writer drops the final character, the outer call's closing ')',
                // while the verbatim writer keeps it.
                funcWriter.Write(text.Substring(couBeforeS, couS - couBeforeS - 1));
                // Worked example: the outer arguments a, a nested call holding b,c, and 'x,y'
                // leave argument text reading a,<nested b#c>,'x#y'. That splits into three
                // fragments, and each fragment gets its '#' turned back into ','. Fragments are
                // not trimmed.
                string[] fragments = funcWriter.ToString().Split(",".ToCharArray());
                foreach (string fragment in fragments)
                {
                    function.Add(fragment.Replace('#',','));
                }
                // Lenght is the length of the whole call as read, from the function tag through
                // its closing ')'.
                function.Lenght = writer.ToString().Length;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                parenthesesStack.Clear();
                parenthesesStack = null;
                dqStack.Clear();
                dqStack = null;
                sqStack.Clear();
                sqStack = null;
            }
            return function;
        }

        /// <summary>
        /// Returns the position of the nearest "$&lt;" at or left of index, but only if a function
        /// tag starts there and index &gt; start + 1 and index &lt; start + tag length. Example: a
        /// tag of length 6 at position 10 accepts index 12 to 15, while 10, 11 and 16 give -1. A
        /// nearest tag that is not a function tag, no tag at all, or an index outside the text also
        /// gives -1.
        /// </summary>
        private int LocationStartIndex(string text, int index)
        {
            Match match = null;
            int couS = index;
            while (couS >= 0 && couS < text.Length)
            {
                if (!IsTagStart(text, couS))
                {
                    couS--;
                    continue;
                }
                if ((match = ParserRegex.TagFuncRegex.Match(text, couS)).Success)
                {
                    if (match.Index == couS)
                    {
                        if (index > couS + 1 && index < couS + match.Value.Length)
                            return couS;
                        return -1;
                    }
                }
                return -1;
            }

            return -1;
        }

        /// <summary>
        /// Creates the shared instance on first access.
        /// </summary>
        public static FuncRecognition Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new FuncRecognition();
                return _instance;
            }
        }
    }
}
