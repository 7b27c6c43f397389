/*
 * Keeps the grid's columns and tells the owning grid of every add, remove, replace, clear or move.
 * Each change first renumbers every column's Index to its position through Reindex, and
 * display-order queries sort by DisplayIndex, then Index. A removed column gets Index -1 only
 * after the grid has handled its removal.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace ELRIVEL.Controls
{
    /// <summary>
    /// The grid's columns. Adding a column ties it to the grid (index, header, data meta) and
    /// gives every loaded row a cell for it; removing undoes that.
    /// </summary>
    public class TendGridColumnCollection : ObservableCollection<TendGridColumn>
    {
        private readonly TendGrid _owningGrid;

        internal TendGridColumnCollection(TendGrid owningGrid)
        {
            _owningGrid = owningGrid;
            // The filler column is held apart from the list, so it is never counted, reindexed or
            // returned by the queries below.
            this.FillerColumn = new TendGridFillerColumn(owningGrid);
        }

        internal TendGridFillerColumn FillerColumn { get; private set; }

        /// <summary>The column with the key given, or null.</summary>
        public TendGridColumn this[string key]
        {
            get
            {
                foreach (TendGridColumn column in this)
                {
                    // A linear scan where the first match wins, so with duplicate keys only the
                    // earliest column is found.
                    if (column.key == key)
                        return column;
                }
                return null;
            }
        }

        public int VisibleColumnCount
        {
            get { return this.Count(c => c.Visibility == Visibility.Visible); }
        }

        /// <summary>All columns in display order.</summary>
        internal IEnumerable<TendGridColumn> GetDisplayedColumns()
        {
            // ThenBy Index breaks ties when two columns hold the same DisplayIndex.
            return this.OrderBy(c => c.DisplayIndex).ThenBy(c => c.Index).ToList();
        }

        /// <summary>The visible columns in display order.</summary>
        internal IEnumerable<TendGridColumn> GetVisibleColumns()
        {
            return GetDisplayedColumns().Where(c => c.Visibility == Visibility.Visible).ToList();
        }

        internal TendGridColumn LastVisibleColumn
        {
            get { return GetVisibleColumns().LastOrDefault(); }
        }

        /// <summary>The summed width of the visible columns.</summary>
        internal double VisibleEdgedColumnsWidth
        {
            get { return GetVisibleColumns().Sum(c => c.ActualWidth); }
        }

        protected override void InsertItem(int index, TendGridColumn item)
        {
            base.InsertItem(index, item);
            // Reindex runs before the grid is told, so the grid sees the new column's final Index.
            Reindex();
            _owningGrid.OnColumnAdded(item);
        }

        protected override void RemoveItem(int index)
        {
            // Read before removal, since positions shift once the item is gone.
            TendGridColumn column = this[index];
            base.RemoveItem(index);
            Reindex();
            _owningGrid.OnColumnRemoved(column, index);
            column.Index = -1;
        }

        protected override void ClearItems()
        {
            // Copied first because base.ClearItems empties the list; walking from the end reports
            // each column with the position it held.
            List<TendGridColumn> columns = this.ToList();
            base.ClearItems();
            for (int i = columns.Count - 1; i >= 0; i--)
            {
                _owningGrid.OnColumnRemoved(columns[i], i);
                columns[i].Index = -1;
            }
        }

        protected override void SetItem(int index, TendGridColumn item)
        {
            // Replacing is a removal then an insertion, so the grid gets both notifications.
            RemoveItem(index);
            InsertItem(index, item);
        }

        protected override void MoveItem(int oldIndex, int newIndex)
        {
            base.MoveItem(oldIndex, newIndex);
            Reindex();
            _owningGrid.OnColumnLayoutChanged();
        }

        /// <summary>Index follows the position; DisplayIndex too, unless set to another place.</summary>
        private void Reindex()
        {
            for (int i = 0; i < this.Count; i++)
            {
                TendGridColumn column = this[i];
                // Tested before Index is overwritten: a column at 2 with DisplayIndex 2, moved to
                // 0, gets DisplayIndex 0; one with DisplayIndex 5 keeps 5.
                bool followsIndex = column.DisplayIndex < 0 || column.DisplayIndex == column.Index;
                column.Index = i;
                if (followsIndex)
                    column.DisplayIndex = i;
            }
        }
    }
}
