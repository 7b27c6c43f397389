/*
 * Rewrites function and argument references into the tagged form used by the convertor. Both
 * methods look the text up in a cache kept in the context. When the text is not found, they throw
 * ConvertorException carrying the offset and the length of the text. Functions become "$<...>("
 * tags and arguments become "$<name@type@mode>" tags, the same name@type@mode layout the convertor
 * text creators split apart.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;

namespace UFIDA.U8.ExpressionEditor.Convertor
{
    using UFIDA.U8.ExpressionEditor.Core;
    using UFIDA.U8.ExpressionEditor.ResourceManager;

    internal class CSharpPositiveTextCreator : TextCreatorBase
    {
        /// <param name="writer">写字符流</param>
        /// <param name="context">上下文信息</param>
        /// <param name="match">当前标签匹配项</param>
        /// <param name="offset">在原文中的偏移量</param>
        public override void CreateFunctionText(StringWriter writer, ExpressionContext context, Match match, int offset)
        {
            string funcCode = ReadFuncContent(match.Value).Trim();//函数完整调度
            string funcCacheKey = CommonUtils.GenerateFuncCacheKey(funcCode);
            Cache cache = context.Cache.Get<Cache>("FUNC_CACHE_KEY");
            Function func = cache.Get<Function>(funcCacheKey);

            if (func == null)
                throw new ConvertorException(offset, funcCode.Length, string.Format(RsManager.GetString("Expression.001.NonrecFunc", funcCode)));

            // Stringify functions keep the class name: ClassName "Math" with Name "Abs" gives
            // "$<Math.Abs>(", while any other handle method gives "$<Abs>(".
            string format = func.HandleMethod == HandleMethod.Stringify ? "$<{0}.{1}>(" : "$<{0}>(";
            string result = func.HandleMethod == HandleMethod.Stringify ? string.Format(format, func.ClassName, func.Name) : string.Format(format, func.Name);
            writer.Write(result);
        }

        public override void CreateArgumentText(StringWriter writer, ExpressionContext context, Match match, int offset)
        {
            string argCode = ReadArgContent(match.Value).Trim();//参数完整调度
            string argCacheKey = CommonUtils.GenerateArgumentCacheKey(argCode);
            // Arguments live in a separate cache from functions and are keyed through
            // CommonUtils.GenerateArgumentCacheKey.
            Cache cache = context.Cache.Get<Cache>("ARG_CACHE_KEY");
            Argument arg = cache.Get<Argument>(argCacheKey);
            if (arg == null)
                throw new ConvertorException(offset, argCode.Length, string.Format(RsManager.GetString("Expression.001.NonrecArg", argCode)));

            string format = "$<{0}@{1}@{2}>";
            // The apply mode is written as its integer value, which int.Parse reads back when the
            // tag is converted; an argument "price" with DisplayType "Decimal" becomes
            // "$<price@Decimal@N>", where N is that value.
            string result = string.Format(format, arg.Name, arg.DisplayType, (int)arg.ApplyMode);
            writer.Write(result);
        }
    }
}
