/*
 * Text column whose editor is a drop-down grid. GenerateEditingElement sizes the shared drop-down
 * to the cell and binds its text through BindingTarget. EnsureCellEdit reads that text back as the
 * committed value, and CancelCellEdit writes the unedited value back into it. Grid exposes the
 * inner grid of the most recently generated editor and is null until the first edit.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace ELRIVEL.Controls
{
    public class TendGridGridColumn : TendGridTextColumn
    {
        private TendGrid _grid;
        private DropDownGrid _dropdowngrid;


        public event EventHandler<SelectionChangedEventArgs> GridItemSelectionChanged = null;

        public TendGrid Grid
        {
            get { return _grid; }
        }

        public object GridItemsSource { get; set; }

        public DataSourceTypeMode GridDataSourceType { get; set; }

        public double GridHeight { get; set; }

        public double GridWidth { get; set; }

        public ObservableCollection<TendGridColumn> Columns { get; set; }

        public string ReturnRowKey { get; set; }

        public TendGridGridColumn()
        {
            // GenerateEditingElement binds the drop-down's text through this property.
            this.BindingTarget = TendGridCustomButton.TextProperty;
        }

        protected override void CancelCellEdit(FrameworkElement editingElement, object uneditedValue)
        {
            DropDownGrid dropDownGrid = editingElement as DropDownGrid;
            if (dropDownGrid != null)
            {
                // Unedited values that are not strings, including null, leave the text empty.
                string s = uneditedValue as string;
                dropDownGrid.Text = s ?? string.Empty;
            }
        }

        protected override object EnsureCellEdit(FrameworkElement editedElement)
        {
            DropDownGrid dropDownGrid = editedElement as DropDownGrid;
            return dropDownGrid.Text;
        }

        protected override FrameworkElement GenerateEditingElement(TendGridCell cell, object dataItem)
        {
            // One DropDownGrid is made per column and reused for every edited cell. The data
            // source type, items and columns are copied only here, so later changes to them do
            // not reach the existing drop-down.
            if (_dropdowngrid == null)
            {
                _dropdowngrid = new DropDownGrid();
                _dropdowngrid.GridDataSourceType = GridDataSourceType;
                _dropdowngrid.GridItemsSource = GridItemsSource;
                if (Columns != null) _dropdowngrid.Columns = Columns;
            }

            DropDownGrid dropdowngridObject = _dropdowngrid;

            _grid = dropdowngridObject.Grid;

            dropdowngridObject.VerticalAlignment = VerticalAlignment.Stretch;
            // The size is refreshed on every edit from the current cell. A cell 24 high and 100
            // wide gives a grid at least 48 by 100.
            _grid.MinHeight = cell.ActualHeight * 2;
            _grid.MinWidth = cell.ActualWidth;
            // Height, width and return key are copied on every edit, unlike the source settings,
            // which are set only once above.
            dropdowngridObject.GridHeight = GridHeight;
            dropdowngridObject.GridWidth = GridWidth;
            dropdowngridObject.ReturnRowKey = ReturnRowKey;
            // Outside a design tool the binding is always set; inside one, it is set only when the
            // column has a Binding.
            if (Binding != null || !DesignerProperties.IsInDesignTool)
            {
                dropdowngridObject.SetBinding(this.BindingTarget, NoFormatBinding);
            }

            return dropdowngridObject;
        }
    }
}
