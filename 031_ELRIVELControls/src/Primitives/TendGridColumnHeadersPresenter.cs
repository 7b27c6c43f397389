using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.Generic;

namespace ELRIVEL.Controls.Primitives
{
	/// <summary>
	/// Class used in the template of the sample to manage the columns of the TendGrid.
	/// </summary>
	public sealed class TendGridColumnHeadersPresenter : Panel
	{
		// Synchronous column headers height
		double ColumnsHeaderHeight;
		// Synchronous column headers width
		double ColumnsHeaderWidth;
		
		/// <summary>
		/// Gets or sets the TendGrid panel that contains the column headers.
		/// </summary>
		internal TendGrid OwningGrid { get; set; }

		/// <summary>
		/// Arranges the content of the TendGridColumnHeadersPresenter.
		/// </summary>
		/// <param name="finalSize">The exact size that should be used to arrange the content.</param>
		/// <returns>The size that is actually used to arrange the content.</returns>
		protected override Size ArrangeOverride(Size finalSize)
		{
			if (OwningGrid == null)
			{
				return base.ArrangeOverride(finalSize);
			}

			double totalCellWidth = 0;
			// Non-frozen headers start at minus the horizontal offset so they shift left as the
			// grid scrolls. Frozen headers use totalCellWidth, which ignores the offset. Frozen
			// widths also advance this value, so with a 100 wide frozen column and offset 30, the
			// first non-frozen header lands at 70.
			double dNonFrozenLeftEdge = -OwningGrid.HorizontalOffset;
			double columnHeaderHeight=0;
			// Arrange each column from left to right
			foreach (TendGridColumn column in OwningGrid.ColumnsInternal.GetVisibleColumns())
			{
				TendGridColumnHeader columnHeader=column.HeaderCell;
				// Detect if the column is frozen
				if (column.IsFrozen)
				{
					columnHeaderHeight=ComputeColumnHeight(column, ColumnsHeaderHeight);
					// Use the up to date ColumnActualWidth of the column
					columnHeader.Arrange(new Rect(totalCellWidth, finalSize.Height-columnHeaderHeight, column.ActualWidth, columnHeaderHeight));
					columnHeader.LeftEdge = totalCellWidth;
					// Frozen columns do not need to be clipped
					columnHeader.Clip = null;
					// Only frozen widths accumulate here, so after the loop totalCellWidth is the
					// frozen edge used for clipping and for the multi-header rows.
					totalCellWidth += column.ActualWidth;
				}
				else
				{
					columnHeaderHeight=ComputeColumnHeight(column, ColumnsHeaderHeight);
					if(double.IsNaN(columnHeaderHeight))
					{
						columnHeaderHeight=0;
					}
					columnHeader.LeftEdge = dNonFrozenLeftEdge;
					// A header scrolled under the frozen columns reports the frozen edge as its
					// left edge, not its hidden position.
					columnHeader.LeftEdge = System.Math.Max(dNonFrozenLeftEdge, totalCellWidth);
					columnHeader.Arrange(new Rect(dNonFrozenLeftEdge, finalSize.Height-columnHeaderHeight, column.ActualWidth, columnHeaderHeight));

					// Non-frozen columns need to be clipped
					EnsureColumnHeaderClip(columnHeader, column.ActualWidth, finalSize.Height, totalCellWidth, dNonFrozenLeftEdge);
				}

				dNonFrozenLeftEdge += column.ActualWidth;
			}

			ArrangeMultiHeader(OwningGrid.ColumnsInternal.GetVisibleColumns(), totalCellWidth);

			// Update the filler column
			OwningGrid.OnFillerColumnWidthNeeded(finalSize.Width);
			TendGridFillerColumn fillerColumn = OwningGrid.ColumnsInternal.FillerColumn;
			
				if (fillerColumn.FillerWidth > 0)
				{
					fillerColumn.HeaderCell.Visibility = System.Windows.Visibility.Visible;
					// The filler starts at the right edge of the last column, clamped to 0 when
					// scrolled past.
					double xFillerLocation = Math.Max(0, dNonFrozenLeftEdge);
					double widthFiller = fillerColumn.FillerWidth;
					// When extending, the filler spans to CellsWidth instead of using its own
					// width.
					if (fillerColumn.ExtendFillerWidth > 0)
						widthFiller = OwningGrid.CellsWidth - xFillerLocation;
					if (widthFiller > 0)
						fillerColumn.HeaderCell.Arrange(new Rect(xFillerLocation, 0, widthFiller, finalSize.Height));
				}
				else
				{
					fillerColumn.HeaderCell.Visibility = System.Windows.Visibility.Collapsed;
				}

				// Update the separator visibility of the last visible column depending on the fillerwidth
				TendGridColumn lastVisibleColumn = OwningGrid.ColumnsInternal.LastVisibleColumn;
				if (lastVisibleColumn != null)
				{
					lastVisibleColumn.HeaderCell.UpdateSeparatorVisibility(lastVisibleColumn);
				}

				if (OwningGrid.FrozenColumnsSeparator != null)
				{
					double dblMargin = 0;
					foreach(TendGridColumn Col in OwningGrid.ColumnsInternal.GetDisplayedColumns())
					{
						if (Col.Visibility == Visibility.Visible && Col.IsFrozen)
							dblMargin += Col.ActualWidth;
					}
					// The margin is the total width of visible frozen columns minus 1. For
					// example, frozen columns of 100 and 50 give 149.
					OwningGrid.FrozenColumnsSeparator.Margin = new Thickness(dblMargin-1,0,0,0);
				}
				return finalSize;
		}

