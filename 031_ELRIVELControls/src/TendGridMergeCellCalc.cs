/*
 * Decides, for one grid row, which cells merge visually with the same column in the rows above and
 * below. Visible columns are walked left to right, and pcmd carries the merge state of the cell
 * just handled. A cell may join the row above only when its left neighbour is not Single or Top,
 * and the row below only when that neighbour is not Single or Bottom, so merges in a column stay
 * inside those of the column to its left. A cell merged upward shows the column's NoneTextBinding,
 * and a hidden bottom line joins a cell to the next row.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;



namespace ELRIVEL.Controls
{
    public static class TendGridMergeCellCalc
    {

        public static void CalcColumnMerge(TendGridRow row)
        {
            string prevString = "";
            TendGrid grid = row.OwningGrid;
            TendGridCell ownerCell;
            TextBlock content;
            int realindex = row.OwningGrid.RowIndexFromSlot(row.Slot);
            CellMergeMode pcmd = CellMergeMode.None;
            foreach (TendGridColumn column in row.OwningGrid.ColumnsInternal.GetVisibleColumns())
            {
                // Columns without binding paths, and below, columns without AutoMerge, reset pcmd
                // to None, which puts no limit on the next column.
                if (column.BindingPaths.Count == 0)
                {
                    pcmd = CellMergeMode.None;
                    continue;
                }

                TendGridBoundColumn boundColumn = column as TendGridBoundColumn;
                string prop = boundColumn.BindingPath;
                int j = boundColumn.Index;

                string text = grid.GetString(realindex, boundColumn.Index);
                ownerCell = row.Cells[column.Index];
                content = ownerCell.Content as TextBlock;
                if (!column.AutoMerge)
                {
                    ownerCell.HiddenBottomLine = false;
                    if (content != null && ownerCell.RealTextBinding != null)
                    {
                        content.SetBinding(TextBlock.TextProperty, ownerCell.RealTextBinding);
                    }
                    ownerCell.isMerged = false;
                    pcmd = CellMergeMode.None;
                    continue;
                }
                bool isSingleCell = true;
                if (realindex == 0 && content != null && ownerCell.RealTextBinding != null)
                {
                    content.SetBinding(TextBlock.TextProperty, ownerCell.RealTextBinding);
                }
                if (realindex > 0)
                {                                               
                    int prevrow=row.OwningGrid.RowIndexFromSlot(row.Slot-1);
                    prevString = grid.GetString(prevrow, boundColumn.Index);
                    // Texts are compared ignoring case under the current culture. Take rows A/x,
                    // A/x, B/x. In the second row, the first cell merges upward but not down
                    // (Bottom), so its second cell may merge upward but not down. In the third
                    // row, the first cell is Single, so its x stays apart.
                    if (string.Compare(text, prevString, StringComparison.CurrentCultureIgnoreCase) == 0 && pcmd != CellMergeMode.Single && pcmd != CellMergeMode.Top)
                    {
                        ownerCell.HiddenBottomLine = true;
                        if (content != null)
                        {
                            content.SetBinding(TextBlock.TextProperty, column.NoneTextBinding);
                        }
                        isSingleCell = false;
                        ownerCell.isMerged = true;
                    }
                    else
                    {
                        ownerCell.HiddenBottomLine = false;
                        if (content != null && ownerCell.RealTextBinding != null)
                        {
                            content.SetBinding(TextBlock.TextProperty, ownerCell.RealTextBinding);
                        }
                        ownerCell.isMerged = false;
                    }
                }
                // The row below is checked only while this is not the last data row, and its
                // outcome overrides the bottom-line flag set just above.
                if (realindex < (grid.DataConnection.Count - 1))
                {
                    int nextrow = row.OwningGrid.RowIndexFromSlot(row.Slot + 1);
                    prevString = grid.GetString(nextrow,j);
                    if (string.Compare(text, prevString, StringComparison.CurrentCultureIgnoreCase) == 0 && pcmd != CellMergeMode.Single && pcmd != CellMergeMode.Bottom)
                    {
                        ownerCell.HiddenBottomLine = true;
                        ownerCell.isMerged = true;
                    }
                    else
                    {
                        ownerCell.HiddenBottomLine = false;
                    }
                }
                // The outcome becomes pcmd for the next column: Single or Top when the cell did
                // not merge upward, Middle or Bottom when it did, split by whether its bottom line
                // is hidden.
                if (isSingleCell)
                {
                    if (ownerCell.HiddenBottomLine)
                    {
                        pcmd = CellMergeMode.Top;
                    }
                    else
                    {
                        pcmd = CellMergeMode.Single;
                    }
                }
                else
                {
                    if (ownerCell.HiddenBottomLine)
                    {
                        pcmd = CellMergeMode.Middle;
                    }
                    else
                    {
                        pcmd = CellMergeMode.Bottom;
                    }
                }
            }
        }

    }
}
