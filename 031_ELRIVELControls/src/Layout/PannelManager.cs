using System;

namespace ELRIVEL.Controls
{
    /// <summary>
    /// Plain position and span edits on single panels. They change only the panels given;
    /// AdjustPannelGrid shifts the neighbours and rebuilds the PanelGrid afterwards.
    /// </summary>
    public static class PannelManager
    {
        /// <summary>
        /// Sets the column span; a span never goes below 1.
        /// </summary>
        public static void adjustColumnSpan(DragPanel panel, int columnSpan)
        {
            setPannelColumnSpan(panel, columnSpan);
        }

        /// <summary>
        /// The two panels trade places: each takes the other's row and column. Spans stay with
        /// their panels.
        /// </summary>
        public static void exchangePanelPosition(DragPanel panelFrom, DragPanel panelTo)
        {
            int row = panelFrom.RowIndex;
            int column = panelFrom.ColumnIndex;
            panelFrom.RowIndex = panelTo.RowIndex;
            panelFrom.ColumnIndex = panelTo.ColumnIndex;
            panelTo.RowIndex = row;
            panelTo.ColumnIndex = column;
        }

        public static void setPannelColumnSpan(DragPanel panel, int columnSpan)
        {
            panel.ColumnSpan = Math.Max(1, columnSpan);
        }

        public static void setPanelRowSpan(DragPanel panel, int rowSpan)
        {
            panel.RowSpan = Math.Max(1, rowSpan);
        }
    }
}
