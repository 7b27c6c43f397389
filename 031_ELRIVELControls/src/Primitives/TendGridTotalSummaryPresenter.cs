/*
 * Lays out the grid's total summary row inside a panel. Measuring first has the owner grid run its
 * summary layout. It then measures the row at the grid's summary height and may widen the grid's
 * row headers to fit the row's header cell. Arranging places that row at the top, shifted left by
 * the grid's horizontal scroll offset. When no owner grid is set, both passes fall back to the
 * base panel.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace ELRIVEL.Controls.Primitives
{
    public class TendGridTotalSummaryPresenter : Panel
    {
        #region Public Properties
        /// <summary>
        /// Gets the grid that owns this presenter.
        /// </summary>
        internal TendGrid OwnerGrid { get; set; }
        #endregion
        public TendGridTotalSummaryPresenter()
        {
        }
        
        protected override Size MeasureOverride(Size availableSize)
        {
            if (OwnerGrid == null)
            {
                return base.MeasureOverride(availableSize);
            }

            // The grid's summary layout runs before the column widths and the summary row are read
            // below.
            OwnerGrid.TotalSummaryLayout();

            double desiredWidth = OwnerGrid.ColumnsInternal.VisibleEdgedColumnsWidth;

            // Measure the total summary row and widen the row headers to fit its header cell
            if (OwnerGrid.TotalSummaryRow != null)
            {
                OwnerGrid.TotalSummaryRow.Measure(new Size(availableSize.Width, OwnerGrid.TotalSummaryHeight));
                double headerDesiredWidth = OwnerGrid.TotalSummaryRow.HeaderCell.DesiredSize.Width;
                double desiredHeaderWidth = OwnerGrid.RowHeadersDesiredWidth;
                // Row headers can only grow here: a desired width of 30 and a header cell of 42
                // gives 42, while 50 and 42 keeps 50.
                OwnerGrid.RowHeadersDesiredWidth = Math.Max(desiredHeaderWidth, headerDesiredWidth);
            }

            return new Size(desiredWidth, OwnerGrid.TotalSummaryHeight);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // With zero height or no owner, the row is not arranged at all.
            if (finalSize.Height == 0 || OwnerGrid == null)
            {
                return base.ArrangeOverride(finalSize);
            }

            OwnerGrid.OnFillerColumnWidthNeeded(finalSize.Width);
            // The row spans the visible columns plus the filler width, so it can be wider than the
            // final size.
            double panelWidth = OwnerGrid.ColumnsInternal.VisibleEdgedColumnsWidth + OwnerGrid.ColumnsInternal.FillerColumn.KeepScrollFillerWidth;
            double cumulativeHeight = 0;

            TendGridRow row = OwnerGrid.TotalSummaryRow;
            if(row != null)
            {
                row.EnsureFillerVisibility();
                // A horizontal offset of 50 puts the row's left edge at -50, so it scrolls with
                // the columns above it. Since cumulativeHeight is 0, the row sits at the top.
                row.Arrange(new Rect(-OwnerGrid.HorizontalOffset, cumulativeHeight, panelWidth, OwnerGrid.TotalSummaryHeight));
            }



            return new Size(finalSize.Width, OwnerGrid.TotalSummaryHeight);
        }
    }
}
