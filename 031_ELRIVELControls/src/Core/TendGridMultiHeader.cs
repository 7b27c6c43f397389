using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ELRIVEL.Controls.Primitives;

namespace ELRIVEL.Controls
{
    /// <summary>
    /// One extra header row above the column headers. Each column has a caption in it
    /// (set through the indexer by column key); neighbouring columns with the same caption
    /// share one header cell. A column whose caption is unset or equals its own header has its
    /// column header reach up through this row instead.
    /// </summary>
    public class TendGridMultiHeader
    {
        /// <summary>
        /// Cells are keyed by column instance, while captions are keyed by column key, so a caption
        /// outlives its column's cell.
        /// </summary>
        private readonly Dictionary<TendGridColumn, TendGridColumnHeader> _cells = new Dictionary<TendGridColumn, TendGridColumnHeader>();
        private readonly Dictionary<string, string> _captions = new Dictionary<string, string>();
        /// <summary>
        /// This holds column indexes (column.Index), not keys.
        /// </summary>
        private readonly HashSet<int> _filled = new HashSet<int>();
        private Style _style;

        public TendGridMultiHeader()
        {
            this.Height = double.NaN;
        }

        public TendGrid OwnerGrid { get; set; }

        /// <summary>Row height; NaN gives the default of 20.</summary>
        public double Height { get; set; }

        /// <summary>The caption of the column with the key given in this header row.</summary>
        public string this[string columnKey]
        {
            get
            {
                string caption;
                return columnKey != null && _captions.TryGetValue(columnKey, out caption) ? caption : null;
            }
            set
            {
                if (columnKey == null)
                    return;
                // Setting null removes the caption, so the getter returns null for that column
                // again.
                if (value == null)
                    _captions.Remove(columnKey);
                else
                    _captions[columnKey] = value;
                // Every cell whose column has this key is updated. The header panel is then
                // remeasured so merged runs are recomputed.
                foreach (KeyValuePair<TendGridColumn, TendGridColumnHeader> pair in _cells)
                {
                    if (pair.Key.key == columnKey)
                        pair.Value.Content = value;
                }
                if (this.OwnerGrid != null && this.OwnerGrid.ColumnHeaders != null)
                    this.OwnerGrid.ColumnHeaders.InvalidateMeasure();
            }
        }

        internal void AddMultiHeaderCell(TendGridColumn column)
        {
            // Adding the same column twice does nothing.
            if (_cells.ContainsKey(column))
                return;
            TendGridColumnHeader cell = new TendGridColumnHeader();
            cell.Content = this[column.key];
            if (_style != null)
                cell.SetStyleWithType(_style);
            _cells[column] = cell;
            // Attach adds the cell only once the grid's header panel exists; MeasureCell tries
            // again on every pass.
            Attach(cell);
        }

        internal void RemoveMultiHeaderCell(TendGridColumn column)
        {
            TendGridColumnHeader cell;
            if (_cells.TryGetValue(column, out cell))
            {
                _cells.Remove(column);
                cell.DetachFromParent();
            }
        }

        internal void ClearMultiHeaderCell()
        {
            // The keys are copied because RemoveMultiHeaderCell changes the dictionary, which
            // would break a live enumeration.
            foreach (TendGridColumn column in new List<TendGridColumn>(_cells.Keys))
                RemoveMultiHeaderCell(column);
        }

        internal void EnsureStyle(Style style)
        {
            // The style is kept so cells added later get it too.
            _style = style;
            foreach (TendGridColumnHeader cell in _cells.Values)
                cell.SetStyleWithType(style);
        }

        /// <summary>The caption over the column at the index given; null when unset.</summary>
        internal string GetCellCaption(int columnIndex)
        {
            TendGridColumn column = ColumnAt(columnIndex);
            return column == null ? null : this[column.key];
        }

        /// <summary>Marks a column whose own header covers this row.</summary>
        internal void SetCellFilled(int columnIndex, bool filled)
        {
            if (filled)
                _filled.Add(columnIndex);
            else
                _filled.Remove(columnIndex);
        }

