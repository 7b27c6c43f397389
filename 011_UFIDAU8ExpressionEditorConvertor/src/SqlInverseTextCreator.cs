/*
 * Rewrites SQL-form function and argument tags back into editor tags that carry display names.
 * Each name is resolved through the function or argument cache held in the context.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using UFIDA.U8.ExpressionEditor.Core;
using UFIDA.U8.ExpressionEditor.ResourceManager;

namespace UFIDA.U8.ExpressionEditor.Convertor
{
    internal class SqlInverseTextCreator : TextCreatorBase
    {
        /// <summary>
        /// Resolves the stored name against the function cache and writes "$&lt;DisplayName&gt;(",
        /// so the opening parenthesis is emitted with the tag.
        /// </summary>
        public override void CreateFunctionText(StringWriter writer, ExpressionContext context, Match match, int offset)
        {
            string functionName = ReadFuncContent(match.Value).Trim();
            string key = CommonUtils.GenerateFuncCacheKey(functionName);
            Cache funcCache = context.Cache.Get<Cache>("FUNC_CACHE_KEY");
            Function function = funcCache.Get<Function>(key);
            if (function == null)
            {
                throw new ConvertorException(offset, functionName.Length,string.Format(RsManager.GetString("Expression.001.NonrecFunc", functionName)));
            }
            writer.Write(string.Format("$<{0}>(", function.DisplayName));
        }

        public override void CreateArgumentText(StringWriter writer, ExpressionContext context, Match match, int offset)
        {
            string argumentName = ReadArgContent(match.Value).Trim();
            int len = argumentName.Length;
            // The argument content must contain '@'. suffixLen drops the last two '@'-separated
            // parts and their separators, so "name@x@y" (length 8) gives 8 - 1 - 1 - 2 = 4 and the
            // name "name".
            string[] fragments = argumentName.Split("@".ToCharArray());
            if (fragments.Length <= 1) throw new ConvertorException(offset, len, string.Format(RsManager.GetString("Expression.001.NonrecFunc", argumentName)));
            int suffixLen = len - fragments[fragments.Length - 1].Length - fragments[fragments.Length - 2].Length - 2;

            string aArgumentName = argumentName.Substring(0, suffixLen);
            string key = CommonUtils.GenerateArgumentCacheKey(aArgumentName);
            Cache argumentCache = context.Cache.Get<Cache>("ARG_CACHE_KEY");
            Argument argument = argumentCache.Get<Argument>(key);
            if (argument == null)
            {
                throw new ConvertorException(offset, aArgumentName.Length, string.Format(RsManager.GetString("Expression.001.NonrecArg", aArgumentName)));
            }
            writer.Write(string.Format("$<{0}>", argument.DisplayName));
        }

        /// <summary>
        /// Names starting with "[dbo]." must be bracketed after that prefix. The brackets and
        /// everything through the first '_' are removed, so "[dbo].[p_Total]" gives "Total"; other
        /// names pass through unchanged.
        /// </summary>
        internal override string ReadFuncContent(string text)
        {
            string functionName = base.ReadFuncContent(text);
            if (functionName.StartsWith("[dbo]."))
            {
                functionName = functionName.Substring("[dbo].".Length);
                if (!functionName.StartsWith("[") || !functionName.EndsWith("]"))
                    throw new Exception(string.Format(RsManager.GetString("Expression.001.NonrecFunc", functionName)));
                functionName = functionName.Substring(1, functionName.Length - 2);
                int len = functionName.Length;
                string[] fragments = functionName.Split("_".ToCharArray());
                functionName = functionName.Substring(fragments[0].Length + 1);
            }
            return functionName;
        }
    }
}
