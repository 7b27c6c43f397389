using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Tests.Grid
{
    // The row-layout designer, the cell and the pop-up and date editors need WPF at run time; each
    // fetches its template parts by name in OnApplyTemplate and uses most of them unchecked, so
    // this checks that Themes/Layout.xaml gives every one of them.
    public class GridLayoutThemeTests
    {
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        private static XElement Template(string targetType)
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "031_ELRIVELControls")))
                dir = dir.Parent;
            Assert.NotNull(dir);
            var xaml = XDocument.Load(Path.Combine(dir.FullName, "031_ELRIVELControls", "Themes", "Layout.xaml"));
            return xaml.Root.Elements().Single(e => e.Name.LocalName == "Style" && (string)e.Attribute("TargetType") == targetType)
                .Descendants().First(e => e.Name.LocalName == "ControlTemplate");
        }

        [Theory]
        [InlineData("local:DragPanel", "panelBorder,TitleBoder,Title,TitleContainer,ContentBorder,grid,g1,g2,horiSplitter,vertSplitter,vertDragbar,horiDragbar,upTriangle,downTriangle,leftTriangle,rightTriangle")]
        [InlineData("local:GridLayout", "mygrid,canvas")]
        [InlineData("local:TendGridCell", "RightGridLine,CellBottomGridLine,_floatButtonNotice,_floatButtonDiscuss")]
        [InlineData("local:TendGridCustomButton", "Root,InputBox,CustomButton,Popup,CheckedListBoxItemStyle,DefaultListboxItemContainerStyle")]
        [InlineData("local:TendGridGroupBoardElement", "ColumnName,BodyElement,btnRemove")]
        [InlineData("prim:DateTimeElementTextBox", "txtBlock,Focused,Unfocused")]
        [InlineData("local:DateTimeFormatBox", "ElementPanel")]
        public void TemplatesHoldThePartsTheControlsAskFor(string targetType, string parts)
        {
            var names = Template(targetType).Descendants()
                .Select(e => (string)e.Attribute(X + "Name") ?? (string)e.Attribute(X + "Key"));
            Assert.Empty(parts.Split(',').Except(names));
        }

        // DragPanel takes the title column and row as definition 0 and places title, splitter and
        // cell in rows or columns 0, 1 and 2.
        [Fact]
        public void DragPanelGridHasThreeRowsAndColumns()
        {
            var grid = Template("local:DragPanel").Descendants().Single(e => (string)e.Attribute(X + "Name") == "grid");
            Assert.Equal(3, grid.Elements().Single(e => e.Name.LocalName == "Grid.ColumnDefinitions").Elements().Count());
            Assert.Equal(3, grid.Elements().Single(e => e.Name.LocalName == "Grid.RowDefinitions").Elements().Count());
        }
    }
}
