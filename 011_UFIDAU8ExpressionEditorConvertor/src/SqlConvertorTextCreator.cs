/*
 * Turns tagged function and argument text into SQL. Function tags are written back as their name
 * followed by "(", without any lookup. Argument tags are split into name, type and apply mode.
 * Depending on the mode, the name is written as it is and recorded in a table variable kept in the
 * context cache, or replaced by a value taken from the internal argument object.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;

namespace UFIDA.U8.ExpressionEditor.Convertor
{
    using UFIDA.U8.ExpressionEditor.Core;
    using UFIDA.U8.ExpressionEditor.ResourceManager;

    internal class SqlConvertorTextCreator : TextCreatorBase
    {
        public override void CreateFunctionText(StringWriter writer, ExpressionContext context, Match match, int offset)
        {
            string funcCode = ReadFuncContent(match.Value).Trim();
            // Any name is accepted: the tag body is written back without a cache lookup.
            writer.Write(string.Format("{0}(", funcCode));
        }

        public override void CreateArgumentText(StringWriter writer, ExpressionContext context, Match match, int offset)
        {
            string argCode = ReadArgContent(match.Value).Trim();
            // Uses the same name@type@mode layout as the C# convertor; for "@p@int@0" the name is
            // "@p", which CreateSqlArgs then records as a variable.
            string[] strs = argCode.Split("@".ToCharArray());
            string argType = strs[strs.Length - 2];
            string argApply = strs[strs.Length - 1];
            ArgumentApplyMode applyMode = CommonUtils.EnumConvert<ArgumentApplyMode>(int.Parse(argApply));

            int arglength = argCode.Length - argType.Length - argApply.Length - 2;
            string innerArgCode = argCode.Substring(0, arglength);

            // "sub.qty" becomes "qty", and that shorter name is the one recorded and written.
            if (innerArgCode.StartsWith("sub."))//表示变量是嵌套在子表格中的
            {
                int len = "sub.".Length;
                innerArgCode = innerArgCode.Substring(len, innerArgCode.Length - len);
            }

            string innerResult = string.Empty;

            switch (applyMode)
            {
                // Compiler mode records the name with its type and writes the name itself.
                case ArgumentApplyMode.Compiler:
                    CreateSqlArgs(innerArgCode, argType, context);
                    break;
                case ArgumentApplyMode.Extend:
                    // In Debug mode an Extend argument is recorded like a Compiler one; otherwise
                    // the name is replaced by the internal argument's value for it, and a missing
                    // internal argument throws.
                    if (context.Mode == RunMode.Debug)
                        CreateSqlArgs(innerArgCode, argType, context);
                    else
                    {
                        InternalArgument internalArg = context.Cache.Get<InternalArgument>("INTERNAL_ARG_CACHE_KEY");
                        if (internalArg == null)
                            throw new Exception(RsManager.GetString("Expression.001.LoginArgUninit"));
                        innerArgCode = internalArg.Property(innerArgCode);
                    }
                    break;
                // Internal mode writes the name unchanged and records nothing.
                case ArgumentApplyMode.Internal:
                    break;
                default:
                    CreateSqlArgs(innerArgCode, argType, context);
                    break;
            }

            writer.Write(innerArgCode);
        }

        private void CreateSqlArgs(string arg, string type, ExpressionContext context)
        {
            // One table variable named "tv" is created on first use and shared through the context
            // cache, so every argument converted with the same context lands in it.
            TableVariable variable = context.Cache.Get<TableVariable>("TABLVAR_CACHE_KEY");
            if (variable == null)
            {
                variable = new TableVariable("tv");
                context.Cache.Set("TABLVAR_CACHE_KEY", variable);
            }

            // Names starting with '@' are recorded as variables, all others as fields, each with
            // its declared type.
            if (arg.StartsWith("@"))
                variable.AddVariable(arg, type);
            else
                variable.AddField(arg, type);
        }
    }
}
