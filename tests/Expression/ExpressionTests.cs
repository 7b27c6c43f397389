/*
 * Builds a catalogue of four functions and four arguments and stores each entry under both its
 * display name and its code name, in two caches inside an ExpressionContext. The tests then run
 * the parser, convertor, argument builder, cursor recogniser and display helpers against it.
 * Parsers turn user text into stored text and back, and convertors turn stored text into a C#
 * script or SQL. Context builds a new context on every call, because the C# convertor writes
 * namespace and reference lists into the context cache and SQL run mode reads login values from
 * it.
 */
using System;
using System.Collections.Generic;
using UFIDA.U8.ExpressionEditor.Convertor;
using UFIDA.U8.ExpressionEditor.Core;
using Xunit;

namespace Tests.Expression
{
    // The formula converter (011) on a small catalogue put into the context's caches, as the editor does.
    public class ExpressionTests
    {
        /// <summary>
        /// Sum is the one Inline function, so the convertors expand its Code in place, as in
        /// "(Price +  1)". Round's ClassName shows up as "MathLib.Round2" in C# stored text. Tax's
        /// ClassName shows up as "[dbo].[Func_Tax]" in SQL stored text. Abs has no class and keeps
        /// its bare name.
        /// </summary>
        static readonly Function Sum = Func("Sum", "求和", null, CodeType.Inline, HandleMethod.Normal, "a", "b");
        static readonly Function Round = Func("Round2", "取整", "MathLib", CodeType.Text, HandleMethod.Stringify, "x");
        static readonly Function Abs = Func("ABS", "绝对值", null, CodeType.Text, HandleMethod.Normal, "x");
        static readonly Function Tax = Func("Tax", "税额", "Func", CodeType.Text, HandleMethod.IncomingDataBase, "d");

        /// <summary>
        /// Every function gets the same Code and Assembly. The C# convertor turns the Assembly into
        /// "using Demo.Functions;" and "Demo.Functions.dll" in the context cache.
        /// </summary>
        static Function Func(string name, string display, string cls, CodeType code, HandleMethod handle, params string[] ps)
        {
            var f = new Function { Name = name, DisplayName = display, ClassName = cls, CodeType = code, HandleMethod = handle,
                Code = "{0} + {1}", Assembly = "Demo.Functions" };
            // Parameter order fixes which argument fills {0} and {1}. The count decides the
            // display forms: Sum's two parameters give "(,)" and "(a,b)".
            foreach (string p in ps) f.Params.Add(new Parameter { Name = p });
            return f;
        }

        /// <summary>
        /// Mode defaults to Debug; only the SQL convertor's output is shown to change in Run mode.
        /// </summary>
        static ExpressionContext Context(ExpressionType type, RunMode mode = RunMode.Debug)
        {
            var ctx = new ExpressionContext { Type = type, Mode = mode };
            var funcs = new Cache();
            foreach (var f in new[] { Sum, Round, Abs, Tax })
            {
                // Registering both names lets positive parsing (display names) and inverse parsing
                // (code names) find the same Function object.
                funcs.Set(CommonUtils.GenerateFuncCacheKey(f.DisplayName), f);
                funcs.Set(CommonUtils.GenerateFuncCacheKey(f.Name), f);
            }
            var args = new Cache();
            // The trailing number in a stored tag matches each argument's apply mode here: 0 for
            // Value (Qty, @Date), 1 for Compiler (Price), 2 for Extend (UserId). The apply mode
            // also decides how each argument is written in C#, in the SQL table and in the type
            // map.
            foreach (var a in new[] {
                new Argument { Name = "Qty", DisplayName = "数量", DisplayType = "decimal", ApplyMode = ArgumentApplyMode.Value },
                new Argument { Name = "Price", DisplayName = "单价", DisplayType = "decimal", ApplyMode = ArgumentApplyMode.Compiler },
                new Argument { Name = "UserId", DisplayName = "用户", DisplayType = "string", ApplyMode = ArgumentApplyMode.Extend },
                new Argument { Name = "@Date", DisplayName = "日期", DisplayType = "datetime", ApplyMode = ArgumentApplyMode.Value } })
            {
                args.Set(CommonUtils.GenerateArgumentCacheKey(a.DisplayName), a);
                args.Set(CommonUtils.GenerateArgumentCacheKey(a.Name), a);
            }
            // These key strings must be the ones the parser and convertor read the catalogue from.
            ctx.Cache.Set("FUNC_CACHE_KEY", funcs);
            ctx.Cache.Set("ARG_CACHE_KEY", args);
            return ctx;
        }

