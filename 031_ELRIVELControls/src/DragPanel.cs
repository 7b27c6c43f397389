/*
 * A templated content control that places a header and a cell element on either side of a splitter
 * in a template grid, and lets the user move the whole panel on a Canvas by dragging its border.
 * OnApplyTemplate must run before most members do anything: initPanelElement fetches the header,
 * cell, grid, splitters and dragbars, placePanelElement arranges them for TitlePos, and
 * initSpanGrid hooks the four span triangles. The splitters resize the panel's own grid directly.
 * The dragbars and triangles only raise events, so a subscriber must do the actual column, row or
 * span change. EditState gates splitter and dragbar presses and the g1/g2 hover display, but not
 * the border drag. prpareSaveInfo and LoadInfo round-trip position, spans, title position and
 * splitter sizes through DragPanelInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Markup;
using System.Xml.Linq;

namespace ELRIVEL.Controls
{
    /// <summary>
    /// Index, span and title-position setters push values into the owning column of a TendGridCell
    /// cell, so layout state lives partly here and partly there.
    /// </summary>
    public class DragPanel : ContentControl
    {
        public string UID { get; set; }
       
        /// <summary>
        /// Only the Type property reads or writes this; nothing else in the class uses it.
        /// </summary>
        private panelType _type;

        private Border panelBorder;
        private Border CellBorder;
        private Border HeaderBorder;
        private Grid TitleContainer;
        private TextBlock HeaderText;

        /// <summary>
        /// Backing fields for the grid placement properties; spans start at 1, and LoadInfo writes
        /// the span fields directly rather than through their setters.
        /// </summary>
        private int _columnindex;
        private int _rowindex;
        private int _columnSpan = 1;
        private int _rowSpan = 1;
        private TitlePosition _titlePos;

        /// <summary>
        /// Column 0 and row 0 of the template grid, assigned in initPanelElement; the splitters,
        /// MeasureOverride, prpareSaveInfo and LoadInfo all resize or read these two.
        /// </summary>
        internal ColumnDefinition vertColDef;
        internal RowDefinition horiRowDef;
        
        private UIElement _cellElement;

        /// <summary>
        /// Stored and returned by SpanSource only; no logic in this class reads it.
        /// </summary>
        private DragPanel _spanSource;

        private Grid grid;
        private System.Windows.Shapes.Rectangle horiSplitter;
        private System.Windows.Shapes.Rectangle vertSplitter;

        private System.Windows.Shapes.Rectangle vertDragbar;
        private System.Windows.Shapes.Rectangle horiDragbar;

        /// <summary>
        /// Template grids made visible on pointer enter and collapsed on leave, only while
        /// EditState is true.
        /// </summary>
        private Grid g1;
        private Grid g2;

        /// <summary>
        /// Auto with a value of 1; initPanelElement treats a row height whose Value is 1 as unset
        /// and uses 20 pixels, so an explicit 1-pixel height also becomes 20.
        /// </summary>
        GridLength _vertSplitterWidth = new GridLength(1, GridUnitType.Auto);
        GridLength _horiSplitterHeight = new GridLength(1, GridUnitType.Auto);

        Style _headerTextStyle;
        Style _headerBorderStyle;
        Style _cellBorderStyle;

        public DragPanel()
        {
            // The style returned by GetDefaultStyle supplies the template whose named parts
            // OnApplyTemplate looks up.
            DefaultStyleKey = typeof(DragPanel);
            Style = this.GetDefaultStyle();
        }

        public override void OnApplyTemplate()
        {
            // Only panelBorder is null-checked; the other named parts are dereferenced directly,
            // so the template must provide them.
            base.OnApplyTemplate();
            panelBorder = GetTemplateChild("panelBorder") as Border;
            if (panelBorder != null)
            {
                panelBorder.MouseLeftButtonDown += panelBorder_MouseLeftButtonDown;
                panelBorder.MouseLeftButtonUp += panelBorder_MouseLeftButtonUp;
                panelBorder.MouseMove += panelBorder_MouseMove;
                panelBorder.MouseEnter += panelBorder_MouseEnter;
                panelBorder.MouseLeave += panelBorder_MouseLeave;
            }
            
            // Order matters: placePanelElement uses the header, cell and splitter references that
            // initPanelElement assigns.
            initPanelElement();
            placePanelElement();
            initSpanGrid();
        }

        /// <summary>
        /// Resolves template parts, fills header text and styles, and puts the cell element in
        /// place. It also sets the initial splitter column and row sizes and wires both splitters
        /// and both dragbars.
        /// </summary>
        private void initPanelElement()
        {
            HeaderBorder = GetTemplateChild("TitleBoder") as Border;
            HeaderBorder.Style = HeaderBorderStyle;
            
            HeaderText = GetTemplateChild("Title") as TextBlock;
            HeaderText.Text = HeaderTextContent;
            HeaderText.Style = HeaderTextStyle;
            TitleContainer = GetTemplateChild("TitleContainer") as Grid;
            TitleContainer.SizeChanged+=TitleContainer_SizeChanged;
            

            CellBorder = GetTemplateChild("ContentBorder") as Border;
            CellBorder.Style = CellBorderStyle;
            // A UIElement can have only one logical parent, so the cell element is detached from
            // any previous one before it becomes the border's child.
            if (cellElement != null)
            {
                RemoveFromParent(cellElement);
                CellBorder.Child = cellElement;
            }
            else
            {
                // With no cell element set, an empty TextBox fills the cell.
                var textBox = new TextBox();
                CellBorder.Child = textBox;
            }
            grid = GetTemplateChild("grid") as Grid;
            
            vertColDef = grid.ColumnDefinitions[0];
            // The header-side column always starts as Auto; VertSplitterWidth is not consulted
            // here.
            vertColDef.Width = GridLength.Auto;
            horiRowDef = grid.RowDefinitions[0];
            // Example: the default HoriSplitterHeight is Auto(1), so the row becomes 20 pixels; a
            // stored 50-pixel height is used as is.
            if (_horiSplitterHeight.Value == 1)
            {
                horiRowDef.Height = new GridLength(20);
            }
            else
            {
                horiRowDef.Height = _horiSplitterHeight;
            }
            
            initVertSplitter();
            initHoriSplitter();

            initVertDragbar();
            initHoriDragbar();

        }

        /// <summary>
        /// Detaches the element from a Border, ContentControl or Panel parent and returns true. It
        /// returns false for a non-FrameworkElement, for no parent, or for any other parent kind.
        /// The caller ignores the result.
        /// </summary>
        private bool RemoveFromParent(UIElement uiElement)
        {

            FrameworkElement fe = uiElement as FrameworkElement;
            if (fe == null)
            {
                return false;
            }
            if (fe.Parent is Border)
            {
                ((Border)fe.Parent).Child = null;
                return true;
            }
            if (fe.Parent is ContentControl)
            {
                ((ContentControl)fe.Parent).Content = null;
                return true;
            }
            if (fe.Parent is Panel)
            {
                ((Panel)fe.Parent).Children.Remove(fe);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shows the full title as a tooltip only when it does not fit. Example: a container 100
        /// wide with margins 5 and 5 leaves 90, so a title 120 wide gets a tooltip and one 80 wide
        /// has it cleared.
        /// </summary>
        private void TitleContainer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (TitleContainer != null && HeaderText != null)
            {
                var titleSize = TitleContainer.ActualWidth;
                var margin = HeaderText.Margin;
                
                var size = titleSize - margin.Left - margin.Right;
                
                if (size < HeaderText.ActualWidth)
                {

                    ToolTipService.SetToolTip(HeaderText, HeaderText.Text);
                }
                else
                {
                    ToolTipService.SetToolTip(HeaderText, null);
                }
                
            }
        }

        /// <summary>
        /// The parameter is the available size. The header-side column or row is shrunk so that at
        /// least 20 pixels stay for the rest of the panel, with a floor of 10.
        /// </summary>
        protected override Size MeasureOverride(Size finalSize)
        {
            // Example: available width 100 with column width 90 gives 100 < 110, so the column
            // becomes 80; available width 15 gives -5, so it becomes 10. An Auto column has Value
            // 1, so it is only replaced when the available width is under 21.
            if (finalSize.Width < vertColDef.Width.Value + 20)
            {
                double newSize = finalSize.Width - 20;
                if (newSize <= 0)
                {
                    newSize = 10;
                }
                vertColDef.Width = new GridLength(newSize);
            }
            if (finalSize.Height < horiRowDef.Height.Value + 20)
            {
                double newSize = finalSize.Height  - 20;
                if (newSize <= 0)
                {
                    newSize = 10;
                }
                horiRowDef.Height = new GridLength(newSize);
            }
            return base.MeasureOverride(finalSize);
        }

        /// <summary>
        /// Three points forming a triangle 16 wide and 8 tall with its apex at the bottom, pointing
        /// down in screen coordinates.
        /// </summary>
        private PointCollection buildArrowPoint()
        {
            PointCollection pc = new PointCollection();
            pc.Add(new Point(0, 0));
            pc.Add(new Point(16, 0));
            pc.Add(new Point(8, 8));
            return pc;
        }

        private void setPolygon(Polygon polygon)
        {
            polygon.Points = this.buildArrowPoint();
            polygon.Width = 16;
            polygon.Height = 16;
            polygon.Fill = new SolidColorBrush(Colors.DarkGray);
        }

        /// <summary>
        /// Right and left triangles request adding or removing a column span; down and up triangles
        /// do the same for row spans. The handlers only raise events and change nothing here.
        /// </summary>
        private void initSpanGrid()
        {
            g1 = GetTemplateChild("g1") as Grid;


            g2 = GetTemplateChild("g2") as Grid;


            {

                var upTriangle = GetTemplateChild("upTriangle") as Path;
                var downTriangle = GetTemplateChild("downTriangle") as Path;

                var rightTriangle = GetTemplateChild("rightTriangle") as Path;
                var leftTriangle = GetTemplateChild("leftTriangle") as Path;

                rightTriangle.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(polyAddColSpan_MouseLeftButtonDown);
                leftTriangle.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(polyDelColSpan_MouseLeftButtonDown);

                downTriangle.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(polyAddRowSpan_MouseLeftButtonDown);
                upTriangle.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(polyDelRowSpan_MouseLeftButtonDown);
            }
        }

        /// <summary>
        /// Raised when the right triangle is pressed; subscribers decide whether and how ColumnSpan
        /// changes.
        /// </summary>
        public event EventHandler<EventArgs> colSpanAdding;

        void polyAddColSpan_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the press handled stops later handlers attached with +=, such as the
            // border's drag start when the triangle sits inside panelBorder, from also reacting.
            if (!e.Handled)
            {
                var ev = colSpanAdding;
                if (ev != null)
                    ev(this, EventArgs.Empty);
                e.Handled = true;
            }
        }


        /// <summary>
        /// Raised when the left triangle is pressed; as with the other span events, the subscriber
        /// performs the change.
        /// </summary>
        public event EventHandler<EventArgs> colSpanDeling;

        void polyDelColSpan_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            if (!e.Handled)
            {
                var ev = colSpanDeling;
                if (ev != null)
                    ev(this, EventArgs.Empty);
                e.Handled = true;

            }

        }

        /// <summary>
        /// Raised when the down triangle is pressed.
        /// </summary>
        public event EventHandler<EventArgs> rowSpanAdding;

        void polyAddRowSpan_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!e.Handled)
            {
                var ev = rowSpanAdding;
                if (ev != null)
                    ev(this, EventArgs.Empty);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Raised when the up triangle is pressed.
        /// </summary>
        public event EventHandler<EventArgs> rowSpanDeling;
        
        void polyDelRowSpan_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!e.Handled)
            {
                var ev = rowSpanDeling;
                if (ev != null)
                    ev(this, EventArgs.Empty);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Outside edit mode this returns early, so g1 and g2 keep whatever visibility they had
        /// when EditState was turned off.
        /// </summary>
        void panelBorder_MouseLeave(object sender, MouseEventArgs e)
        {
            if (EditState == false)
                return;

            g1.Visibility = Visibility.Collapsed;

            g2.Visibility = Visibility.Collapsed;
        }

        void panelBorder_MouseEnter(object sender, MouseEventArgs e)
        {
            if (EditState == false)
                return;

            g1.Visibility = Visibility.Visible;

            g2.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Removing each handler before adding it keeps a single subscription if this runs again
        /// against the same element.
        /// </summary>
        private void initHoriSplitter()
        {
            horiSplitter = GetTemplateChild("horiSplitter") as System.Windows.Shapes.Rectangle;
            horiSplitter.MouseLeftButtonUp -= horiSplitter_MouseLeftButtonUp;
            horiSplitter.MouseMove -= horiSplitter_MouseMove;
            horiSplitter.MouseLeftButtonDown -= horiSplitter_MouseLeftButtonDown;
            horiSplitter.MouseEnter -= horiSplitter_MouseEnter;

            horiSplitter.MouseLeftButtonUp += horiSplitter_MouseLeftButtonUp;
            horiSplitter.MouseMove += horiSplitter_MouseMove;
            horiSplitter.MouseLeftButtonDown += horiSplitter_MouseLeftButtonDown;
            horiSplitter.MouseEnter += horiSplitter_MouseEnter;
            
        }

        void horiSplitter_MouseEnter(object sender, MouseEventArgs e)
        {
            if (EditState==false)
            {
                (sender as FrameworkElement).Cursor = Cursors.Arrow;
                return;
            }
            (sender as FrameworkElement).Cursor = Cursors.SizeNS;
        }

        /// <summary>
        /// Capturing the mouse keeps MouseMove arriving on this thin splitter after the pointer
        /// leaves it, until release.
        /// </summary>
        void horiSplitter_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (EditState == false)
                return;
            if (!e.Handled)
            {
                (sender as FrameworkElement).CaptureMouse();
                isDragHoriSplitter = true;
                e.Handled = true;
            }
        }

        public event EventHandler<EventArgs> DragHoriSplitter;
       

        /// <summary>
        /// Row 0 follows the pointer's Y within the grid. It holds the header when the title is at
        /// the top and the cell when the title is at the bottom. Positions outside 0 to
        /// ActualHeight are ignored.
        /// </summary>
        void horiSplitter_MouseMove(object sender, MouseEventArgs e)
        {
            if (isDragHoriSplitter)
            {
                var p = e.GetPosition(grid);

                // Example: a pointer at Y=45 in a grid 200 high sets row 0 to 45 pixels; Y=-3 or
                // Y=200 leave it unchanged.
                if ((p.Y >= 0) && (p.Y < grid.ActualHeight))
                {
                    horiRowDef.Height = new GridLength(p.Y);
                    grid.InvalidateMeasure();
                    var ev = DragHoriSplitter;
                    if (ev != null)
                        ev(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Release is not gated by EditState, so a drag still ends if edit mode is switched off
        /// while it is in progress.
        /// </summary>
        void horiSplitter_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!e.Handled)
            {
                (sender as FrameworkElement).ReleaseMouseCapture();
             
                    isDragHoriSplitter = false;
                
                
                e.Handled = true;
            }
        }

        /// <summary>
        /// Same wiring pattern as initHoriSplitter, for the splitter that resizes column 0.
        /// </summary>
        private void initVertSplitter()
        {
            vertSplitter = GetTemplateChild("vertSplitter") as System.Windows.Shapes.Rectangle;
            vertSplitter.MouseLeftButtonDown -= vertSplitter_MouseLeftButtonDown;
            vertSplitter.MouseMove -= vertSplitter_MouseMove;
            vertSplitter.MouseLeftButtonUp -= vertSplitter_MouseLeftButtonUp;
            vertSplitter.MouseEnter -= vertSplitter_MouseEnter;


            vertSplitter.MouseLeftButtonDown += vertSplitter_MouseLeftButtonDown;
            
            vertSplitter.MouseMove+=vertSplitter_MouseMove;
            vertSplitter.MouseLeftButtonUp+=vertSplitter_MouseLeftButtonUp;
            vertSplitter.MouseEnter += vertSplitter_MouseEnter;
        }

        void vertSplitter_MouseEnter(object sender, MouseEventArgs e)
        {
            if (EditState == false)
            {
                (sender as FrameworkElement).Cursor = Cursors.Arrow;
                return;
            }
            (sender as FrameworkElement).Cursor = Cursors.SizeWE;
        }


        void vertSplitter_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!e.Handled)
            {
                (sender as FrameworkElement).ReleaseMouseCapture();
                isDragVertSplitter = false;
                e.Handled = true;
            }
        }

        public event EventHandler<EventArgs> DragVertSplitter;
       

        /// <summary>
        /// Column 0 follows the pointer's X within the grid; positions outside 0 to ActualWidth are
        /// ignored.
        /// </summary>
        void vertSplitter_MouseMove(object sender, MouseEventArgs e)
        {
            if (isDragVertSplitter)
            {
                var p = e.GetPosition(grid);
                if ((p.X >= 0) && (p.X < grid.ActualWidth))
                {
                    vertColDef.Width = new GridLength(p.X);
                    grid.InvalidateMeasure();
                    var ev = DragVertSplitter;
                    if (ev != null)
                        ev(this, EventArgs.Empty);
                }
            }
        }

        void vertSplitter_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (EditState == false)
                return;
            if (!e.Handled)
            {
                (sender as FrameworkElement).CaptureMouse();
                isDragVertSplitter = true;
                e.Handled = true;
            }
        }

        /// <summary>
        /// The vertical dragbar does not resize anything itself; it reports a requested width
        /// through ColumnWidthEvent.
        /// </summary>
        private void initVertDragbar()
        {
            vertDragbar = GetTemplateChild("vertDragbar") as System.Windows.Shapes.Rectangle;
            vertDragbar.MouseLeftButtonDown -= vertDragbar_MouseLeftButtonDown;
            vertDragbar.MouseMove -= vertDragbar_MouseMove;
            vertDragbar.MouseLeftButtonUp -= vertDragbar_MouseLeftButtonUp;
            vertDragbar.MouseEnter -= vertDragbar_MouseEnter;

            vertDragbar.MouseLeftButtonDown += vertDragbar_MouseLeftButtonDown;

            vertDragbar.MouseMove += vertDragbar_MouseMove;
            vertDragbar.MouseLeftButtonUp += vertDragbar_MouseLeftButtonUp;
            vertDragbar.MouseEnter += vertDragbar_MouseEnter;
        }

        void vertDragbar_MouseEnter(object sender, MouseEventArgs e)
        {
            if (EditState == false)
            {
                (sender as FrameworkElement).Cursor = Cursors.Arrow;
                return;
            }
            (sender as FrameworkElement).Cursor = Cursors.SizeWE;
        }

        void vertDragbar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (EditState == false)
                return;
            if (!e.Handled)
            {
                (sender as FrameworkElement).CaptureMouse();
                isDragVertDragbar = true;
                e.Handled = true;
            }
        }
        public event EventHandler<SideLengthEventArgs> ColumnWidthEvent;
        /// <summary>
        /// The reported length is the pointer X relative to panelBorder plus 3, sent only while X
        /// is positive. Example: X=117 reports 120, and X=0 reports nothing.
        /// </summary>
        void vertDragbar_MouseMove(object sender, MouseEventArgs e)
        {
            if (isDragVertDragbar)
            {
                var p = e.GetPosition(panelBorder);
              
                if (p.X > 0)
                {
                    var ev = ColumnWidthEvent;
                    if (ev != null)
                        ev(this, new SideLengthEventArgs(p.X + 3));
                }
            }
        }
        /// <summary>
        /// Raised once per release; subscribers can commit after the stream of ColumnWidthEvent
        /// values.
        /// </summary>
        public event EventHandler<EventArgs> ColumnWidthChangedEvent;

        /// <summary>
        /// This fires on any unhandled left release over the dragbar, whether or not a drag was in
        /// progress.
        /// </summary>
        void vertDragbar_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!e.Handled)
            {
                (sender as FrameworkElement).ReleaseMouseCapture();
                    isDragVertDragbar = false;
                
                e.Handled = true;

                var ev = ColumnWidthChangedEvent;
                if (ev != null)
                    ev(this, EventArgs.Empty);
            }
        }
        
        /// <summary>
        /// Same wiring pattern as initVertDragbar, for the bar that reports row heights.
        /// </summary>
        private void initHoriDragbar()
        {
            horiDragbar = GetTemplateChild("horiDragbar") as System.Windows.Shapes.Rectangle;
            horiDragbar.MouseLeftButtonDown -= horiDragbar_MouseLeftButtonDown;
            horiDragbar.MouseMove -= horiDragbar_MouseMove;
            horiDragbar.MouseLeftButtonUp -= horiDragbar_MouseLeftButtonUp;
            horiDragbar.MouseEnter -= horiDragbar_MouseEnter;

            horiDragbar.MouseLeftButtonDown += horiDragbar_MouseLeftButtonDown;

            horiDragbar.MouseMove += horiDragbar_MouseMove;
            horiDragbar.MouseLeftButtonUp += horiDragbar_MouseLeftButtonUp;
            horiDragbar.MouseEnter += horiDragbar_MouseEnter;
        }

        void horiDragbar_MouseEnter(object sender, MouseEventArgs e)
        {
            if (EditState == false)
            {
                (sender as FrameworkElement).Cursor = Cursors.Arrow;
                return;
            }
            (sender as FrameworkElement).Cursor = Cursors.SizeNS;
        }
        void horiDragbar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (EditState == false)
                return;
            if (!e.Handled)
            {
                (sender as FrameworkElement).CaptureMouse();
                isDragHoriDragbar = true;
                e.Handled = true;
            }
        }
        public event EventHandler<SideLengthEventArgs> RowHeigthEvent;
        /// <summary>
        /// The reported length is the pointer Y relative to panelBorder plus 3, sent only while Y
        /// is positive. Example: Y=57 reports 60.
        /// </summary>
        void horiDragbar_MouseMove(object sender, MouseEventArgs e)
        {
            if (isDragHoriDragbar)
            {
                var p = e.GetPosition(panelBorder);
                

                if (p.Y > 0)
                {
                    var ev = RowHeigthEvent;
                    if (ev != null)
                        ev(this, new SideLengthEventArgs(p.Y+ 3));

                }
            }
        }

        public event EventHandler<EventArgs> RowHeigthChangedEvent;

        /// <summary>
        /// Like the vertical dragbar, this raises RowHeigthChangedEvent on any unhandled release,
        /// even without a preceding drag.
        /// </summary>
        void horiDragbar_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!e.Handled)
            {
                (sender as FrameworkElement).ReleaseMouseCapture();
               
                    isDragHoriDragbar = false;
                
                
                e.Handled = true;

                var ev = RowHeigthChangedEvent;
                if (ev != null)
                    ev(this, EventArgs.Empty);
            }
        }
                
        /// <summary>
        /// All spans are reset to 1 first so that spans left over from an earlier title position do
        /// not linger. The header and cell take columns or rows 0 and 2, and index 1 holds the
        /// splitter. Each position makes its own splitter visible and collapses the other one.
        /// </summary>
        private void placePanelElement()
        {
            Grid.SetColumnSpan(HeaderBorder, 1);
            Grid.SetColumnSpan(CellBorder, 1);
            Grid.SetRowSpan(HeaderBorder, 1);
            Grid.SetRowSpan(CellBorder, 1);

            switch (_titlePos)
            {
                // Header in column 0 and cell in column 2, each spanning all three rows. Column 0
                // is vertColDef, so the vertical splitter sizes the header here.
                case TitlePosition.Left:
                    horiSplitter.Visibility = Visibility.Collapsed;
                    vertSplitter.Visibility = Visibility.Visible;

                    Grid.SetColumn(HeaderBorder, 0);
                    Grid.SetRowSpan(HeaderBorder, 3);
                    Grid.SetRow(HeaderBorder, 0);
                    Grid.SetColumn(CellBorder, 2);
                    Grid.SetRowSpan(CellBorder, 3);
                    Grid.SetRow(CellBorder, 0);
                    break;
                case TitlePosition.Top:
                    vertSplitter.Visibility = Visibility.Collapsed;

                    horiSplitter.Visibility = Visibility.Visible;                  

                    Grid.SetColumn(HeaderBorder, 0);
                    Grid.SetColumnSpan(HeaderBorder, 3);
                    Grid.SetRow(HeaderBorder, 0);
                    Grid.SetColumn(CellBorder, 0);
                    Grid.SetColumnSpan(CellBorder, 3);
                    Grid.SetRow(CellBorder, 2);
                    break;
                // Mirror of Left: the cell sits in column 0, so dragging the vertical splitter
                // resizes the cell rather than the header.
                case TitlePosition.Right:
                    horiSplitter.Visibility = Visibility.Collapsed;
                    vertSplitter.Visibility = Visibility.Visible;
                   
                    Grid.SetColumn(HeaderBorder, 2);
                    Grid.SetRowSpan(HeaderBorder, 3);
                    Grid.SetRow(HeaderBorder, 0);
                    Grid.SetColumn(CellBorder, 0);
                    Grid.SetRowSpan(CellBorder, 3);
                    Grid.SetRow(CellBorder, 0);
                    break;
                case TitlePosition.Bottom:
                    vertSplitter.Visibility = Visibility.Collapsed;
                    horiSplitter.Visibility = Visibility.Visible;
                    Grid.SetColumn(HeaderBorder, 0);
                    Grid.SetColumnSpan(HeaderBorder, 3);
                    Grid.SetRow(HeaderBorder, 2);
                    Grid.SetColumn(CellBorder, 0);
                    Grid.SetColumnSpan(CellBorder, 3);
                    Grid.SetRow(CellBorder, 0);
                    break;
                // Any other value keeps the previous row and column placement, with the spans
                // already reset to 1 above.
                default:
                    break;
            }
        }

        /// <summary>
        /// Read only in initPanelElement; changing it after the template is applied does not update
        /// the displayed title.
        /// </summary>
        public string HeaderTextContent { get; set; }

        /// <summary>
        /// Placed into the cell border only in initPanelElement, so setting it later does not show
        /// it until the template is applied again. SetColumnProperty also reads it.
        /// </summary>
        public UIElement cellElement
        {
            get
            {
                return _cellElement;
            }
            set
            {
                _cellElement = value;
            }
        }

        public panelType Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        /// <summary>
        /// The setter stores the index locally and also writes it to the owning column of a
        /// TendGridCell cell, if there is one.
        /// </summary>
        public int ColumnIndex
        {
            get
            {
                return _columnindex;
            }
            set
            {
                _columnindex = value;
                SetColumnProperty(GridRowLayout.ColumnProperty, value);
            }
        }

        /// <summary>
        /// Writes GridRowLayout.RowProperty through SetColumnProperty, despite that helper's name.
        /// </summary>
        public int RowIndex
        {
            get
            {
                return _rowindex;
            }
            set
            {
                _rowindex = value;
                SetColumnProperty(GridRowLayout.RowProperty, value);
            }
        }

        public int ColumnSpan
        {
            get
            {
                return _columnSpan;
            }
            set
            {
                _columnSpan = value;
                SetColumnProperty(GridRowLayout.ColumnSpanProperty, value);
            }
        }

        public int RowSpan
        {
            get
            {
                return _rowSpan;
            }
            set
            {
                _rowSpan = value;
                SetColumnProperty(GridRowLayout.RowSpanProperty, value);
            }
        }

        /// <summary>
        /// Before the template exists, HeaderBorder is null and the value is only stored;
        /// OnApplyTemplate applies it later through placePanelElement.
        /// </summary>
        public TitlePosition TitlePos
        {
            get
            {
                return _titlePos;
            }
            set
            {
                _titlePos = value;
                if (HeaderBorder != null)
                {
                    this.placePanelElement();
                    this.InvalidateMeasure();
                }
            }
        }

        public DragPanel SpanSource
        {
            get
            {
                return _spanSource;
            }
            set
            {
                _spanSource = value;
            }
        }

        /// <summary>
        /// Stored and returned only; initPanelElement always starts the column as Auto.
        /// </summary>
        public GridLength VertSplitterWidth
        {
            get
            {
                return _vertSplitterWidth;
            }
            set
            {
                this._vertSplitterWidth = value;
            }
        }

        /// <summary>
        /// Read by initPanelElement to size row 0; setting it after the template is applied does
        /// not resize the row.
        /// </summary>
        public GridLength HoriSplitterHeight
        {
            get
            {
                return _horiSplitterHeight;
            }
            set
            {
                this._horiSplitterHeight = value;
            }
        }

        /// <summary>
        /// Applied at once only when the template exists and the style is null or targets exactly
        /// TextBlock. A style for a base type is stored but not applied here, although
        /// initPanelElement later assigns whatever is stored without this check.
        /// </summary>
        public Style HeaderTextStyle
        {
            get
            {
                return _headerTextStyle;
            }
            set
            {
                _headerTextStyle = value;
                if (HeaderText != null)
                {
                    if (_headerTextStyle == null || _headerTextStyle.TargetType == typeof(TextBlock))
                    {
                        HeaderText.Style = _headerTextStyle;
                    }
                }
            }
        }

        /// <summary>
        /// Same rule as HeaderTextStyle, but the target type must be exactly Border.
        /// </summary>
        public Style HeaderBorderStyle
        {
            get
            {
                return _headerBorderStyle;
            }
            set
            {
                _headerBorderStyle = value;
                if (HeaderBorder != null)
                {
                    if (_headerBorderStyle == null || _headerBorderStyle.TargetType == typeof(Border))
                    {
                        HeaderBorder.Style = _headerBorderStyle;
                    }
                }
            }
        }

        /// <summary>
        /// Same rule as HeaderBorderStyle, applied to the cell's border.
        /// </summary>
        public Style CellBorderStyle
        {
            get
            {
                return _cellBorderStyle;
            }
            set
            {
                _cellBorderStyle = value;
                if (CellBorder != null)
                {
                    if (_cellBorderStyle == null || _cellBorderStyle.TargetType == typeof(Border))
                    {
                        CellBorder.Style = _cellBorderStyle;
                    }
                }
            }
        }

        /// <summary>
        /// Has an effect only when the cell element is a TendGridCell with a non-null OwningColumn;
        /// otherwise the value is kept only in this panel's field.
        /// </summary>
        private void SetColumnProperty(DependencyProperty d, object value)
        {
            if (cellElement != null)
            {
                var c = cellElement as TendGridCell;
                if (c != null && c.OwningColumn != null)
                {
                    c.OwningColumn.SetValue(d, value);
                }
            }
        }

        /// <summary>
        /// Starts true, so splitters, dragbars and the hover grids work until a caller turns
        /// editing off.
        /// </summary>
        bool _editState = true;
        public bool EditState
        {
            get
            {
                return _editState;
            }
            set
            {
                _editState = value;
            }
        }

       

        /// <summary>
        /// Sizes come from ActualHeight and ActualWidth, so an Auto column is saved as its rendered
        /// pixel width. Example: an Auto header column drawn 64 wide is saved as 64 and reloads as
        /// a fixed 64 pixels. The template must already be applied.
        /// </summary>
        public DragPanelInfo prpareSaveInfo()
        {
            DragPanelInfo info = new DragPanelInfo()
            {
                UID = this.UID,
                RowIndex = this.RowIndex,
                ColumnIndex = this.ColumnIndex,
                ColumnSpan = this._columnSpan,
                RowSpan = this._rowSpan,
                TitlePos = this._titlePos,
                HoriSplitterHeight = this.horiRowDef.ActualHeight,
                VertSplitterWidth = this.vertColDef.ActualWidth
            };
            return info;
        }

        /// <summary>
        /// Returns silently before the template is applied, because the row and column definitions
        /// do not exist yet.
        /// </summary>
        public void LoadInfo(DragPanelInfo panelInfo)
        {
            if (horiRowDef == null) return;

            horiRowDef.Height = new GridLength(panelInfo.HoriSplitterHeight);
            vertColDef.Width = new GridLength(panelInfo.VertSplitterWidth);
            // Goes through the TitlePos setter so the header and cell are rearranged at once.
            this.TitlePos = panelInfo.TitlePos;
            this.RowIndex = panelInfo.RowIndex;
            // Spans go to the fields directly, so unlike the indexes they are not forwarded to the
            // owning column.
            this._rowSpan = panelInfo.RowSpan;
            this.ColumnIndex = panelInfo.ColumnIndex;
            this._columnSpan = panelInfo.ColumnSpan;
        }

        /// <summary>
        /// Only detaches the child; cellElement still refers to it, so it can be placed again
        /// later.
        /// </summary>
        public void removeCell()
        {
            if (CellBorder != null)
            {
                CellBorder.Child = null;
            }
        }
        
        /// <summary>
        /// The blue background shows through the 2-pixel padding as a frame around the content;
        /// unShining reverses both settings.
        /// </summary>
        public void shining()
        {
            panelBorder.Background = new SolidColorBrush(Colors.Blue);
            panelBorder.Padding = new Thickness(2);
        }

        public void unShining()
        {
            if (panelBorder != null)
            {
                panelBorder.Background = new SolidColorBrush(Colors.Transparent);
                panelBorder.Padding = new Thickness(0);
            }
        }

        /// <summary>
        /// Raised with the original mouse arguments at press, at each move before repositioning,
        /// and at release.
        /// </summary>
        public event MouseEventHandler DragStarted;
        public event MouseEventHandler DragFinished;
        public event MouseEventHandler DragMoved;

        /// <summary>
        /// Pointer position relative to panelBorder at the previous drag step; the next move is
        /// measured from it.
        /// </summary>
        Point lastDragPosition = new Point();
        internal Point LastDragPosition
        {
            get
            {
                return lastDragPosition;
            }
            set
            {
                lastDragPosition = value;
            }
        }

        /// <summary>
        /// The pointer is read relative to the border, which moves with the panel, so pos minus
        /// LastDragPosition is the pointer motion since the last step.
        /// </summary>
        void panelBorder_MouseMove(object sender, MouseEventArgs e)
        {
            if (dragging)
            {
                var pos = e.GetPosition(sender as UIElement);
                var ev = DragMoved;
                if (ev != null)
                    ev(this, e);

                Point before = new Point(Canvas.GetLeft(this), Canvas.GetTop(this));
                // Example: Left 100, last position X 10, pointer X 15 gives a target of 105. If
                // Left was 2 and the pointer is at 4, the target -4 is clamped to 0.
                UpdatePosition(new Point(before.X + pos.X - LastDragPosition.X,
                  before.Y + pos.Y - LastDragPosition.Y));
                // The next delta is measured from where the pointer sits relative to the panel
                // after it has moved. The panel is laid out at its new place only later, so that
                // is worked out from the move instead of read from the pointer.
                this.LastDragPosition = new Point(pos.X - Canvas.GetLeft(this) + before.X, pos.Y - Canvas.GetTop(this) + before.Y);
            }

        }

        /// <summary>
        /// Ends only a drag begun by panelBorder_MouseLeftButtonDown; releases the capture and
        /// reports DragFinished.
        /// </summary>
        void panelBorder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (dragging == true)
            {
                if (!e.Handled)
                {
                    (sender as FrameworkElement).ReleaseMouseCapture();
                                            
                        dragging = false;

                    if (DragFinished != null) DragFinished(this, e);

                    e.Handled = true;
                }
            }
        }
        bool dragging = false;

        /// <summary>
        /// Unlike the splitters and dragbars, this is not gated by EditState. Capture keeps moves
        /// coming while the pointer is outside the border.
        /// </summary>
        void panelBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!e.Handled)
            {
                (sender as FrameworkElement).CaptureMouse();

                // The starting grab point relative to the border; later deltas are measured from
                // it.
                this.LastDragPosition = e.GetPosition(sender as UIElement);
                dragging = true;
                if (DragStarted != null) DragStarted(this, e);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Each flag is true between a captured press and the release on its own element; the
        /// MouseMove handlers act only while their flag is set.
        /// </summary>
        bool isDragHoriSplitter = false;
        bool isDragVertSplitter = false;
        private bool isDragVertDragbar;
        private bool isDragHoriDragbar;

        /// <summary>
        /// Clamps both coordinates to zero or more. The Canvas attached values only affect layout
        /// when the parent is a Canvas. Overrides may place the panel differently, because
        /// panelBorder_MouseMove reads back Canvas.GetLeft and GetTop after calling this.
        /// </summary>
        public virtual void UpdatePosition(Point pos)
        {
            Canvas.SetLeft(this, Math.Max(0, pos.X));
            Canvas.SetTop(this, Math.Max(0, pos.Y));
        }//End UpdatePosition method
    }//End DragPanel class
}
