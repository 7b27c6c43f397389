/*
 * A drop-down control whose popup content is a TendGrid built in the constructor; choosing a row
 * writes a cell value of that row into the control's Text, raises GridItemSelectionChanged and
 * closes the popup. The Grid* property setters store their value and also push it onto the inner
 * grid at once, while Columns reads and refills the grid's own column collection. The cell is
 * looked up by ReturnRowKey when that is set, otherwise by the key of the first column.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace ELRIVEL.Controls
{
    /// <summary>
    /// tendGrid的下拉组件
    /// </summary>
    public class DropDownGrid : TendGridCustomButton
    {

        #region DropDownGrid 事件

        /// <summary>
        /// GridItemSelectionChanged事件
        /// </summary>
        public event EventHandler<SelectionChangedEventArgs> GridItemSelectionChanged;

        #endregion


        #region DropDownGrid 自有属性

        TendGrid _grid;
        /// <summary>
        /// DropDownGrid内的Grid对象
        /// </summary>
        public TendGrid Grid
        {
            get { return this._grid; }
        }
        object _griditemssource;
        /// <summary>
        /// 为DropDownGrid里的Grid设置ItemsSource
        /// </summary>
        public Object GridItemsSource
        {
            get { return _griditemssource; }
            set { _griditemssource = value; _grid.ItemsSource = value; }
        }
        DataSourceTypeMode _griddatasourcetype;
        /// <summary>
        /// 为DropDownGrid里的Grid设置DataSourceType
        /// </summary>
        public DataSourceTypeMode GridDataSourceType
        {
            get { return _griddatasourcetype; }
            set { _griddatasourcetype = value; _grid.DataSourceType = value; }
        }
        /// <summary>
        /// 为DropDownGrid里的Grid设置Height
        /// </summary> 
        double _gridheight;
        public double GridHeight
        {
            get { return _gridheight; }
            // A value of 0 puts the grid back to the default height of 300 instead of making it 0,
            // while the field and getter still report 0.
            set { _gridheight = value; if (value != 0.0) { _grid.Height = value; } else { _grid.Height = 300; } }
        }
        /// <summary>
        /// 为DropDownGrid里的Grid设置Width
        /// </summary>
        double _gridwidth;
        public double GridWidth
        {
            get { return _gridwidth; }
            // Unlike GridHeight, a value of 0 leaves the grid's current width untouched.
            set { _gridwidth = value; if (value != 0.0) { _grid.Width = value; } }
        }
        /// <summary>
        /// 为DropDownGrid里的Grid的Columns集合
        /// </summary>
        public ObservableCollection<TendGridColumn> Columns
        {
            get { return _grid.Columns; }
            // The grid keeps its existing collection instance and only its contents are replaced,
            // so the getter keeps returning the same object the grid uses.
            set { _grid.Columns.Clear(); foreach (TendGridColumn column in value) { _grid.Columns.Add(column); } }
        }
        /// <summary>
        /// 设置需要返回Text的属性键，此属性未赋值时使用第一列的键
        /// </summary>
        public String ReturnRowKey { get; set; }
        /// <summary>
        /// 下拉内容控件
        /// </summary>
        public new FrameworkElement InnerControl
        {
            get { return base.InnerControl; }
            // The setter is private, so only this class can swap the popup content; the
            // constructor assigns the grid here once.
            private set { base.InnerControl = value; }
        }

        #endregion


        #region DropDownGrid 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public DropDownGrid()
        {
            buildGird();
            // The grid must exist before this assignment, which is why it is built first.
            this.InnerControl = _grid;
        }

        #endregion


        #region 私有成员

        /// <summary>
        /// 生成Grid
        /// </summary>
        void buildGird()
        {
            _grid = new TendGrid();
            _grid.DataSourceType = GridDataSourceType;
            _grid.ItemsSource = GridItemsSource;
            _grid.ShowFrozenColumnsSeparator = false;
            // The constructor calls this before any property can be set, so GridHeight and
            // GridWidth are still 0 here: the grid gets the default height of 300, and their
            // setters push later values onto the grid directly.
            if (this.GridHeight != 0.0) { _grid.Height = this.GridHeight; } else { _grid.Height = 300; }
            if (this.GridWidth != 0.0) { _grid.Width = this.GridWidth; }
            _grid.SelectionChanged += new SelectionChangedEventHandler(_grid_SelectionChanged);
        }


        void _grid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change that leaves no row selected is ignored entirely: Text stays, the event is
            // not raised and the popup stays open.
            if (_grid.SelectedRowData == null) return;
            RowData currentData = _grid.SelectedRowData as RowData;
            String key;
            // ReturnRowKey wins when set; if it is null and the grid has no columns, Text is left
            // as it was, but the event still fires and the popup still closes.
            if (ReturnRowKey != null)
            {
                SetText(currentData[ReturnRowKey]);
            }
            else
            {
                if (_grid.Columns.Count > 0)
                {
                    key = _grid.Columns[0].key;
                    SetText(currentData[key]);
                }
            }
            // Raised after Text has been updated, so handlers already see the new text, and before
            // the popup closes.
            if (GridItemSelectionChanged != null) { GridItemSelectionChanged(this, e); }
            ClosePopup();
        }

        void SetText(Object data)
        {
            // A null cell value keeps the previous Text instead of clearing it.
            if (data != null) { this.Text = data.ToString(); }
        }

        #endregion

    }
}