        const string CsUser = "$<求和>($<数量>, $<单价>) * 2 + $<取整>($<数量>) + $<用户>.Length";
        const string CsStored = "$<Sum>($<Qty@decimal@0>, $<Price@decimal@1>) * 2 + $<MathLib.Round2>($<Qty@decimal@0>) + $<UserId@string@2>.Length";
        /// <summary>
        /// LEN and the literal 1 carry no tag, so both parse directions pass them through
        /// unchanged.
        /// </summary>
        const string SqlUser = "$<绝对值>($<数量>) + $<税额>($<日期>) + $<求和>($<单价>, 1) + LEN($<用户>)";
        const string SqlStored = "$<ABS>($<Qty@decimal@0>) + $<[dbo].[Func_Tax]>($<@Date@datetime@0>) + $<Sum>($<Price@decimal@1>, 1) + LEN($<UserId@string@2>)";

        [Fact]
        public void UserTextToStoredFormAndBack()
        {
            var cs = Context(ExpressionType.CS);
            // PositiveParse maps user text to stored text and InverseParse maps it back; the same
            // context serves both directions.
            Assert.Equal(CsStored, ParserFactory.CreateParser(ExpressionType.CS).PositiveParse(CsUser, cs));
            Assert.Equal(CsUser, ParserFactory.CreateParser(ExpressionType.CS).InverseParse(CsStored, cs));
            // The parser factory is called with CS and Sql, while the convertor and
            // argument-builder calls use CSharp and SQL for the same kinds of text.
            var sql = Context(ExpressionType.Sql);
            Assert.Equal(SqlStored, ParserFactory.CreateParser(ExpressionType.Sql).PositiveParse(SqlUser, sql));
            Assert.Equal(SqlUser, ParserFactory.CreateParser(ExpressionType.Sql).InverseParse(SqlStored, sql));
        }

        [Fact]
        public void StoredFormToCSharpScript()
        {
            var ctx = Context(ExpressionType.CSharp);
            // Sum expands "{0} + {1}" with each argument text as written, so the leading space of
            // the second argument gives "+  TypeConverter". Value and Compiler arguments are read
            // from args[0] and args[1]. The Extend argument UserId comes from
            // internalArg.Property<string>("UserId").
            Assert.Equal("return (TypeConverter.Convert<decimal>(args[0]) +  TypeConverter.Convert<decimal>(args[1])) * 2"
                + " + MathLib.Round2(TypeConverter.Convert<decimal>(args[0])) + internalArg.Property<string>(\"UserId\").Length;",
                ConvertorFactory.CreateConvertor(ExpressionType.CSharp).Convert(CsStored, ctx));
            Assert.Equal(new[] { "using Demo.Functions;" }, ctx.Cache.Get<Namespace>("NS_CACHE_KEY").Namespaces);
            Assert.Equal(new[] { "Demo.Functions.dll" }, ctx.Cache.Get<Reference>("REF_CACHE_KEY").References);
            // Expansion nests: the inner Sum(1, 2) becomes "(1 +  2)", and the outer call then
            // gives "((1 +  2) +  3)".
            Assert.Equal("return ((1 +  2) +  3);", ConvertorFactory.CreateConvertor(ExpressionType.CSharp).Convert("$<Sum>($<Sum>(1, 2), 3)", Context(ExpressionType.CSharp)));
        }

