using System;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using UFIDA.U8.ExpressionEditor.Core;
using UFIDA.U8.ExpressionEditor.ResourceManager;

namespace UFIDA.U8.ExpressionEditor.Convertor
{
    /// <summary>
    /// 转换CSharp反向转换类。
    /// </summary>
    internal class CSharpInverseTextCreator : TextCreatorBase
    {
        #region override
        /// <summary>
        /// 创建函数文本。
        /// </summary>
        /// <param name="writer">写操作类。</param>
        /// <param name="context">函数所在的描述式的上下文。</param>
        /// <param name="match">匹配。</param>
        /// <param name="offset">表达式在整个描述式中的偏移量。</param>
        public override void CreateFunctionText(StringWriter writer, ExpressionContext context, Match match, int offset)
        {
            // The function is stored as "Class.Name" (Stringify) or as a bare "Name".
            string func = ReadFuncContent(match.Value).Trim();
            int length = func.Length;
            string[] tmp = func.Split(".".ToCharArray());
            // Everything after the first dot is the name, so "A.B.C" looks up "B.C"; without a dot
            // the whole text is the name.
            string funcName = tmp.Length <= 1 ? func : func.Substring(tmp[0].Length + 1);
            string key = CommonUtils.GenerateFuncCacheKey(funcName);
            Cache cache = context.Cache.Get<Cache>("FUNC_CACHE_KEY");
            Function f = cache.Get<Function>(key);
            if (f == null)
                throw new ConvertorException(offset, funcName.Length, string.Format(RsManager.GetString("Expression.001.NonrecFunc", funcName)));
            // Only the opening parenthesis is written. The arguments and ")" come through from the
            // surrounding scan.
            string funcFormat = "$<{0}>(";//对于调用的自定义的函数，函数类名已经包含在originalClass中了。
            writer.Write(string.Format(funcFormat, f.DisplayName));
        }

        /// <summary>
        /// 创建参数文本。
        /// </summary>
        /// <param name="writer">写操作类。</param>
        /// <param name="context">参数所在的描述式的上下文。</param>
        /// <param name="match">匹配。</param>
        /// <param name="offset">表达式在整个描述式中的偏移量。</param>
        public override void CreateArgumentText(StringWriter writer, ExpressionContext context, Match match, int offset)
        {
            string arg = ReadArgContent(match.Value).Trim();
            int length = arg.Length;
            string[] tmp = arg.Split("@".ToCharArray());
            if (tmp.Length <= 1)
                throw new ConvertorException(offset, length, string.Format(RsManager.GetString("Expression.001.NonrecFunc", arg)));
            // The argument text is name@type@mode. The last two segments and two '@' are cut, so
            // the name itself may contain '@'. "x@y@Int@1" is 9 long, 9-1-3-2=3, and the name is
            // "x@y".
            int index = length - tmp[tmp.Length - 1].Length - tmp[tmp.Length - 2].Length - "@@".Length;
            string argName = arg.Substring(0, index);
            string key = CommonUtils.GenerateArgumentCacheKey(argName);
            Cache cache = context.Cache.Get<Cache>("ARG_CACHE_KEY");
            Argument a = cache.Get<Argument>(key);
            if (a == null)
                throw new ConvertorException(offset, argName.Length, string.Format(RsManager.GetString("Expression.001.NonrecArg", argName)));
            writer.Write(string.Format("$<{0}>", a.DisplayName));
        }
        #endregion
    }
}
