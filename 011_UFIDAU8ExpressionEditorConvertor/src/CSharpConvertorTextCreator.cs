/*
 * Turns tagged function and argument text into C# source for compilation. For a function tag, it
 * requires a dotted name and looks up everything after the first segment in the function cache
 * held in the context. It then records the function's namespace and assembly in shared context
 * collections and writes the name followed by "(". For an argument tag, it splits off the trailing
 * type and apply-mode segments. It then writes an expression that reads the value from an args
 * array, reads it from an internal argument object, or uses the bare name.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using UFIDA.U8.ExpressionEditor.Core;
using UFIDA.U8.ExpressionEditor.ResourceManager;

namespace UFIDA.U8.ExpressionEditor.Convertor
{
    internal class CSharpConvertorTextCreator : TextCreatorBase
    {
        public override void CreateFunctionText(StringWriter writer, ExpressionContext context, Match match, int offset)
        {
            string funcCode = ReadFuncContent(match.Value).Trim();
            string[] funcNames = funcCode.Split(".".ToCharArray());
            // A name with no dot, such as "Abs", is rejected, because the leading segment is
            // stripped before the cache lookup.
            if (funcNames.Length <= 1)
                throw new ConvertorException(offset, funcCode.Length, string.Format(RsManager.GetString("Expression.001.NonrecFunc", funcCode)));

            // Removes the first segment and its dot, so "Sys.Math.Abs" becomes "Math.Abs", and the
            // cache key is built from that shorter form.
            string innerFuncCode = funcCode.Substring(funcNames[0].Length + 1);
            // The function cache must already be stored in context.Cache under this key, because
            // Get is called on it directly.
            Cache cache = context.Cache.Get<Cache>("FUNC_CACHE_KEY");
            string funcCacheKey = CommonUtils.GenerateFuncCacheKey(innerFuncCode);
            Function func = cache.Get<Function>(funcCacheKey);

            if (func == null)
                throw new ConvertorException(offset, innerFuncCode.Length, string.Format(RsManager.GetString("Expression.001.NonrecFunc", innerFuncCode)));

            // Runs only after the lookup succeeded, so the namespace and reference collections
            // receive only functions found in the cache.
            this.CreateCompilerArgs(func, context);
            // The full name is written, leading segment included; the arguments and the closing
            // parenthesis come from the text that follows the tag.
            writer.Write(string.Format("{0}(", funcCode));
        }

        /// <summary>
        /// 登记编译所需的命名空间和程序集引用
        /// </summary>
        private void CreateCompilerArgs(Function func, ExpressionContext context)
        {
            // Both collections are created on first use and kept in the context cache, so every
            // function tag converted with the same context adds to the same two collections.
            Namespace space = context.Cache.Get<Namespace>("NS_CACHE_KEY");
            if (space == null)
            {
                space = new Namespace();
                context.Cache.Set("NS_CACHE_KEY", space);
            }

            Reference Reference = context.Cache.Get<Reference>("REF_CACHE_KEY");
            if (Reference == null)
            {
                Reference = new Reference();
                context.Cache.Set("REF_CACHE_KEY", Reference);
            }

            // The reference and the using directive are both derived from the function's Assembly
            // value through CommonUtils.
            string assemblyName = CommonUtils.GetAssemblyName(func.Assembly);
            string assemblyNamespace = CommonUtils.GetAssemblyNamespace(func.Assembly);

            space.AddNamespace("using " + assemblyNamespace + ";");
            Reference.AddReference(assemblyName);
        }

        public override void CreateArgumentText(StringWriter writer, ExpressionContext context, Match match, int offset)
        {
            string argCode = ReadArgContent(match.Value).Trim();
            // The tag body has the form name@type@mode, and only the last two segments are taken,
            // so a name that itself contains '@' survives. Fewer than two '@' makes these indexes
            // fail, and a non-numeric mode makes int.Parse throw.
            string[] strs = argCode.Split("@".ToCharArray());
            string argType = strs[strs.Length - 2];
            string argApply = strs[strs.Length - 1];
            ArgumentApplyMode applyMode = CommonUtils.EnumConvert<ArgumentApplyMode>(int.Parse(argApply));

            // Worked example: "price@Decimal@1" has length 15, so arglength = 15 - 7 - 1 - 2 = 5
            // and the name is "price". For "@p@int@0" it is 8 - 3 - 1 - 2 = 2, giving "@p".
            int arglength = argCode.Length - argType.Length - argApply.Length - 2;
            string innerArgCode = argCode.Substring(0, arglength);

            string innerResult = string.Empty;
            string format = string.Empty;
            switch (applyMode)
            {
                // Compiler mode reads the value from an args array, at the index ArgmentsManager
                // hands out for this name, and converts it to the declared type.
                case ArgumentApplyMode.Compiler:
                    format = "TypeConverter.Convert<{0}>(args[{1}])";
                    innerResult = string.Format(format, argType, ArgmentsManager.RequestArgmentIndex(innerArgCode));
                    break;
                // Extend mode emits a typed lookup by name on an internalArg object, with the name
                // written as a string literal.
                case ArgumentApplyMode.Extend:
                    format = "internalArg.Property<{0}>(\"{1}\")";
                    innerResult = string.Format(format, argType, innerArgCode);
                    break;
                // Internal mode writes the name unchanged as C# code.
                case ArgumentApplyMode.Internal:
                    innerResult = innerArgCode;
                    break;
                // Any other mode value falls back to the Compiler form.
                default:
                    format = "TypeConverter.Convert<{0}>(args[{1}])";
                    innerResult = string.Format(format, argType, ArgmentsManager.RequestArgmentIndex(innerArgCode));
                    break;
            }

            writer.Write(innerResult);
        }
    }
}