		/// <summary>
		/// Clips the Column Header if it is near the frozen edge.
		/// </summary>
		private static void EnsureColumnHeaderClip(TendGridColumnHeader columnHeader, double width, double height, double frozenLeftEdge, double columnHeaderLeftEdge)
		{
			if (frozenLeftEdge > columnHeaderLeftEdge)
			{
				RectangleGeometry g = new RectangleGeometry();
				// This is how much of the header is hidden behind the frozen columns. It is capped
				// at the width, so a fully hidden header gets an empty clip. For example, frozen
				// edge 100, header left 70 and width 80 give clipX 30, leaving 50 visible.
				double clipX = Math.Min(width, frozenLeftEdge - columnHeaderLeftEdge);
				g.Rect = new Rect(clipX, 0, width - clipX, height);
				columnHeader.RealWidth = width - clipX;
				columnHeader.Clip = g;
			}
			else
			{
				columnHeader.RealWidth = columnHeader.ActualWidth;
				columnHeader.Clip = null;
			}
		}

		/// <summary>
		/// Measures the child elements in preparation for arranging them during the ArrangeOverride pass.  
		/// The children measured are the column headers.  The sizes of these are important because we need to
		/// know their desired height and their column's desired width.
		/// Called in each layout pass.
		/// </summary>
		protected override Size MeasureOverride(Size availableSize)
		{
			if (OwningGrid == null)
			{
				return base.MeasureOverride(availableSize);
			}

			if (!OwningGrid.AreColumnHeadersVisible)
			{
				return Size.Empty;
			}

			if (OwningGrid.IsRowLayout)
			{
				return Size.Empty;
			}

			// Use ColumnHeaderHeight if it is Set
			double colHeaderHeight = OwningGrid.ColumnHeaderHeight;
			bool getHeightFromColumnHeader;
			if (double.IsNaN(colHeaderHeight))
			{
				colHeaderHeight = 0;
				getHeightFromColumnHeader = true;
			}
			else
			{
				getHeightFromColumnHeader = true;
			}


			// Filled flags are rebuilt on every measure pass by ComputeColumnHeight, so stale
			// flags must be cleared first.
			ClearMultHeaderFilledFlag();
			// Measure each column header
			double cellHeight;
			TendGridColumn lastVisibleColumn = OwningGrid.ColumnsInternal.LastVisibleColumn;
			foreach (TendGridColumn column in OwningGrid.ColumnsInternal.GetVisibleColumns())
			{
				TendGridLength width = column.EffectiveWidth;
				// The available width given to a cell is infinity for Star columns, because we
				// want them to grow as much as possible and then adjust back to the columns
				// maximum width
				// This infinity width is sent to the column header TendGridColumnHeader.
				cellHeight = width.IsAbsolute ? column.ActualWidth : column.ActualMaxWidth;

				// The desired width of a cell with Auto or SizeToHeader width is the
				// DesiredSize.Width of the column header
				// These cells will set the column's MinWidth if they exceed it
				bool widthIsAutoOrSizeToHeader = width.IsAuto || width.IsSizeToHeader;

				TendGridColumnHeader columnHeader = column.HeaderCell;
				// The last visible column's separator is updated in ArrangeOverride, once the
				// filler width is known.
				if (column != lastVisibleColumn)
				{
					columnHeader.UpdateSeparatorVisibility(lastVisibleColumn);
				}
				columnHeader.Measure(new Size(cellHeight, double.PositiveInfinity));

				if (getHeightFromColumnHeader)
				{
					//Height of the columnheader is stored in ColumnsHeaderHeight
					colHeaderHeight = Math.Max(colHeaderHeight, columnHeader.DesiredSize.Height);
					ColumnsHeaderHeight = colHeaderHeight;
				}

				if (widthIsAutoOrSizeToHeader)
				{
					Size desiredSize = columnHeader.DesiredSize;
					// DesiredWidth only grows here and is never reduced by a narrower header.
					if (desiredSize.Width > column.DesiredWidth)
					{
						column.DesiredWidth = columnHeader.DesiredSize.Width;
					}
				}
				ComputeColumnHeight(column, ColumnsHeaderHeight);
			}
			// For example, a 25 high header with two untitled rows gives 25 + 20 + 20 = 65.
			colHeaderHeight += GetMultHeaderHight();
			// Get DesiredHeight of Multiple Headers
			MeasureMultiHeader(OwningGrid.ColumnsInternal.GetVisibleColumns());

			TendGridFillerColumn fillerColumn = OwningGrid.ColumnsInternal.FillerColumn;
			if (!fillerColumn.IsRepresented)
			{
				fillerColumn.HeaderCell.SeparatorVisibility = Visibility.Collapsed;
				// IsRepresented ensures the filler header is inserted only once. It stays
				// collapsed until arrange finds a positive FillerWidth.
				Children.Insert(OwningGrid.ColumnsInternal.Count, fillerColumn.HeaderCell);
				fillerColumn.IsRepresented = true;
				fillerColumn.HeaderCell.Visibility = Visibility.Collapsed;
			}

			fillerColumn.HeaderCell.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
			ColumnsHeaderWidth = OwningGrid.ColumnsInternal.VisibleEdgedColumnsWidth;
			OwningGrid.MultiHeadersInternal.Height = colHeaderHeight;
			OwningGrid.GridHeaderHeight = colHeaderHeight;
			return new Size(ColumnsHeaderWidth, colHeaderHeight);
		}