        [Fact]
        public void StoredFormToSqlInDebugAndRunMode()
        {
            var convertor = ConvertorFactory.CreateConvertor(ExpressionType.SQL);
            // In Debug mode each argument tag is replaced by its bare name and Tax by its
            // [dbo]-qualified SQL name.
            Assert.Equal("ABS(Qty) + [dbo].[Func_Tax](@Date) + (Price +  1) + LEN(UserId)",
                convertor.Convert(SqlStored, Context(ExpressionType.SQL)));
            var run = Context(ExpressionType.SQL, RunMode.Run);
            // Run mode takes Extend values from the internal-argument cache entry. The quote in
            // o'neil is doubled inside an N'' literal, @Date is declared as a variable, and Qty
            // and Price become columns of @tv, which the expression is selected from.
            run.Cache.Set("INTERNAL_ARG_CACHE_KEY", new InternalArgument(new Dictionary<string, object> { { "UserId", "o'neil" } }));
            Assert.Equal("DECLARE @Date datetime" + Environment.NewLine + "DECLARE @tv TABLE (Qty decimal, Price decimal)" + Environment.NewLine
                + "SELECT ABS(Qty) + [dbo].[Func_Tax](@Date) + (Price +  1) + LEN(N'o''neil') FROM @tv", convertor.Convert(SqlStored, run));
            // A double quote inside an N'...' literal does not end the literal; only the tag after
            // it is replaced.
            Assert.Equal("N'say \"hi' + Qty", convertor.Convert("N'say \"hi' + $<Qty@decimal@0>", Context(ExpressionType.SQL)));
        }

        [Fact] // only arguments applied by value are listed, with their .NET type
        public void ArgumentTypeMap()
        {
            // Price is applied by Compiler and UserId by Extend, so the map holds Qty alone.
            var types = ArgBuilderFactory.Create(ExpressionType.CS).Build<IDictionary<string, Type>>(CsStored, Context(ExpressionType.CS));
            Assert.Equal(new Dictionary<string, Type> { { "Qty", typeof(decimal) } }, types);
            // The factory returns null for the Sql type rather than a builder.
            Assert.Null(ArgBuilderFactory.Create(ExpressionType.Sql));
        }

        [Fact]
        public void FunctionUnderTheCursor()
        {
            string text = "1 + $<求和>($<数量>, 'a,b') * 2";
            // "1 + " is four characters, so the call starts at 4 and cursor 7 falls inside its
            // tag, while cursor 1 falls outside any call and gives null. Arguments split at
            // top-level commas and keep their leading spaces; the comma inside 'a,b' does not
            // split.
            UIFunction f = FuncRecognition.Instance.Recoginize(text, 7, Context(ExpressionType.CS));
            Assert.Same(Sum, f.Function);
            Assert.Equal(4, f.Start);
            Assert.Equal("$<求和>($<数量>, 'a,b')".Length, f.Lenght);
            Assert.Equal(new[] { "$<数量>", " 'a,b'" }, f.Arguments);
            Assert.Null(FuncRecognition.Instance.Recoginize(text, 1, Context(ExpressionType.CS)));
        }

        [Fact] // commas of an inner call do not split the outer call's arguments
        public void NestedCallUnderTheCursor()
        {
            string text = "$<求和>($<求和>(1, 2), 3)";
            // Cursor 2 lies in the outer tag, so the whole text is the call. The inner call's text
            // stays one argument.
            UIFunction f = FuncRecognition.Instance.Recoginize(text, 2, Context(ExpressionType.CS));
            Assert.Equal(text.Length, f.Lenght);
            Assert.Equal(new[] { "$<求和>(1, 2)", " 3" }, f.Arguments);
        }

