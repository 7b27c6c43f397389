using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ELRIVEL.Controls
{
    /// <summary>
    /// Maps a PanelGrid onto the GridLayout's template Grid ("mygrid"): one row and column
    /// definition per entry of the size lists, and each explicit panel at its row and column
    /// with its spans. Placeholders (Expand, Dummy) are never shown.
    /// </summary>
    public class MapPanel
    {
        private readonly Grid _grid;

        public MapPanel(Grid grid)
        {
            _grid = grid;
        }

        /// <summary>
        /// Full mapping: the grid's DragPanel children become exactly the explicit panels, then
        /// sizes and positions are applied. A panel that has another parent at the moment (the
        /// drag canvas while it is being moved) is left where it is; children that are not
        /// DragPanels (the drop placeholder) are kept.
        /// </summary>
        public void DoMap(PanelGrid panelGrid)
        {
            if (_grid == null || panelGrid == null)
            {
                return;
            }
            List<DragPanel> stale = _grid.Children.OfType<DragPanel>()
                .Where(p => !panelGrid.ExplictPanels.Contains(p)).ToList();
            foreach (DragPanel p in stale)
            {
                _grid.Children.Remove(p);
            }
            foreach (DragPanel p in panelGrid.ExplictPanels)
            {
                if (!_grid.Children.Contains(p) && p.Parent == null && VisualTreeHelper.GetParent(p) == null)
                {
                    _grid.Children.Add(p);
                }
            }
            ArrageGrid(panelGrid);
        }

        /// <summary>
        /// Sizes the grid from the lists and puts every explicit panel at its place.
        /// </summary>
        public void ArrageGrid(PanelGrid panelGrid)
        {
            if (_grid == null || panelGrid == null)
            {
                return;
            }
            ReSizeGrid(panelGrid);
            foreach (DragPanel p in panelGrid.ExplictPanels)
            {
                Grid.SetRow(p, p.RowIndex);
                Grid.SetColumn(p, p.ColumnIndex);
                Grid.SetRowSpan(p, p.RowSpan);
                Grid.SetColumnSpan(p, p.ColumnSpan);
            }
        }

        /// <summary>
        /// Only the row heights and column widths: definitions are added or removed to match the
        /// list counts and take the listed pixel sizes.
        /// </summary>
        public void ReSizeGrid(PanelGrid panelGrid)
        {
            if (_grid == null || panelGrid == null)
            {
                return;
            }
            List<double> heights = panelGrid.RowsHeight;
            List<double> widths = panelGrid.ColumnsWidth;
            while (_grid.RowDefinitions.Count > heights.Count)
            {
                _grid.RowDefinitions.RemoveAt(_grid.RowDefinitions.Count - 1);
            }
            while (_grid.RowDefinitions.Count < heights.Count)
            {
                _grid.RowDefinitions.Add(new RowDefinition());
            }
            for (int i = 0; i < heights.Count; i++)
            {
                _grid.RowDefinitions[i].Height = new GridLength(heights[i]);
            }
            while (_grid.ColumnDefinitions.Count > widths.Count)
            {
                _grid.ColumnDefinitions.RemoveAt(_grid.ColumnDefinitions.Count - 1);
            }
            while (_grid.ColumnDefinitions.Count < widths.Count)
            {
                _grid.ColumnDefinitions.Add(new ColumnDefinition());
            }
            for (int i = 0; i < widths.Count; i++)
            {
                _grid.ColumnDefinitions[i].Width = new GridLength(widths[i]);
            }
        }
    }
}
