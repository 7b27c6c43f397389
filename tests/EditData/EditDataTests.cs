using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Xml.Linq;
using UFIDA.U8.Edit.Data;
using Xunit;

namespace Tests.EditData
{
    public class EditDataTests
    {
        /// <summary>
        /// Wraps the attributes in a column element with key "col" and culture zh-CN.
        /// </summary>
        private static ColumnCustomInfo Custom(string attributes)
        {
            return new ColumnCustomInfo("col", XElement.Parse("<column " + attributes + "/>"), "zh-CN");
        }

        [Fact]
        public void MergeOnlyTightensTheRulesAndResetRestoresTheMeta()
        {
            var info = new BusinessInfo { NullAble = true, MaxLenght = 50, AllowZero = true, Text = "名称" };
            // Custom info only tightens the metadata: length 20 under 50 is taken and noedit makes
            // the field read-only. The absent input and zero attributes turn off nullable and
            // zero.
            info.MergeCustomInfo(Custom("length='20' noedit='1' defaultvalue='x' text='别名'"), false);
            Assert.False(info.NullAble);
            Assert.Equal(20, info.MaxLenght);
            Assert.True(info.Readonly);
            Assert.Equal("x", info.DefaultValue);
            Assert.Equal("别名", info.Text);
            Assert.False(info.AllowZero);

            // Looser values do not undo earlier tightening: length 80, input='0' and zero='1'
            // change nothing.
            info.MergeCustomInfo(Custom("length='80' input='0' zero='1'"), false);
            Assert.Equal(20, info.MaxLenght);
            Assert.False(info.NullAble);

            // Reset returns every field to its value before the first merge.
            info.Reset();
            Assert.True(info.NullAble);
            Assert.Equal(50, info.MaxLenght);
            Assert.False(info.Readonly);
            Assert.Null(info.DefaultValue);
            Assert.Equal("名称", info.Text);
            Assert.True(info.AllowZero);
        }

        [Fact]
        public void NumberMergeAndResetKeepOneAllowZero()
        {
            var number = new NumberInfo { Digits = 2, Format = "0.00", ShowSummary = false };
            // NumberInfo and its base share one AllowZero, seen the same through either reference.
            BusinessInfo asBase = number;
            asBase.AllowZero = true;
            Assert.True(number.AllowZero);

            number.MergeCustomInfo(Custom("digit='4' format='0.0000' sum='1'"), false);
            Assert.Equal(4, number.Digits);
            Assert.Equal("0.0000", number.Format);
            Assert.True(number.ShowSummary);
            // A merge without a zero attribute clears AllowZero here too.
            Assert.False(asBase.AllowZero);

            // Reset restores the number settings and the base AllowZero together.
            number.Reset();
            Assert.Equal(2, number.Digits);
            Assert.Equal("0.00", number.Format);
            Assert.False(number.ShowSummary);
            Assert.True(asBase.AllowZero);
        }

        [Fact]
        public void DateTimeFormatsChangeOnlyWhenCustomisedAndResetRestoresThem()
        {
            var date = new DateTimeInfo { DisplayFormat = "yyyy-MM-dd", InputFormat = "yyyy-MM-dd" };
            // A merge without a format attribute leaves both formats as they were.
            date.MergeCustomInfo(Custom("noedit='1'"), false);
            Assert.Equal("yyyy-MM-dd", date.DisplayFormat);

            // One format attribute sets both the display and the input format.
            date.MergeCustomInfo(Custom("format='yyyy/MM/dd'"), false);
            Assert.Equal("yyyy/MM/dd", date.DisplayFormat);
            Assert.Equal("yyyy/MM/dd", date.InputFormat);

            date.Reset();
            Assert.Equal("yyyy-MM-dd", date.DisplayFormat);
            Assert.Equal("yyyy-MM-dd", date.InputFormat);
        }

        [Fact]
        public void TextMergeTakesMultiLine()
        {
            var text = new TextInfo();
            text.MergeCustomInfo(Custom("multiline='1'"), false);
            Assert.True(text.MultiLine);
        }

