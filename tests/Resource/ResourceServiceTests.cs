/*
 * Writes small language-package assemblies to disk and tests the resource service against them. It
 * covers per-culture lookup, escape expansion and SQL quote doubling, the customisation log,
 * package cache replacement and namespace fallback. It also covers argument formatting, SOAP round
 * trips, trade-variable replacement, thread versus process culture, template localisation and the
 * COM-facing wrappers. The test class constructor calls LanguagePackages.Ensure before any lookup,
 * then sets the process culture to zh-CN. Tests that change process-wide settings (culture,
 * customizeEnabled) restore them in finally blocks.
 */
using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Resources;
using SelsaRo.U8.Framework.Resource;
using Xunit;

namespace Tests.Resource
{
    // Test data: the language packages the shipped Resources/config/Resources.Config.xml names,
    // built as assemblies with one embedded "<package>.<culture>.resources" each, written to
    // Resources/languages/ under the test's base directory, where the service looks for them.
    internal static class LanguagePackages
    {
        /// <summary>
        /// gate serialises concurrent Ensure calls, and built is read and set only under it, so the
        /// packages are written once even though xUnit constructs the test class for every test.
        /// </summary>
        private static readonly object gate = new object();
        private static bool built;

        internal static void Ensure()
        {
            lock (gate)
            {
                if (built) return;
                string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "languages");
                Directory.CreateDirectory(dir);
                // U8 namespace
                Build(dir, "string.u8.aa.u8login", "zh-CN", "U8.Common.Hello", "你好 {0}\\n第二行", "U8.Common.Quote", "It's", "U8.AA.Parent", "上级");
                Build(dir, "string.u8.aa.u8login", "en-US", "U8.Common.Hello", "Hello {0}\\nline two");
                // U8.AA namespace
                Build(dir, "string.u8.aa.loginbo", "zh-CN", "U8.AA.Login.Title", "登录", "U8.AA.Fmt", "{0} 与 {1}");
                // The angle brackets in "Login <now>" let the template test check that they are
                // escaped when written into XML.
                Build(dir, "string.u8.aa.loginbo", "en-US", "U8.AA.Login.Title", "Login <now>", "U8.AA.Fmt", "{0} and {1}");
                // U8Other, the catch-all namespace
                Build(dir, "string.u8.aa.ufheronreport", "zh-CN", "Report.Title", "报表", "U8.AA.Other", "杂项");
                Build(dir, "string.u8.aa.ufheronreport", "en-US", "Report.Title", "Report");
                built = true;
            }
        }

