/*
 * Checks that a GridLayoutInfo survives being written by DoExport and read back by LoadInfo, with
 * panel order and every panel field kept. It also reads a fixed data-contract XML text in which
 * RowsHeight is absent and several panel fields are left out.
 */
using System.Collections.Generic;
using System.Linq;
using ELRIVEL.Controls;
using Xunit;

namespace Tests.Grid
{
    // The row layout's save and restore (TendGridRowLayout.SaveInfo/LoadInfo -> GridLayout ->
    // AdjustPannelGrid.saveInfo/loadInfo) stands on GridLayoutInfo.DoExport/LoadInfo, which
    // touch no WPF type; the panels around them need a WPF host and are followed through the code.
    public class GridLayoutInfoTests
    {
        [Fact]
        public void ExportedLayoutLoadsBack()
        {
            // The second panel has a fractional splitter height and a zero splitter width, so the
            // round trip must keep exact double values, zero included.
            var info = new GridLayoutInfo
            {
                panelInfos = new List<DragPanelInfo>
                {
                    new DragPanelInfo { UID = "cCode", RowIndex = 0, ColumnIndex = 0, ColumnSpan = 2, RowSpan = 1,
                                        TitlePos = TitlePosition.Left, HoriSplitterHeight = 20, VertSplitterWidth = 80 },
                    new DragPanelInfo { UID = "dDate", RowIndex = 1, ColumnIndex = 1, ColumnSpan = 1, RowSpan = 2,
                                        TitlePos = TitlePosition.Top, HoriSplitterHeight = 24.5, VertSplitterWidth = 0 }
                },
                ColumnsWidth = new List<double> { 100, 200 },
                RowsHeight = new List<double> { 40, 30, 30 }
            };

            // DoExport returns text, and LoadInfo builds a new object from it rather than
            // returning the same instance.
            GridLayoutInfo back = GridLayoutInfo.LoadInfo(info.DoExport());

            Assert.Equal(new double[] { 100, 200 }, back.ColumnsWidth);
            Assert.Equal(new double[] { 40, 30, 30 }, back.RowsHeight);
            // Panels come back in the order they were exported.
            Assert.Equal(new[] { "cCode", "dDate" }, back.panelInfos.Select(p => p.UID));
            DragPanelInfo d = back.panelInfos[1];
            Assert.Equal(new object[] { 1, 1, 1, 2, TitlePosition.Top, 24.5, 0.0 },
                new object[] { d.RowIndex, d.ColumnIndex, d.ColumnSpan, d.RowSpan, d.TitlePos, d.HoriSplitterHeight, d.VertSplitterWidth });
        }

        [Fact]
        public void SavedLayoutTextLoadsAndAMissingListComesBackNull()
        {
            // A layout text as saved earlier (the default data-contract namespace of
            // ELRIVEL.Controls), here without its row heights.
            const string saved =
                "<GridLayoutInfo xmlns=\"http://schemas.datacontract.org/2004/07/ELRIVEL.Controls\" xmlns:i=\"http://www.w3.org/2001/XMLSchema-instance\">" +
                "<ColumnsWidth xmlns:a=\"http://schemas.microsoft.com/2003/10/Serialization/Arrays\"><a:double>120</a:double><a:double>60</a:double></ColumnsWidth>" +
                "<panelInfos><DragPanelInfo><CellBrush i:nil=\"true\"/><ColumnIndex>1</ColumnIndex><ColumnSpan>1</ColumnSpan>" +
                "<RowIndex>0</RowIndex><RowSpan>1</RowSpan><TitlePos>Bottom</TitlePos><UID>iQty</UID><VertSplitterWidth>55</VertSplitterWidth></DragPanelInfo></panelInfos>" +
                "</GridLayoutInfo>";

            // The text names only some panel fields and sets CellBrush to nil, and LoadInfo still
            // reads it.
            GridLayoutInfo info = GridLayoutInfo.LoadInfo(saved);

            // A list missing from the text comes back null, not empty, so callers of LoadInfo must
            // check RowsHeight for null.
            Assert.Null(info.RowsHeight);
            Assert.Equal(new double[] { 120, 60 }, info.ColumnsWidth);
            DragPanelInfo p = info.panelInfos.Single();
            Assert.Equal("iQty", p.UID);
            Assert.Equal(TitlePosition.Bottom, p.TitlePos);
            Assert.Equal(1, p.ColumnIndex);
            Assert.Equal(55, p.VertSplitterWidth);
        }
    }
}
