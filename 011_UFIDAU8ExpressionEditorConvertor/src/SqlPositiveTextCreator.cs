/*
 * Rewrites function and argument tags for a Sql expression, looking each one up in the caches
 * stored on the context under "FUNC_CACHE_KEY" and "ARG_CACHE_KEY". A name missing from its cache
 * raises ConvertorException with the tag's offset and the length of the name, so the error can be
 * placed in the text.
 */
using System;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using UFIDA.U8.ExpressionEditor.Core;
using UFIDA.U8.ExpressionEditor.ResourceManager;

namespace UFIDA.U8.ExpressionEditor.Convertor
{
    /// <summary>
    /// 转换Sql文本。
    /// </summary>
    internal class SqlPositiveTextCreator : TextCreatorBase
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
            string func = ReadFuncContent(match.Value).Trim();
            string key = CommonUtils.GenerateFuncCacheKey(func);
            Cache cache = context.Cache.Get<Cache>("FUNC_CACHE_KEY");
            Function f = cache.Get<Function>(key);
            if (f == null)
                throw new ConvertorException(offset, func.Length, String.Format(RsManager.GetString("Expression.001.NonrecFunc", func)));

            // A function handled in the database is written as a dbo-qualified Class_Name call, so
            // class "Fin" with name "Rate" gives "$<[dbo].[Fin_Rate]>("; any other function gives
            // "$<Rate>(". Both forms leave the parenthesis open for the arguments that follow.
            string funcFormat = f.HandleMethod == HandleMethod.IncomingDataBase ? "$<[dbo].[{0}_{1}]>(" : "$<{0}>(";
            string formattedFunc = f.HandleMethod == HandleMethod.IncomingDataBase ? string.Format(funcFormat, f.ClassName, f.Name) : string.Format(funcFormat, f.Name);
            writer.Write(formattedFunc);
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
            string key = CommonUtils.GenerateArgumentCacheKey(arg);
            Cache cache = context.Cache.Get<Cache>("ARG_CACHE_KEY");
            Argument a = cache.Get<Argument>(key);//这里出去后变成了两层表达式了
            if (a == null)
                throw new ConvertorException(offset, arg.Length, string.Format(RsManager.GetString("Expression.001.NonrecArg", arg)));

            // The argument is written as name@type@mode with the mode as its integer value, which
            // is the layout CSharpArgumentBuilder and CSharpInverseTextCreator split on '@'.
            string argFormat = "$<{0}@{1}@{2}>";
            string formattedArg = string.Format(argFormat, a.Name, a.DisplayType, (int)a.ApplyMode);
            writer.Write(formattedArg);
        }
        #endregion
    }
}