		/// <summary>
		/// Creates the automation peer for the TendGridColumnHeaderPresenter.
		/// </summary>
		/// <returns>The automation peer for the TendGridColumnHeaderPresenter.</returns>
		protected override AutomationPeer OnCreateAutomationPeer()
		{
			return new TendGridColumnHeadersPresenterAutomationPeer(this);
		}
		
		/// <summary>
		/// Add up heights of multiple headers and also set height for the multiple headers if not set
		/// </summary>
		/// <returns>sum of heights of multiple header</returns>
		private double GetMultHeaderHight()
		{
			double multiHeadersSumHeight = 0;
			foreach(TendGridMultiHeader Header in OwningGrid.MultiHeadersInternal)
			{
				if(double.IsNaN(Header.Height))
				{
					// A NaN height defaults to 20 and is written back, so later arrange passes
					// stack rows with the same value.
					Header.Height=20;
					multiHeadersSumHeight+=20;
				}
				else
				{
					multiHeadersSumHeight+=Header.Height;
				}
			}
			return multiHeadersSumHeight;
		}
		private double ArrangeMultiHeader(IEnumerable<TendGridColumn> Columns, double dfrozenLeftEdge)
		{
			double top = 0;
			foreach(TendGridMultiHeader Header in OwningGrid.MultHeaders)
			{
				Header.ArrangeCell(top, false, dfrozenLeftEdge);
				top += Header.Height;
			}
			return top;
		}
		/// <summary>
		/// Measure the height of the multiple headers
		/// </summary>
		private double MeasureMultiHeader(IEnumerable<TendGridColumn> Columns)
		{
			//measure the height
			double top = 0;
			foreach (TendGridMultiHeader Header in OwningGrid.MultHeaders)
			{
				Header.MeasureCell(top);
				top += Header.Height;
			}
			return top;
		}
		/// <summary>
		/// clear the filled flag of all multiple headers
		/// </summary>
		private void ClearMultHeaderFilledFlag()
		{
			foreach (TendGridMultiHeader Header in OwningGrid.MultHeaders)
			{
				Header.ClearFilledFlag();
			}
		}

		/// <summary>
		/// Set the columnheader's height, and its document position
		/// </summary>
		private double ComputeColumnHeight(TendGridColumn column, double dColumnHeight)
		{
			if (OwningGrid.IsRowLayout)
				return 0;
			double multiheaderTopPosition = 0;
			TendGridMultiHeader currentHeader;
			// This is reset on every call so a row matched in an earlier pass does not linger.
			// After the loop it holds the topmost merged row.
			column.HeaderCell.TopMultiHeader = null;
			//find caption for each multiple header
			for(int i= OwningGrid.MultHeaders.Count-1;i>=0;i--)
			{
				currentHeader=OwningGrid.MultHeaders[i];
				//get caption
				string caption = currentHeader.GetCellCaption(column.Index);
				if(column.Header==null)
					break;
				if (caption != null && column.Header.ToString() != caption)
					break;
				//if the caption is same as the column header, 
				//multiple column header cell can be filled
				currentHeader.SetCellFilled(column.Index, true);

				multiheaderTopPosition += currentHeader.Height;
				column.HeaderCell.TopMultiHeader = currentHeader;
			}
			return multiheaderTopPosition + dColumnHeight;
		}
  }
}
