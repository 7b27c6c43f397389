using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Tests.Grid
{
    // The grid (031) needs WPF at run time; this checks that its theme gives the core controls the
    // template parts and resources the code looks up by name.
    public class GridThemeTests
    {
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        private static XDocument LoadGeneric()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "031_ELRIVELControls")))
                dir = dir.Parent;
            Assert.NotNull(dir);
            return XDocument.Load(Path.Combine(dir.FullName, "031_ELRIVELControls", "Themes", "Generic.xaml"));
        }

        private static XElement Template(XDocument xaml, string targetType)
        {
            return xaml.Root.Elements().Single(e => e.Name.LocalName == "Style" && (string)e.Attribute("TargetType") == targetType)
                .Descendants().Single(e => e.Name.LocalName == "ControlTemplate");
        }

        [Theory]
        [InlineData("local:TendGrid", "Root,RowsPresenter,ColumnHeadersPresenter,TotalSummaryPresenter,HorizontalScrollbar,VerticalScrollbar,FrozenColumnSeparator,GroupBoard,TopLeftCornerHeader,ValidationSummary")]
        [InlineData("local:TendGridRow", "CellsPresenter,RowHeader")]
        [InlineData("p:TendGridColumnHeader", "Root")]
        public void TemplatesHoldThePartsTheGridAsksFor(string targetType, string parts)
        {
            var names = Template(LoadGeneric(), targetType).Descendants().Select(e => (string)e.Attribute(X + "Name"));
            Assert.Empty(parts.Split(',').Except(names));
        }

        // The frozen-separator drag measures Root's second column; the total summary row takes its
        // styles from Root's resources.
        [Fact]
        public void GridRootHasTheColumnsAreaAndTheTotalSummaryStyles()
        {
            var root = Template(LoadGeneric(), "local:TendGrid").Descendants().Single(e => (string)e.Attribute(X + "Name") == "Root");
            Assert.True(root.Elements().Single(e => e.Name.LocalName == "Grid.ColumnDefinitions").Elements().Count() >= 2);
            var keys = root.Elements().Single(e => e.Name.LocalName == "Grid.Resources").Elements().Select(e => (string)e.Attribute(X + "Key"));
            Assert.Empty(new[] { "TotalSummaryRowHeaderStyle", "TotalSummaryRowStyle" }.Except(keys));
        }
    }
}