        [Fact]
        public void DisplayHelpers()
        {
            // The user view leaves the parameter slots empty, and the prototype fills them with
            // the parameter names.
            Assert.Equal("$<求和>(,)", FunctionHelper.GetUserViewFormate(Sum));
            Assert.Equal("$<求和>(a,b)", FunctionHelper.GetFunctionProtype(Sum));
            Assert.Equal("MathLib.Round2", FunctionHelper.GetOriginalName(Round, ExpressionType.CS));
            // For SQL the original name joins class and name with "_", without the [dbo] brackets
            // seen in stored text.
            Assert.Equal("Func_Tax", FunctionHelper.GetOriginalName(Tax, ExpressionType.Sql));
            Assert.Equal("$<数量>", ArgumentHelper.GetUserViewFormate(new Argument { DisplayName = "数量" }));
        }

        [Fact] // a space between the tag and "(" is part of the tag
        public void SpaceBeforeBracket()
        {
            // "$<求和> (1, 2)" comes out as "$<Sum>(1, 2)", so the space is dropped with the tag.
            Assert.Equal("$<Sum>(1, 2)", ParserFactory.CreateParser(ExpressionType.CS).PositiveParse("$<求和> (1, 2)", Context(ExpressionType.CS)));
        }

        [Fact]
        public void UnknownNamesGiveTheirPosition()
        {
            var e = Assert.Throws<ConvertorException>(() =>
                ParserFactory.CreateParser(ExpressionType.CS).PositiveParse("1 + $<无此>(2)", Context(ExpressionType.CS)));
            // Lenght is the unknown name's character count: 2 for 无此, 2 for 单位 and 3 for Avg.
            Assert.Equal(new object[] { 4, 2, "Unrecognised function: 无此" }, new object[] { e.Start, e.Lenght, e.Message });
            e = Assert.Throws<ConvertorException>(() =>
                ParserFactory.CreateParser(ExpressionType.Sql).PositiveParse("$<数量> + $<单位>", Context(ExpressionType.Sql)));
            Assert.Equal(new object[] { 8, 2, "Unrecognised argument: 单位" }, new object[] { e.Start, e.Lenght, e.Message });
            // Converting and inverse parsing also report an unknown function as a
            // ConvertorException with its position.
            e = Assert.Throws<ConvertorException>(() =>
                ConvertorFactory.CreateConvertor(ExpressionType.CSharp).Convert("2 * $<Avg>(1)", Context(ExpressionType.CSharp)));
            Assert.Equal(new object[] { 4, 3 }, new object[] { e.Start, e.Lenght });
            e = Assert.Throws<ConvertorException>(() =>
                ParserFactory.CreateParser(ExpressionType.CS).InverseParse("1 + $<Avg>(2)", Context(ExpressionType.CS)));
            Assert.Equal(new object[] { 4, 3 }, new object[] { e.Start, e.Lenght });
        }

        [Fact]
        public void UnclosedBracketQuoteOrMissingLoginValues()
        {
            // These failures are plain Exception objects, since Assert.Throws matches the exact
            // type, and each is identified by its message.
            Assert.Equal("( is not closed.", Assert.Throws<Exception>(() =>
                ConvertorFactory.CreateConvertor(ExpressionType.CSharp).Convert("$<Sum>(1, (2)", Context(ExpressionType.CSharp))).Message);
            Assert.Equal("' is not closed.", Assert.Throws<Exception>(() =>
                ConvertorFactory.CreateConvertor(ExpressionType.SQL).Convert("N'abc", Context(ExpressionType.SQL))).Message);
            // Run mode with no internal-argument entry in the cache fails as soon as an Extend
            // argument needs a value.
            Assert.Equal("The login arguments are not initialised.", Assert.Throws<Exception>(() =>
                ConvertorFactory.CreateConvertor(ExpressionType.SQL).Convert("$<UserId@string@2>", Context(ExpressionType.SQL, RunMode.Run))).Message);
        }
    }
}
