/*
 * Checks the portal's common helpers: message XML round trips, product-key registration with
 * cancellable handlers, tag parsing, a tree of tagged nodes, a command dictionary read from an XML
 * file written beside the test binaries, and clamping dates to the SQL small date-time range. The
 * command dictionary test clears the static instance before and after it runs, because Instance
 * keeps whatever it loaded first. Each other test builds its own objects, so no state is shared
 * between them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UFIDA.U8.BSP.Constant;
using UFIDA.U8.Portal.Common.Communication;
using UFIDA.U8.Portal.Common.Core;
using UFIDA.U8.Portal.Common.Utils;
using Xunit;

namespace Tests.Portal
{
    // 013 (portal common library) and 006 (message-centre constants): what runs without WPF.
    public class PortalCommonTests
    {
        [Fact]
        public void MessageXml_RoundTripsTypeContextAndElements()
        {
            // Builds one element with two attributes plus a selection context. The value a<b
            // checks that ToXml escapes markup and LoadFromXml restores it.
            var builder = new SelctionBuilder();
            int i = builder.NewElement();
            builder.AddElementAttribute(i, "id", "7");
            builder.AddElementAttribute(i, "name", "a<b");
            builder.SetSelectionContext("orders");
            var message = new Message("sender", MessageType.ENTRY_SELECTIONCHANGED) { Selection = builder.ToSelection() };

            IMessage back = Message.LoadFromXml(message.ToXml());

            Assert.Equal(MessageType.ENTRY_SELECTIONCHANGED, back.Type);
            Assert.Equal("orders", back.Selection.Context);
            // Each selection element comes back as a dictionary that maps attribute names to
            // values.
            var element = (Dictionary<object, object>)back.Selection.ToList().Cast<object>().Single();
            Assert.Equal("7", element["id"]);
            Assert.Equal("a<b", element["name"]);
        }

        [Fact]
        public void LicMgr_FirstKeyOfAProductAsksTheHandler_ARefusalKeepsTheKeyOut()
        {
            var mgr = new LicMgr();
            int asked = 0;
            bool refuse = true;
            // The handler counts its calls and sets Cancel from refuse, so the same handler first
            // refuses and then allows.
            mgr.RegisterHandler += args => { asked++; args.Cancel = refuse; };

            Assert.False(mgr.Add("SA", "w1"));
            // A refused first key leaves the product with an empty list, without the key.
            Assert.Equal(0, mgr.GetItem("SA").Count);

            refuse = false;
            Assert.True(mgr.Add("SA", "w1"));
            Assert.True(mgr.Add("SA", "w2"));       // not the first key: not asked
            Assert.False(mgr.Add("SA", "w1"));      // already registered
            // The handler was asked twice: once for the refused add and once for the first
            // accepted one.
            Assert.Equal(2, asked);
            Assert.Equal(2, mgr.GetItem("SA").Count);
        }

        [Fact]
        public void LicMgr_LastKeyOfAProductAsksTheDeregisterHandler_ARefusalKeepsIt()
        {
            var mgr = new LicMgr();                 // no register handler: registering is allowed
            mgr.Add("SA", "w1");
            mgr.Add("SA", "w2");
            int asked = 0;
            mgr.DeRegisterHandler += args => { asked++; args.Cancel = true; };

            // Removing w1 leaves w2 behind, so the handler is not asked. Removing w2, the last
            // key, does ask it, and the refusal keeps w2.
            Assert.True(mgr.Remove("w1"));
            Assert.False(mgr.Remove("w2"));
            Assert.Equal(1, asked);
            Assert.True(mgr.GetItem("SA").Contains("w2"));
            // Removing a key that was never registered still returns true.
            Assert.True(mgr.Remove("unknown"));
        }

        [Fact]
        public void TagDecoder_ReadsTheNamedItem()
        {
            // Items are separated by &&& and written as NAME=value, and lookup ignores case, so
            // image finds IMAGE.
            const string tag = "ACTIONSET=Save&&&ID=42&&&IMAGE=save.png";
            Assert.Equal("42", TagDecoder.GetTagValue(TagDecoder.TAG_ID, tag));
            Assert.Equal("save.png", TagDecoder.GetTagValue("image", tag));
            // A missing item yields an empty string, not null.
            Assert.Equal("", TagDecoder.GetTagValue(TagDecoder.TAG_POSITION, tag));
            // This overload takes the item separator, and here the items use a colon between name
            // and value.
            Assert.Equal("2", TagDecoder.GetTagValue("B", "A:1|B:2", "|"));
        }

        [Fact]
        public void StructuredData_LinksFindsByTagAndRemoves()
        {
            var root = new StructuredData("root");
            var a = new StructuredData("a");
            var b = new StructuredData("b");
            // SetParent takes the node to place and its new parent. Nodes are matched by tag, so
            // the fresh StructuredData("b") instances below refer to b.
            a.SetParent(a, root);
            b.SetParent(b, a);

            Assert.Same(root, a.Parent);
            Assert.Same(root, b.Root);
            Assert.Equal(new object[] { a }, root.GetChildren(root));
            Assert.True(root.HasThisElement(new StructuredData("b")));       // found deep, by tag
            Assert.Same(a, root.GetParent(new StructuredData("b")));
            Assert.Null(root.GetThisElement(new StructuredData("c")));

            root.RemoveThisElement(new StructuredData("b"));
            Assert.False(a.HasChildren(a));
            Assert.False(root.HasThisElement(new StructuredData("b")));
        }

        [Fact]
        public void StructuredData_SetParentMovesTheNodeFoundDeep()
        {
            var root = new StructuredData("root");
            var a = new StructuredData("a");
            var b = new StructuredData("b");
            a.SetParent(a, root);
            b.SetParent(b, a);

            // The node is removed from a and appended as the last child of root.
            root.SetParent(new StructuredData("b"), root);      // b, found below a, now hangs under root

            Assert.Same(root, b.Parent);
            Assert.Same(b, root.Children[root.Children.Count - 1]);
            Assert.False(a.HasChildren(a));
        }

        [Fact]
        public void CmdDictionary_LoadsProductAndBizEntriesFromIdtXml()
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "zh-CN");
            string file = Path.Combine(dir, "idt.xml");
            Directory.CreateDirectory(dir);
            File.WriteAllText(file,
                "<Idt><Product ID='SA' AssemblyName='Sa' InterfaceName='IPart' TypeName='Sa.Part' Type='P' Parameter=''>" +
                "<Biz ID='SA01' AssemblyName='Sa' InterfaceName='IPart' TypeName='Sa.Order' Type='B' Parameter='x=1'/>" +
                "<Biz ID='SA01' AssemblyName='Other' InterfaceName='IPart' TypeName='Other.Order' Type='B' Parameter=''/>" +
                "</Product></Idt>");
            try
            {
                // Clears the cached singleton so that Instance reads the file written above
                // instead of reusing an earlier load.
                CmdDictionary._instance = null;
                CmdDictionary commands = CmdDictionary.Instance;

                // Product and Biz entries share one key space in the dictionary.
                Assert.Equal(new[] { "SA", "SA01" }, commands.Keys.OrderBy(k => k));
                Assert.Equal("Sa.Order", commands["SA01"].TypeName);    // the first entry of an id is kept
                Assert.Equal("x=1", commands["SA01"].Parameter);
                Assert.Equal("P", commands["SA"].Type);
            }
            finally
            {
                CmdDictionary._instance = null;
                File.Delete(file);
            }
        }

        [Fact]
        public void CorrectSqlDateTime_ClampsToTheSmallDateTimeRange()
        {
            // Covers three cases: a value below the range rises to its lower bound, a value above
            // it falls to its upper bound with the time of day dropped, and a value inside the
            // range is left as it is.
            DateTime low = DateTime.MinValue, high = new DateTime(2079, 6, 6, 10, 0, 0), inside = new DateTime(2020, 2, 29);
            MyMessageSearchPropertyNameConst.CorrectSqlDateTime(ref low);
            MyMessageSearchPropertyNameConst.CorrectSqlDateTime(ref high);
            MyMessageSearchPropertyNameConst.CorrectSqlDateTime(ref inside);
            Assert.Equal(new DateTime(1900, 1, 1), low);
            Assert.Equal(new DateTime(2079, 6, 6), high);
            Assert.Equal(new DateTime(2020, 2, 29), inside);
        }
    }
}