        private static void Build(string dir, string package, string culture, params string[] pairs)
        {
            string name = package + "." + culture;
            // Save access with dir allows the dynamic assembly to be written there. The module
            // file is "<package>.<culture>.dll" and holds a resource named
            // "<package>.<culture>.resources".
            AssemblyBuilder ab = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(name), AssemblyBuilderAccess.Save, dir);
            ModuleBuilder mb = ab.DefineDynamicModule(name, name + ".dll");
            IResourceWriter rw = mb.DefineResource(name + ".resources", "", ResourceAttributes.Public);
            // pairs is read two at a time as id then text; an odd count would index past the end
            // on the last id.
            for (int i = 0; i < pairs.Length; i += 2) rw.AddResource(pairs[i], pairs[i + 1]);
            ab.Save(name + ".dll");
        }
    }

    public class ResourceServiceTests
    {
        public ResourceServiceTests()
        {
            LanguagePackages.Ensure();
            // Each test starts from zh-CN as the process culture, because some tests switch it.
            LocalService.SetProcessLocalID("zh-CN");
        }

        [Fact]
        public void GetStringExpandsEscapesAndTheSqlVariantDoublesQuotes()
        {
            Assert.Equal("你好 {0}\n第二行", ResourceHelper.GetString("U8.Common.Hello", "zh-CN"));
            // GetStringForSQL doubles the quote in "It's". ReplaceSymbolForSQLScript doubles every
            // quote, so runs of 1, 2 and 3 quotes become 2, 4 and 6.
            Assert.Equal("It''s", ResourceHelper.GetStringForSQL("U8.Common.Quote", "zh-CN"));
            Assert.Equal("a''b''c''''d", ResSrvCommon.ReplaceSymbolForSQLScript("a'b''c'''d"));
        }

        [Fact]
        public void CustomizationLogKeepsEveryFetchedId()
        {
            // The service logs fetched ids to this fixed path while customizeEnabled is set. The
            // file is deleted first so only this run's entries are read, and the static flag is
            // reset in finally so other tests do not log.
            string log = @"c:\FormAndResourceLog.txt";
            File.Delete(log);
            ResSrvCommon.customizeEnabled = true;
            try
            {
                ResourceHelper.GetString("U8.Common.Hello", "zh-CN");
                ResourceHelper.GetString("U8.Common.Quote", "zh-CN");
            }
            finally
            {
                ResSrvCommon.customizeEnabled = false;
            }
            string text = File.ReadAllText(log);
            File.Delete(log);
            // In the log, each id is followed by a comma.
            Assert.Contains("U8.Common.Hello,", text);
            Assert.Contains("U8.Common.Quote,", text);
        }

        [Fact]
        public void AccessCountStrategyReplacesTheLeastUsedPackage()
        {
            ResourcePackage used = new ResourcePackage(), rare = new ResourcePackage(), fresh = new ResourcePackage();
            // used ends with two accesses, rare with one and fresh with none.
            used.AddAccCount(); used.AddAccCount(); rare.AddAccCount();
            System.Collections.IList cache = new System.Collections.ArrayList { used, rare };
            // The list is passed by ref. fresh takes the slot of the least-accessed package
            // (rare), and used stays in place.
            new AccessCountReplaceStrategy().ResPkgReplace(ref cache, fresh);
            Assert.Equal(new object[] { used, fresh }, cache);
        }

        [Fact]
        public void MissReturnsTheKey()
        {
            // An unknown id comes back as the id itself.
            Assert.Equal("U8.AA.No.Such", ResourceHelper.GetString("U8.AA.No.Such", "zh-CN"));
        }

        [Fact]
        public void IdsFallBackToParentNamespacesThenToTheCatchAll()
        {
            // U8.AA.Parent lives in the U8 package, not the U8.AA one, so the lookup climbs to the
            // parent. U8.AA.Other is found in the catch-all, and Report.Title matches no U8
            // namespace at all.
            Assert.Equal("上级", ResourceHelper.GetString("U8.AA.Parent", "zh-CN"));
            Assert.Equal("杂项", ResourceHelper.GetString("U8.AA.Other", "zh-CN"));
            Assert.Equal("报表", ResourceHelper.GetString("Report.Title", "zh-CN"));
        }

        [Fact]
        public void FormatResolvesResidAndNestedResourceArguments()
        {
            // A "resid:" string and a nested CResource are both looked up in the same culture
            // before filling "{0} 与 {1}"; a plain value such as 7 goes in as it is.
            CResource rs = new CResource("U8.AA.Fmt", new object[] { "resid:U8.AA.Login.Title", new CResource("Report.Title") });
            Assert.Equal("登录 与 报表", ResourceFormatter.Format(rs, "zh-CN"));
            Assert.Equal("登录 与 7", ResourceFormatter.GetString("U8.AA.Fmt", new object[] { "resid:U8.AA.Login.Title", 7 }, "zh-CN"));
            // placeholder and argument counts differ: the text comes back unformatted
            Assert.Equal("{0} 与 {1}", ResourceFormatter.GetString("U8.AA.Fmt", new object[] { "x" }, "zh-CN"));
        }

        [Fact]
        public void SoapRoundTripKeepsIdAndArguments()
        {
            string soap = new CResource("U8.AA.Fmt", new object[] { "世界", new CResource("Report.Title") }).ToSoap();
            CResource back = CResource.CreateFromSoap(soap);
            Assert.Equal("U8.AA.Fmt", back.Id);
            Assert.Equal("Report.Title", ((CResource)back.Arguments[1]).Id);
            // FormatSoap decodes and formats in one call; in en-US the nested Report.Title becomes
            // "Report".
            Assert.Equal("世界 and Report", ResourceFormatter.FormatSoap(soap, "en-US"));
        }

        [Fact]
        public void InitLoadsTheTreeAndFindsThePackageFile()
        {
            // After Init(null), FindBaseResourceFile names the package an id resolves to,
            // following parent fallback (U8.AA.Parent gives the u8login package), and returns null
            // for an unknown id.
            ResourceService.Instance.Init(null);
            Assert.Equal("string.u8.aa.loginbo", ResourceService.Instance.FindBaseResourceFile("U8.AA.Login.Title"));
            Assert.Equal("string.u8.aa.u8login", ResourceService.Instance.FindBaseResourceFile("U8.AA.Parent"));
            Assert.Null(ResourceService.Instance.FindBaseResourceFile("U8.AA.No.Such"));
        }

        [Fact]
        public void TradeVariablesAreReplacedByTheirResources()
        {
            // Tokens of the form "{@id}" with a known id are replaced. Unknown tokens stay as
            // written, and text without tokens comes back unchanged.
            Assert.Equal("登录 界面 {@No.Such}", new TradeVariableFormatter().Format("{@U8.AA.Login.Title} 界面 {@No.Such}", "001"));
            Assert.Equal("x", new TradeVariableFormatter().Format("x", "001"));
        }

        [Fact]
        public void ThreadLanguageSelectsThePackage()
        {
            // The mixed-case thread culture is read back as en-US and overrides the process
            // culture. The SetProcessLocalID call in finally brings the culture-less lookup back
            // to zh-CN.
            LocalService.SetThreadLocalID("EN-us");
            try
            {
                Assert.Equal("en-US", LocalService.GetLocalID());
                Assert.Equal("Report", ResourceHelper.GetString("Report.Title"));
            }
            finally
            {
                LocalService.SetProcessLocalID("zh-CN");
            }
            Assert.Equal("报表", ResourceHelper.GetString("Report.Title"));
        }

        [Fact]
        public void ASecondCultureAlternatesWithTheProcessCulture()
        {
            // Switching en-US, zh-CN, en-US keeps both packages usable, and the lowercase "en-us"
            // still selects the English package.
            Assert.Equal("Login <now>", ResourceHelper.GetString("U8.AA.Login.Title", "en-US"));
            Assert.Equal("登录", ResourceHelper.GetString("U8.AA.Login.Title", "zh-CN"));
            Assert.Equal("Login <now>", ResourceHelper.GetString("U8.AA.Login.Title", "en-us"));
        }

        [Fact]
        public void ACultureWithoutAPackageGivesTheKey()
        {
            // ja-JP has no package, so the id comes back; the zh-CN lookup after it still
            // succeeds.
            Assert.Equal("U8.AA.Login.Title", ResourceHelper.GetString("U8.AA.Login.Title", "ja-JP"));
            Assert.Equal("登录", ResourceHelper.GetString("U8.AA.Login.Title", "zh-CN"));
        }

        [Fact]
        public void TemplateIsLocalisedToAFile()
        {
            string dir = Path.Combine(Path.GetTempPath(), "res-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string template = Path.Combine(dir, "t.xml"), zh = Path.Combine(dir, "t.zh-CN.xml"), en = Path.Combine(dir, "t.en-US.xml");
            // The template uses {resid:id}, {localid:} and {resid.orig:id}. An unknown id reduces
            // to the bare id, and {x} has no known prefix so it is left alone.
            File.WriteAllText(template, "<a title=\"{resid:U8.AA.Login.Title}\" lang=\"{localid:}\">{resid.orig:Report.Title} {resid:No.Such} {x}</a>");

            // GetLangFileContent returns the localised text, and the culture argument is matched
            // without regard to case.
            Assert.Equal("<a title=\"登录\" lang=\"zh-CN\">报表 No.Such {x}</a>", new GenerateLangTxtFile().GetLangFileContent(template, zh, "zh-cn"));
            new GenerateLangTxtFile().GeneralLangFile(template, en, "en-US");
            // GeneralLangFile writes the output file, and inserted values are XML-escaped.
            Assert.Equal("<a title=\"Login &lt;now&gt;\" lang=\"en-US\">Report No.Such {x}</a>", File.ReadAllText(en));
            Assert.Equal("<a title=\"登录\" lang=\"zh-CN\">报表 No.Such {x}</a>",
                new GenerateLangTxtFile { UEncoding = "gb2312" }.GetLangFileContent(template, Path.Combine(dir, "t.gb.xml"), "zh-CN"));
            string half = Path.Combine(dir, "m.en-US.xml");
            // m.xml was never created, so generation throws, and no output file is left behind.
            Assert.ThrowsAny<Exception>(() => new GenerateLangTxtFile().GeneralLangFile(Path.Combine(dir, "m.xml"), half, "en-US"));
            Assert.False(File.Exists(half));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ComFacadesForward()
        {
            // Each wrapper gives the same result as the static API it fronts. The formatter's
            // argument array is passed by ref, and the thread culture set through
            // LocalServiceWrapper is reset through LocalService in finally.
            new ResourceServiceWrapper().Init(null);
            Assert.Equal("Login <now>", new ResourceHelperWrapper().GetStringB("U8.AA.Login.Title", "en-US"));
            string[] args = { "a", "resid:Report.Title" };
            Assert.Equal("a and Report", new ResourceFormatterWrapper().GetStringB("U8.AA.Fmt", ref args, "en-US"));
            Assert.Equal("登录!", new TradeVariableReplaceWrapper().ReplaceByTradeID("{@U8.AA.Login.Title}!", "002"));
            LocalServiceWrapper local = new LocalServiceWrapper();
            local.SetThreadLocalID("en-US");
            try { Assert.Equal("en-US", local.GetLocalID()); }
            finally { LocalService.SetProcessLocalID("zh-CN"); }
        }
    }
}