        public static IEnumerable<object[]> Kinds()
        {
            yield return new object[] { new BusinessInfo() };
            yield return new object[] { new TextInfo() };
            yield return new object[] { new NumberInfo() };
            yield return new object[] { new DateTimeInfo() };
        }

        [Theory]
        [MemberData(nameof(Kinds))]
        public void EveryKindNotifiesCustomisationOnceWhenAskedAndIgnoresNull(BusinessInfo info)
        {
            int customized = 0;
            info.BusinessCustomized += (s, e) => customized++;
            info.MergeCustomInfo(null, true);
            info.MergeCustomInfo(Custom("noedit='1'"), false);
            Assert.Equal(0, customized);
            info.MergeCustomInfo(Custom("noedit='1'"), true);
            Assert.Equal(1, customized);
        }

        [Fact]
        public void CustomisationXmlIsRead()
        {
            var info = new ColumnCustomInfo("cInvCode", XElement.Parse(
                "<column length='30' digit='3' zero='1' input='0' sum='1' noedit='true' inputmode='1' refobject='x[Inventory][Inv]' refreturnfield='[cInvCode]' refsource='2'>" +
                "<texts><x languageid='en-US' value='Item'/><x languageid='ZH-cn ' value='存货'/></texts></column>"), "zh-CN");
            Assert.Equal("cInvCode", info.Key);
            Assert.Equal(30, info.Length);
            Assert.Equal(3, info.Digit);
            Assert.True(info.AllowZero);
            Assert.True(info.AllowNull);
            Assert.True(info.AllowSum);
            Assert.False(info.NoEdit);
            Assert.Equal(1, info.InputMode);
            Assert.Equal("Inv", info.RefObject);
            Assert.Equal("cInvCode", info.RefReturnField);
            Assert.Equal(2, info.ReferSource);
            Assert.Equal("存货", info.Text);
            // Without a texts element, the text attribute is used directly.
            Assert.Equal("Direct", Custom("text='Direct'").Text);
            // refsource must be numeric; the constructor throws FormatException otherwise.
            Assert.Throws<FormatException>(() => Custom("refsource='local'"));
        }

        private class Item
        {
            public string Id { get; set; }
        }

        [Fact]
        public void KeyedCollectionFindsByKeyAndRaisesChanges()
        {
            // The key is read from the item property named here.
            var items = new ObservableKeyedCollection<string, Item>("Id");
            var actions = new List<NotifyCollectionChangedAction>();
            items.CollectionChanged += (s, e) => actions.Add(e.Action);
            var a = new Item { Id = "a" };
            items.Add(a);
            items.Add(new Item { Id = "b" });
            Assert.Same(a, items["a"]);
            // Assigning by index raises Replace, not Remove and Add.
            items[1] = new Item { Id = "c" };
            Assert.True(items.Remove("a"));
            // Removing an unknown key throws instead of returning false.
            Assert.Throws<KeyNotFoundException>(() => items.Remove("zz"));
            // Clear raises a single Reset, not one Remove per item.
            items.Clear();
            Assert.Equal(new[] { NotifyCollectionChangedAction.Add, NotifyCollectionChangedAction.Add, NotifyCollectionChangedAction.Replace,
                NotifyCollectionChangedAction.Remove, NotifyCollectionChangedAction.Reset }, actions.ToArray());
        }

        [Theory]
        [InlineData(typeof(int), EditDataType.Decimal)]
        [InlineData(typeof(double), EditDataType.Decimal)]
        [InlineData(typeof(decimal), EditDataType.Decimal)]
        [InlineData(typeof(bool), EditDataType.Boolean)]
        [InlineData(typeof(DateTime), EditDataType.DateTime)]
        [InlineData(typeof(long), EditDataType.String)]
        public void TypesMapToGridTypes(Type type, EditDataType expected)
        {
            Assert.Equal(expected, EditDataTypeConverter.From(type));
        }
    }
}
