/*
 * Holds the layout settings for a TendGrid row: how many cells share a line, cell size, header
 * width, styles and text position, and whether the drag layout is locked. Most setters store the
 * value and, when a GridLayout is already attached through the internal layout property, pass it
 * straight on to that layout; with no layout attached, they only update the field. Saving and
 * loading layout text also go through the attached layout. GetLayoutHeight and ResetColumnPosition
 * read the owning grid's columns to size the row and place drag panels, and the nested
 * PublicDevelopHook exposes a few internal members to outside callers.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ELRIVEL.Controls
{
    /// <summary>
    /// 每行数据显示布局类
    /// </summary>
    public class TendGridRowLayout
    {
        /// <summary>
        /// 开发者内部调用
        /// </summary>
        public PublicDevelopHook DevelopHook
        {
            get 
            {
                // The hook is created on first access and reused afterwards, so every caller gets
                // the same instance bound to this layout.
                if (_developHook == null)
                {
                    _developHook = new PublicDevelopHook(this);
                }
                return _developHook;
            }
        }
        private PublicDevelopHook _developHook;
        /// <summary>
        /// 开发者内部运行里需要调用的值和方法。
        /// </summary>
        public class PublicDevelopHook
        {
            /// <summary>
            /// The hook keeps no values of its own; each property reads or writes the row layout
            /// passed to the constructor.
            /// </summary>
            TendGridRowLayout _rowLayout;
            /// <summary>
            /// 构造函数
            /// </summary>
            /// <param name="rowLayout">布局类类实例</param>
            public PublicDevelopHook(TendGridRowLayout rowLayout)
            {
                _rowLayout = rowLayout;
            }
            /// <summary>
            /// 设置和读取现有布局的显示宽度（主要运用在保存和恢复布局方法里里）
            /// </summary>
            public double layoutActualWidth
            {
                get 
                {
                    return _rowLayout.layoutActualWidth;
                }
                set
                {
                    _rowLayout.layoutActualWidth = value;
                }
            }
            /// <summary>
            /// 是否正在重绘的状态（返回true时不再响应大小事件，防止因重绘大小导致影响调用方法的运行）
            /// </summary>
            public bool Redrawing
            {
                get
                {
                    return _rowLayout.Redrawing;
                }
                set 
                {
                    _rowLayout.Redrawing = value;
                }
            }
            /// <summary>
            /// 现有布局类实例（主要应用在保存和恢复布局方法里里）现有布局类实例
            /// </summary>
            public GridLayout layout
            {
                get
                {
                    return _rowLayout.layout;
                }
                set 
                {
                    _rowLayout.layout = value;
                }
            }
        }
        TendGrid _ownergrid;
        bool _locked;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="OwnerGrid">TendGrid对象</param>
        public TendGridRowLayout(TendGrid OwnerGrid)
        {
            _ownergrid = OwnerGrid;
        }
        /// <summary>
        /// True by default; while it stays true, ResetColumnPosition changes nothing.
        /// </summary>
        bool _autolayout = true;
        /// <summary>
        /// 是否使用自动布局（False使用拖动布局，使用拖动布局时，对布局改变时（刷新布局等）将清空用户已经确定的头和控件的位置信息）
        /// </summary>
        public bool AutoLayout
        {
            get { return _autolayout; }
            set { _autolayout = value; }
        }

        /// <summary>
        /// Cells per line; GetLayoutHeight divides by this value, so 0 makes that method throw
        /// DivideByZeroException.
        /// </summary>
        int columncount = 3;
        /// <summary>
        /// 每行分几列排列
        /// </summary>
        public int ColumnsCount
        {
            get { return columncount; }
            set { columncount = value; }
        }
        double _cellheight = 33;
        /// <summary>
        /// 每个数据单元格的高度
        /// </summary>
        public double CellHeight
        {
            get { return _cellheight; }
            set { _cellheight = value; }
        }
        double _cellwidth = 80;
        /// <summary>
        /// 每个数据单元格的宽度
        /// </summary>
        public double CellWidth
        {
            get { return _cellwidth; }
            set { _cellwidth = value; }
        }
        /// <summary>
        /// 是否锁定布局方法（主要是方便用户确定布局后锁定布局，防止用户无意中更改了布局）
        /// </summary>
        public bool Locked
        {
            get { return _locked; }
            set 
            { 
                _locked = value;
                // Locking turns editing of the attached layout off and unlocking turns it back on;
                // with no layout attached, only the field changes.
                if (layout != null)
                {
                    layout.EditState = !_locked;
                }
            }
        }
        bool _autoChangeHeaderWidth = false;
        /// <summary>
        /// 当头或者单元格中的控件变化（主要是文本变化）时，用户拖动布局的模式下是否自动改变头地宽度（宽度为实际所占宽度）
        /// </summary>
        public bool AutoChangeHeaderWidth
        {
            get { return _autoChangeHeaderWidth; }
            set
            {
                _autoChangeHeaderWidth = value;
                if (layout != null)
                {
                    layout.AutoChangeHeaderWidth = _autoChangeHeaderWidth;
                }
            }
        }
        /// <summary>
        /// 保存当前用户设置的布局信息。
        /// </summary>
        public string SaveInfo()
        {
            // With no attached layout there is nothing to save, so an empty string is returned.
            if (layout != null)
                return layout.SaveInfo();
            return "";
        }
        /// <summary>
        /// 将保存的布局信息恢复到控件的布局
        /// </summary>
        /// <param name="infoString">保存布局信息的字符串（移动布局状态出于可用状态（锁定不可用）时，信息字符串可以自由编辑，可以作为界面元素后台存储，以方便用户根据需要自由分配用户界面。</param>
        public void LoadInfo(string infoString)
        {
            // With no attached layout, the given text is ignored.
            if (layout != null)
                layout.LoadInfo(infoString);
        }
        Style _allHeaderTextStyle=null;
        /// <summary>
        /// 所有的头单元格的文本控件TextBlock样式
        /// </summary>
        public Style AllHeaderTextStyle
        {
            get
            {
                return _allHeaderTextStyle;
            }
            set
            {
                _allHeaderTextStyle = value;
                if (layout != null)
                {
                    layout.setAllHeaderTextStyle(value);
                }
            }
        }
        double _allHeaderWidth = 60;
        /// <summary>
        /// 所有的水平共享布局时头的宽度（元素各自不再独立设置它们的宽度（防止相互影响））
        /// </summary>
        public double AllHeaderWidth
        {
            get
            {
                return _allHeaderWidth;
            }
            set
            {
                _allHeaderWidth = value;
                if (layout != null)
                {
                    layout.setAllHeaderWidth(value);
                }
            }
        }
        Style _allHeaderBorderStyle = null;
        /// <summary>
        /// 所有的头单元格的Border的样式
        /// </summary>
        public Style AllHeaderBorderStyle
        {
            get
            {
                return _allHeaderBorderStyle;
            }
            set
            {
                _allHeaderBorderStyle = value;
                if (layout != null)
                {
                    layout.setAllHeaderBorderStyle(value);
                }
            }
        }
        Style _allCellBorderStyle=null;
        /// <summary>
        /// 所有的单元格的样式
        /// </summary>
        public Style AllCellBorderStyle
        {
            get
            {
                return _allCellBorderStyle;
            }
            set
            {
                _allCellBorderStyle = value;
                if (layout != null)
                {
                    layout.setAllCellBorderStyle(value);
                }
            }
        }
        TitlePosition _allHeaderPos;
        /// <summary>
        /// 头单元格显示文本的位置
        /// </summary>
        public TitlePosition AllHeaderPosition
        {
            get { return _allHeaderPos; }
            set 
            { 
                _allHeaderPos = value; 
                if(layout!=null)
                {
                    layout.setAllHeaderPos(value);
                }
            }
        }
        internal double layoutActualWidth { get; set; }
        internal double layoutDisplayWidth { get; set; }
        /// <summary>
        /// 是否正在重绘（返回true时不再响应大小事件，防止因重绘大小导致影响调用方法的运行）
        /// </summary>
        internal bool Redrawing { get; set; }
        /// <summary>
        /// 获得布局的高度
        /// </summary>
        internal double GetLayoutHeight()
        {
            // Counts only visible columns and rounds the number of lines up. For example, 7
            // columns at 3 per line give 7 / 3 = 2 with remainder 1, so 3 lines of 33 = 99;
            // exactly 6 columns give 2 lines, or 66.
            int vcount = _ownergrid.ColumnsInternal.VisibleColumnCount;
            if (vcount % ColumnsCount == 0) return vcount / ColumnsCount * CellHeight;
            else return (vcount / ColumnsCount + 1) * CellHeight;
        }
        /// <summary>
        /// 拥有该布局方法对象的行对象
        /// </summary>
        internal TendGridRow row { get; set; }
        /// <summary>
        /// 布局管理器
        /// </summary>
        internal GridLayout layout { get; set; }
        internal void ResetColumnPosition()
        {
            // Only the drag layout is repositioned; each panel takes its row, column and spans
            // from the GridRowLayout values stored on the column that owns its cell.
            if (!AutoLayout && layout != null)
            {
                DragPanel rowPanel;
                // Items that are not DragPanel, and panels whose element is not a TendGridCell
                // with an owning column, keep their current position.
                foreach (var child in layout.Items)
                {
                    if (child is DragPanel)
                    {
                        rowPanel = child as DragPanel;
                        TendGridCell cell = rowPanel.cellElement as TendGridCell;
                        if (cell != null && cell.OwningColumn != null)
                        {
                            TendGridColumn column = cell.OwningColumn;
                            rowPanel.ColumnIndex = GridRowLayout.GetColumn(column);
                            rowPanel.RowIndex = GridRowLayout.GetRow(column);
                            // Stored spans of zero or less are raised to 1, so a panel always
                            // covers at least one grid cell; for example, a span of 0 becomes 1.
                            rowPanel.ColumnSpan = Math.Max(1, GridRowLayout.GetColumnSpan(column));
                            rowPanel.RowSpan = Math.Max(1, GridRowLayout.GetRowSpan(column));
                            // A WPF Grid places its children from these attached properties, so
                            // they are set here to the same values just copied into the panel's
                            // own properties.
                            Grid.SetColumn(rowPanel, rowPanel.ColumnIndex);
                            Grid.SetColumnSpan(rowPanel, rowPanel.ColumnSpan);
                            Grid.SetRow(rowPanel, rowPanel.RowIndex);
                            Grid.SetRowSpan(rowPanel, rowPanel.RowSpan);
                        }
                    }
                }
            }
        }
    }
}
