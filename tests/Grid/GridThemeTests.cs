using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Tests.Grid
{
    // The grid (031) needs WPF at run time: the grid core, the row-layout designer, the cell and
    // the pop-up and date editors each fetch their template parts by name in OnApplyTemplate and
    // use most of them unchecked, so this checks that the themes (Generic.xaml for the core,
    // Layout.xaml for the rest) give every part and resource the code looks up.
    public class GridThemeTests
    {
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        private static XElement Template(string file, string targetType)
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "031_ELRIVELControls")))
                dir = dir.Parent;
            Assert.NotNull(dir);
            var xaml = XDocument.Load(Path.Combine(dir.FullName, "031_ELRIVELControls", "Themes", file));
            return xaml.Root.Elements().Single(e => e.Name.LocalName == "Style" && (string)e.Attribute("TargetType") == targetType)
                .Descendants().First(e => e.Name.LocalName == "ControlTemplate");
        }

        [Theory]
        [InlineData("Generic.xaml", "local:TendGrid", "Root,RowsPresenter,ColumnHeadersPresenter,TotalSummaryPresenter,HorizontalScrollbar,VerticalScrollbar,FrozenColumnSeparator,GroupBoard,TopLeftCornerHeader,ValidationSummary")]
        [InlineData("Generic.xaml", "local:TendGridRow", "CellsPresenter,RowHeader")]
        [InlineData("Generic.xaml", "p:TendGridColumnHeader", "Root")]
        [InlineData("Layout.xaml", "local:DragPanel", "panelBorder,TitleBoder,Title,TitleContainer,ContentBorder,grid,g1,g2,horiSplitter,vertSplitter,vertDragbar,horiDragbar,upTriangle,downTriangle,leftTriangle,rightTriangle")]
        [InlineData("Layout.xaml", "local:GridLayout", "mygrid,canvas")]
        [InlineData("Layout.xaml", "local:TendGridCell", "RightGridLine,CellBottomGridLine,_floatButtonNotice,_floatButtonDiscuss")]
        [InlineData("Layout.xaml", "local:TendGridCustomButton", "Root,InputBox,CustomButton,Popup,CheckedListBoxItemStyle,DefaultListboxItemContainerStyle")]
        [InlineData("Layout.xaml", "local:TendGridGroupBoardElement", "ColumnName,BodyElement,btnRemove")]
        [InlineData("Layout.xaml", "prim:DateTimeElementTextBox", "txtBlock,Focused,Unfocused")]
        [InlineData("Layout.xaml", "local:DateTimeFormatBox", "ElementPanel")]
        public void TemplatesHoldThePartsTheControlsAskFor(string file, string targetType, string parts)
        {
            var names = Template(file, targetType).Descendants()
                .Select(e => (string)e.Attribute(X + "Name") ?? (string)e.Attribute(X + "Key"));
            Assert.Empty(parts.Split(',').Except(names));
        }

        // The frozen-separator drag measures Root's second column; the total summary row takes its
        // styles from Root's resources.
        [Fact]
        public void GridRootHasTheColumnsAreaAndTheTotalSummaryStyles()
        {
            var root = Template("Generic.xaml", "local:TendGrid").Descendants().Single(e => (string)e.Attribute(X + "Name") == "Root");
            Assert.True(root.Elements().Single(e => e.Name.LocalName == "Grid.ColumnDefinitions").Elements().Count() >= 2);
            var keys = root.Elements().Single(e => e.Name.LocalName == "Grid.Resources").Elements().Select(e => (string)e.Attribute(X + "Key"));
            Assert.Empty(new[] { "TotalSummaryRowHeaderStyle", "TotalSummaryRowStyle" }.Except(keys));
        }

        // DragPanel takes the title column and row as definition 0 and places title, splitter and
        // cell in rows or columns 0, 1 and 2.
        [Fact]
        public void DragPanelGridHasThreeRowsAndColumns()
        {
            var grid = Template("Layout.xaml", "local:DragPanel").Descendants().Single(e => (string)e.Attribute(X + "Name") == "grid");
            Assert.Equal(3, grid.Elements().Single(e => e.Name.LocalName == "Grid.ColumnDefinitions").Elements().Count());
            Assert.Equal(3, grid.Elements().Single(e => e.Name.LocalName == "Grid.RowDefinitions").Elements().Count());
        }
    }
}