        internal void ClearFilledFlag()
        {
            _filled.Clear();
        }

        internal void MeasureCell(double top)
        {
            double height = double.IsNaN(this.Height) ? 20d : this.Height;
            foreach (KeyValuePair<TendGridColumn, TendGridColumnHeader> pair in _cells)
            {
                // This retries the attach for cells created before the header panel existed.
                Attach(pair.Value);
                pair.Value.Measure(new Size(pair.Key.ActualWidth, height));
            }
        }

        /// <summary>
        /// Lays the cells out at the top given: runs of neighbouring visible columns with the
        /// same caption become one cell; columns marked filled show none here.
        /// </summary>
        internal void ArrangeCell(double top, bool clip, double frozenLeftEdge)
        {
            if (this.OwnerGrid == null)
                return;
            double height = double.IsNaN(this.Height) ? 20d : this.Height;
            // Scrolling columns start at minus the horizontal offset. Frozen columns use
            // frozenLeft from 0 and do not move with scrolling.
            double left = -this.OwnerGrid.HorizontalOffset;
            double frozenLeft = 0;
            TendGridColumnHeader runCell = null;
            string runCaption = null;
            double runLeft = 0, runWidth = 0;
            foreach (TendGridColumn column in this.OwnerGrid.ColumnsInternal.GetVisibleColumns())
            {
                double columnLeft = column.IsFrozen ? frozenLeft : left;
                TendGridColumnHeader cell;
                _cells.TryGetValue(column, out cell);
                string caption = this[column.key];
                bool shown = cell != null && !_filled.Contains(column.Index);
                // A column joins the run only with an equal caption (two nulls count as equal) and
                // when it starts within 0.5 px of the run's end. For example, a run at 0 of width
                // 100 takes a column at 100.
                if (shown && runCell != null && caption == runCaption && Math.Abs(runLeft + runWidth - columnLeft) < 0.5)
                {
                    runWidth += column.ActualWidth;
                    // The first cell of the run spans it, so this column's own cell is hidden.
                    cell.Visibility = Visibility.Collapsed;
                }
                else
                {
                    ArrangeRun(runCell, runLeft, top, runWidth, height);
                    // A column shown without a cell still starts a run. Its null cell keeps the
                    // next column from merging into it.
                    runCell = shown ? cell : null;
                    runCaption = caption;
                    runLeft = columnLeft;
                    runWidth = column.ActualWidth;
                    if (cell != null && !shown)
                        cell.Visibility = Visibility.Collapsed;
                }
                if (column.IsFrozen)
                    frozenLeft += column.ActualWidth;
                left += column.ActualWidth;
            }
            // The loop leaves the last run open, so it is closed here.
            ArrangeRun(runCell, runLeft, top, runWidth, height);
            // The loop visits only visible columns, so cells of hidden columns are collapsed here.
            foreach (KeyValuePair<TendGridColumn, TendGridColumnHeader> pair in _cells)
            {
                if (pair.Key.Visibility != Visibility.Visible)
                    pair.Value.Visibility = Visibility.Collapsed;
            }
        }

        private static void ArrangeRun(TendGridColumnHeader cell, double left, double top, double width, double height)
        {
            if (cell == null)
                return;
            cell.Visibility = Visibility.Visible;
            cell.Arrange(new Rect(left, top, Math.Max(0, width), height));
        }

        private TendGridColumn ColumnAt(int index)
        {
            if (this.OwnerGrid == null || index < 0 || index >= this.OwnerGrid.Columns.Count)
                return null;
            return this.OwnerGrid.Columns[index];
        }

        private void Attach(TendGridColumnHeader cell)
        {
            if (cell.Parent == null && this.OwnerGrid != null && this.OwnerGrid.ColumnHeaders != null)
                this.OwnerGrid.ColumnHeaders.Children.Add(cell);
        }
    }
}
