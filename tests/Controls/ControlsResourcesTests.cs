using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.Xml.Linq;
using UFIDA.U8.BSP.Controls.Resources;
using Xunit;

namespace Tests.Controls
{
    // The controls themselves need WPF at run time; these check what they load from their assembly.
    public class ControlsResourcesTests
    {
        [Fact]
        public void PagerStringsComeFromTheEmbeddedResource()
        {
            // Invariant culture selects the neutral resource, so the expected first-page text does
            // not depend on the machine's culture.
            Texts.Culture = CultureInfo.InvariantCulture;
            var texts = new[]
            {
                Texts.FirstPage, Texts.PreviousPage, Texts.NextPage, Texts.LastPage, Texts.PageSize,
                Texts.PageSizeLeftPart, Texts.PageSizeRightPart, Texts.TotalRowCountLeftPart, Texts.TotalRowCountRightPart
            };
            Assert.Equal("首页", Texts.FirstPage);
            // Every pager label must be present and non-empty, and no two may be the same.
            Assert.DoesNotContain(texts, string.IsNullOrEmpty);
            Assert.Equal(texts.Length, texts.Distinct().Count());
        }

        // Each control reads /UFIDA.U8.BSP.Controls;component/Themes/<file> and takes the style by key; the
        // pager and the search box then look up their parts by name.
        [Theory]
        [InlineData("DataPagerControlStyle.xaml", "DataPagerControlStyle", "GridContainer,TextBlockRecordCount,TextBoxPageSize,ButtonMoveFirst,ButtonMovePrevious,TextBoxCurrentPage,ButtonMoveNext,ButtonMoveLast")]
        [InlineData("SearchBoxStyle.xaml", "SearchBoxStyle", "Text,WatermarkTextBlock,SearchTextButton,ResetTextButton")]
        [InlineData("ToolBarImageButtonStyle.xaml", "ToolBarImageButtonStyle", "")]
        [InlineData("ToolBarRadioButtonStyle.xaml", "ToolBarRadioButtonStyle", "")]
        [InlineData("NavigationToggleButtonStyle.xaml", "MainNavigationToggleButtonStyle,DisabledNavigationToggleButtonStyle,SubNavigationToggleButtonStyle", "")]
        public void ThemeFilesHoldTheStylesAndPartsTheControlsAskFor(string file, string keys, string parts)
        {
            // Entries in the ".g" resource are keyed by lowercase path, hence ToLowerInvariant on
            // the file name.
            var resources = new ResourceManager("UFIDA.U8.BSP.Controls.g", typeof(Texts).Assembly);
            XDocument xaml;
            using (var stream = resources.GetStream("themes/" + file.ToLowerInvariant()))
                xaml = XDocument.Load(new StreamReader(stream));
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            // Only top-level Style elements count, identified by their x:Key.
            var styleKeys = xaml.Root.Elements().Where(e => e.Name.LocalName == "Style").Select(e => (string)e.Attribute(x + "Key"));
            var names = xaml.Descendants().Select(e => (string)e.Attribute(x + "Name"));
            Assert.Empty(keys.Split(',').Except(styleKeys));
            // An empty parts string means no named parts are required; the empty piece from Split
            // is filtered out.
            Assert.Empty(parts.Split(',').Where(p => p.Length > 0).Except(names));
        }
    }
}
