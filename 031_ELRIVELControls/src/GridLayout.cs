/*
 * Lays out DragPanel items in rows and columns and lets a user rearrange them by dragging, resize
 * rows and columns, change spans, and move between panels by UID. OnApplyTemplate builds a
 * PanelGrid from Items and the stored width and height lists. It wraps that model in
 * AdjustPannelGrid, which makes the structural edits, and in MapPanel, which writes the model onto
 * the template's Grid. A drag runs through three panel events that share procePanelAction,
 * indicatorType and formerPanel: DragStarted lifts the panel onto the overlay canvas, DragMoved
 * picks an action and shows an indicator, and DragFinished puts the panel back and applies the
 * action. After each structural change the model is rebuilt, panelGrid is read back from
 * adjustPanel.Grid, and GridAreaChangeEvent reports the summed column widths and row heights. Most
 * members read fields that are only set in OnApplyTemplate, so the template must be applied first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ELRIVEL.Controls {
    public partial class GridLayout : ItemsControl {

        #region constructor and events
        /// <summary>
        /// Sets the default style key and also assigns the style returned by GetDefaultStyle
        /// directly.
        /// </summary>
        public GridLayout() {
            base.DefaultStyleKey = typeof(GridLayout);
            base.Style = this.GetDefaultStyle();
           
        }
        /// <summary>
        /// Raised with a Point whose X is the sum of all column widths and whose Y is the sum of
        /// all row heights.
        /// </summary>
        public event EventHandler<GridAreaChangeEventArgs> GridAreaChangeEvent;
        /// <summary>
        /// Sums sizes only when a handler is attached; it reads panelGrid, so it needs the template
        /// to have been applied.
        /// </summary>
        private void sendGridAreaChangeEvent() {
            if (GridAreaChangeEvent!=null){
                Point totalSize = new Point(panelGrid.ColumnsWidth.Sum(), panelGrid.RowsHeight.Sum());
                GridAreaChangeEvent(this, new GridAreaChangeEventArgs(totalSize));
            }
        }
        #endregion

        #region member variables
        /// <summary>
        /// grid is the template's "mygrid" Grid that hosts panels at rest; canvas is the overlay
        /// that holds the dragged panel and both insert popups.
        /// </summary>
        private Grid grid;
        private Canvas canvas;
        /// <summary>
        /// Current layout model; it is replaced by adjustPanel.Grid after every buildGrid.
        /// </summary>
        internal PanelGrid panelGrid;
        internal AdjustPannelGrid adjustPanel;
        private MapPanel map;
        /// <summary>
        /// Initial column widths and row heights given to the PanelGrid when the template is
        /// applied; InitGridWidthAndHeight replaces them.
        /// </summary>
        private List<double> _columnsWidth = new List<double>();
        private List<double> _rowsHeight = new List<double>();
        /// <summary>
        /// Blue-bordered placeholder that Shining puts into grid over a target cell, with the
        /// dragged panel's spans, to show where a swap lands.
        /// </summary>
        private Border dummyPanelHolder;
        /// <summary>
        /// Timestamps written by beginMeasure and endMeasure.
        /// </summary>
        private DateTime startTime;
        private DateTime stopTime;
        /// <summary>
        /// Arrow indicators on the canvas; their offsets are set in grid coordinates during
        /// DragMoved.
        /// </summary>
        private Popup popColInsertPanel;
        private Popup popRowInsertPanel;
        /// <summary>
        /// Layout edit chosen while a panel is dragged, then carried out by
        /// processPanelAccordingAction when the drag ends.
        /// </summary>
        internal enum processPanelAction{
            UnDefined,
            SwitchPanel,
            InsertBeforeCol,
            InsertAfterCol,
            InsertAfterRow,
            PlaceInNewColumn,
            PlaceInNewRow
        }
        /// <summary>
        /// Written by DragMoved, reset by DragStarted, and read and possibly changed by
        /// DragFinished.
        /// </summary>
        private processPanelAction procePanelAction;
        /// <summary>
        /// Pointer position in grid coordinates at drag start; DragFinished compares it with the
        /// computed drop point and stops early when they are equal.
        /// </summary>
        private Point originalPositon;
        /// <summary>
        /// First target panel hovered during a drag; DragFinished and turnOffInsertIndicator call
        /// unShining on it, and DragFinished clears it.
        /// </summary>
        private DragPanel formerPanel;
        /// <summary>
        /// Tells which insert arrow, if any, DragMoved should open for the current pointer
        /// position.
        /// </summary>
        private enum IndicatorType { insertRow, insertCol, unDefined }
        private IndicatorType indicatorType = IndicatorType.unDefined;
        #endregion



        /// <summary>
        /// Order matters: canvas must be read before initPopup adds popups to it, and panelGrid
        /// must exist before MapPanel and AdjustPannelGrid are built. The template must contain a
        /// Grid named "mygrid" and a Canvas named "canvas".
        /// </summary>
        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            grid = GetTemplateChild("mygrid") as Grid;
            grid.Background = GridBrush;
            canvas = GetTemplateChild("canvas") as Canvas;
            panelGrid = constructPannelGrid(Items);
            map = new MapPanel(grid);
            adjustPanel = new AdjustPannelGrid(panelGrid);
            // Handlers are attached only in edit mode; later changes to EditState attach or detach
            // them through its setter.
            if (EditState==true){
                subscribeAllPannelEvent();
            }
            initPopup();
            initDisplayWidget();      
        }


        private void initDisplayWidget() {
            initDummyPanelHolder();
        }

        private void initDummyPanelHolder() {
            // The right and bottom margin of 2 keeps the placeholder border inside the target
            // cell's lower and right edges.
            dummyPanelHolder = new Border();
            dummyPanelHolder.Margin = new Thickness(0, 0, 2, 2);
            dummyPanelHolder.BorderThickness = new Thickness(2.0);
            dummyPanelHolder.BorderBrush = new SolidColorBrush(Colors.Blue);
            // The transparent rectangle gives the border a child that fills its interior.
            Rectangle rect = new Rectangle();
            rect.Fill = new SolidColorBrush(Colors.Transparent);
            dummyPanelHolder.Child = rect;
        }

        /// <summary>
        /// Every item must be a DragPanel; any other element casts to null and the EditState
        /// assignment then throws. Each panel inherits the control's current EditState.
        /// </summary>
        private PanelGrid constructPannelGrid(ItemCollection items) {
            List<DragPanel> panels = new List<DragPanel>();
            DragPanel dgp;
            foreach (UIElement ele in items) {
                dgp = ele as DragPanel;
                dgp.EditState = EditState;
                panels.Add(dgp);
            };
            return  new PanelGrid(panels, _rowsHeight, _columnsWidth);
        }

        /// <summary>
        /// Each measure pass first drops blank rows and columns, rebuilds the model and remaps it
        /// onto grid, so the base measure sees the current layout.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize) {
            refreshGrid();
            return base.MeasureOverride(availableSize);
        }

        /// <summary>
        /// Unlike reArrageGrid, this also removes blank columns and rows and maps through DoMap
        /// instead of ArrageGrid.
        /// </summary>
        private void refreshGrid() {
            removeBlankColumnAndRow();
            adjustPanel.buildGrid();
            // Read back because buildGrid leaves its result in adjustPanel.Grid, and later code
            // reads panelGrid.
            panelGrid=adjustPanel.Grid;
            map.DoMap(panelGrid);
        }
      
        private void reArrageGrid() {
            adjustPanel.buildGrid();
            panelGrid = adjustPanel.Grid;
            map.ArrageGrid(panelGrid);
        }

        /// <summary>
        /// Records a start time that endMeasure subtracts from its own stop time.
        /// </summary>
        private void beginMeasure() {
            startTime = DateTime.Now;
        }

        private void endMeasure() {
            stopTime = DateTime.Now; 
            TimeSpan ts = stopTime - startTime;
        }

        /// <summary>
        /// Only explicit panels get handlers here; expanded cells that belong to a spanning panel
        /// are not subscribed.
        /// </summary>
        private void subscribeAllPannelEvent(){         
            foreach (DragPanel panel in panelGrid.ExplictPanels)
            {
                 subscribePannelEvent(panel);
            }
        }



        /// <summary>
        /// Detaching first means a panel that is subscribed twice, for example by AddPanel and then
        /// by the EditState setter, still has one handler per event under normal delegate removal.
        /// </summary>
        private void subscribePannelEvent(DragPanel panel) {
            unsubscribePanelEvent(panel);
            panel.ColumnWidthEvent += new EventHandler<SideLengthEventArgs>(panel_ColumnWidthEvent);
            panel.ColumnWidthChangedEvent += new EventHandler<EventArgs>(panel_ColumnWidthChangedEvent);
            panel.RowHeigthEvent += new EventHandler<SideLengthEventArgs>(panel_RowHeigthEvent);
            panel.RowHeigthChangedEvent += new EventHandler<EventArgs>(panel_RowHeigthChangedEvent);
            panel.colSpanAdding += new EventHandler<EventArgs>(panel_colSpanAdding);
            panel.colSpanDeling += new EventHandler<EventArgs>(panel_colSpanDeling);
            panel.rowSpanAdding += new EventHandler<EventArgs>(panel_rowSpanAdding);
            panel.rowSpanDeling += new EventHandler<EventArgs>(panel_rowSpanDeling);
            panel.DragStarted += new MouseEventHandler(panel_DragStarted);
            panel.DragMoved += new MouseEventHandler(panel_DragMoved);
            panel.DragFinished += new MouseEventHandler(panel_DragFinished);
            panel.DragVertSplitter += new EventHandler<EventArgs>(panel_DragVertSplitter);
            panel.DragHoriSplitter += new EventHandler<EventArgs>(panel_DragHoriSplitter);
        }

        #region event response
        /// <summary>
        /// Defaults to false; it gates the header copying in both splitter handlers and the header
        /// alignment after a drop.
        /// </summary>
        public bool AutoChangeHeaderWidth { get; set; }
        /// <summary>
        /// When AutoChangeHeaderWidth is on, dragging a panel's horizontal splitter copies its
        /// header row height to every other explicit (Active) panel in the same grid row.
        /// </summary>
        void panel_DragHoriSplitter(object sender, EventArgs e) {
            if (AutoChangeHeaderWidth==false){
                return;
            }
            // The sender is cast to DragPanel; the row is taken from its RowIndex, so a panel
            // spanning several rows only syncs panels listed for its first row.
            DragPanel sPanel = sender as DragPanel;
            foreach (DragPanel p in panelGrid.getSpecifyRowPanels(sPanel.RowIndex)) {
                if (p != sPanel && p.Type==panelType.Active) {
                    p.horiRowDef.Height = sPanel.horiRowDef.Height;
                }
            }
        }

        /// <summary>
        /// The vertical splitter counterpart: the header column width is copied to the other Active
        /// panels in the same grid column.
        /// </summary>
        void panel_DragVertSplitter(object sender, EventArgs e) {
            if (AutoChangeHeaderWidth == false) {
                return;
            }
            // Same pattern by column: only panels returned for the sender's ColumnIndex are
            // updated.
            DragPanel sPanel = sender as DragPanel;
            foreach (DragPanel p in panelGrid.getSpecifyColumnPanels(sPanel.ColumnIndex)) {
                if (p != sPanel && p.Type == panelType.Active) {
                    p.vertColDef.Width = sPanel.vertColDef.Width;
                }
            }
        }

        /// <summary>
        /// Mirrors subscribePannelEvent event for event, so the two must be kept in step when an
        /// event is added.
        /// </summary>
        private void unsubscribePanelEvent(DragPanel panel) {
            panel.ColumnWidthEvent -= new EventHandler<SideLengthEventArgs>(panel_ColumnWidthEvent);
            panel.ColumnWidthChangedEvent -= new EventHandler<EventArgs>(panel_ColumnWidthChangedEvent);
            panel.RowHeigthEvent -= new EventHandler<SideLengthEventArgs>(panel_RowHeigthEvent);
            panel.RowHeigthChangedEvent -= new EventHandler<EventArgs>(panel_RowHeigthChangedEvent);
            panel.colSpanAdding -= new EventHandler<EventArgs>(panel_colSpanAdding);
            panel.colSpanDeling -= new EventHandler<EventArgs>(panel_colSpanDeling);
            panel.rowSpanAdding -= new EventHandler<EventArgs>(panel_rowSpanAdding);
            panel.rowSpanDeling -= new EventHandler<EventArgs>(panel_rowSpanDeling);
            panel.DragStarted -= new MouseEventHandler(panel_DragStarted);
            panel.DragMoved -= new MouseEventHandler(panel_DragMoved);
            panel.DragFinished -= new MouseEventHandler(panel_DragFinished);
            panel.DragVertSplitter -= new EventHandler<EventArgs>(panel_DragVertSplitter);
            panel.DragHoriSplitter -= new EventHandler<EventArgs>(panel_DragHoriSplitter);
        }
        #region display widget
        /// <summary>
        /// Needs canvas from the template, since both popups are added to canvas.Children.
        /// </summary>
        private void initPopup() {
            initColInsertPop();
            initRowInsertPop();
        }

        private void initRowInsertPop() {
            popRowInsertPanel = new Popup();
            // Seven points form a downward arrow: a shaft from y 3 to 7, then a head with its tip
            // at (8,12).
            Polygon arrow = new Polygon();
            PointCollection points = new PointCollection();
            points.Add(new Point(3, 7));
            points.Add(new Point(6, 7));
            points.Add(new Point(6, 3));
            points.Add(new Point(10, 3));
            points.Add(new Point(10, 7));
            points.Add(new Point(13, 7));
            points.Add(new Point(8, 12));
            arrow.Points = points;
            arrow.Fill = new SolidColorBrush(Colors.Blue);
            popRowInsertPanel.Child = arrow;
            canvas.Children.Add(popRowInsertPanel);
            popRowInsertPanel.IsOpen = false;

        }

        private void initColInsertPop() {
            popColInsertPanel = new Popup();
            // Same shape turned to point right, with its tip at (12,8).
            Polygon arrow = new Polygon();
            PointCollection points = new PointCollection();
            points.Add(new Point(7, 3));
            points.Add(new Point(7, 6));
            points.Add(new Point(3, 6));
            points.Add(new Point(3, 10));
            points.Add(new Point(7, 10));
            points.Add(new Point(7, 13));
            points.Add(new Point(12, 8));
            arrow.Points = points;
            arrow.Fill = new SolidColorBrush(Colors.Blue);
            popColInsertPanel.Child = arrow;
            canvas.Children.Add(popColInsertPanel);
            popColInsertPanel.IsOpen = false;
        }

        /// <summary>
        /// Variant of initColInsertPop that shows a 20 by 20 button holding an image loaded from a
        /// relative resource URI.
        /// </summary>
        private void initColInsertPop2() {
            popColInsertPanel = new Popup();
            BitmapImage bi = new BitmapImage(new Uri(@"/ELRIVEL.Controls.TendGrid;component/GridLayoutSystem/left.PNG", UriKind.Relative));
            Image img = new Image();
            img.Source = bi;
            Button arrow = new Button();
            arrow.Content = img;
            arrow.Width = 20;
            arrow.Height = 20;
            popColInsertPanel.Child = arrow;
            canvas.Children.Add(popColInsertPanel);
            popColInsertPanel.IsOpen = false;
        }

        /// <summary>
        /// Image-button variant of initRowInsertPop, built the same way as initColInsertPop2.
        /// </summary>
        private void initRowInsertPop2() {
            popRowInsertPanel = new Popup();
            BitmapImage bi = new BitmapImage(new Uri(@"/ELRIVEL.Controls.TendGrid;component/GridLayoutSystem/down.PNG", UriKind.Relative));
            Image img = new Image();
            img.Source = bi;
            Button arrow = new Button();
            arrow.Content = img;
            arrow.Width = 20;
            arrow.Height = 20;
            popRowInsertPanel.Child = arrow;
            canvas.Children.Add(popRowInsertPanel);
            popRowInsertPanel.IsOpen = false;
        }
        #endregion

        private void panel_DragStarted(object sender, MouseEventArgs e) {
            // Any action left from an earlier drag is discarded.
            procePanelAction = processPanelAction.UnDefined;//reset procePanelAction
            DragPanel panel = sender as DragPanel;
            // The current rendered size is fixed explicitly so the panel keeps its dimensions once
            // it leaves the grid cell that sized it.
            panel.Width = panel.ActualWidth;
            panel.Height = panel.ActualHeight;
            // Moving the panel from grid to canvas lets Canvas.Left and Top position it freely
            // under the pointer.
            grid.Children.Remove(panel);
            canvas.Children.Add(panel);           
            // The moves add to Canvas.Left/Top, which start at 0 in Silverlight but NaN in WPF.
            if (double.IsNaN(Canvas.GetLeft(panel))) { Canvas.SetLeft(panel, 0); }
            if (double.IsNaN(Canvas.GetTop(panel))) { Canvas.SetTop(panel, 0); }
            // The pointer position inside the panel is passed on, so setPanelPosition moves it by
            // the difference from LastDragPosition.
            Point pos = e.GetPosition(panel);//refresh lastdragposition           
            setPanelPosition(panel, pos);
            // Stored for the click test in panel_DragFinished.
            originalPositon = e.GetPosition(grid);
        }

        private void panel_DragFinished(object sender, MouseEventArgs e) {
            // Clears the drag visuals first: the arrows, the placeholder and the highlight on
            // formerPanel.
            turnOffInsertIndicator();
            if (grid.Children.Contains(dummyPanelHolder)) {
                grid.Children.Remove(dummyPanelHolder);
            }
            if (formerPanel!=null){
               formerPanel.unShining();
               formerPanel=null; 
            }
            DragPanel dragedPanel = null;//record point panel 
            DragPanel panel = sender as DragPanel;
            canvas.Children.Remove(panel);
            // NaN sizes return the panel to automatic sizing by its grid cell.
            panel.Width = double.NaN;
            panel.Height = double.NaN;
            grid.Children.Add(panel);
            // Pointer position in grid minus pointer position in panel gives the panel's top-left
            // corner in grid coordinates; e.g. pointer (250,130) in grid and (50,30) in panel
            // gives (200,100).
            Point originalPoint = e.GetPosition(grid);//original points 
            Point point = originalPoint;
            point.X -= e.GetPosition(panel).X;
            point.Y -= e.GetPosition(panel).Y;
            originalPoint = point;
            // A drop at the recorded start point changes nothing in the model and raises no
            // GridAreaChangeEvent.
            if (originalPositon == originalPoint) {
                return;//just click
            }
            DBG.DbgTrace(procePanelAction.ToString());
            // Insert actions look up their target at the drop point; an undefined action becomes a
            // swap when a panel lies under that point, and the PlaceInNew actions keep a null
            // target.
            switch (procePanelAction){
                case processPanelAction.InsertBeforeCol:
                case processPanelAction.InsertAfterCol:
                case processPanelAction.InsertAfterRow:
                    dragedPanel = getPointPanel(point);   
                    break;
                case processPanelAction.UnDefined:
                    dragedPanel = getPointPanel(point);//recaculate target point
                    if (dragedPanel != null) {
                        //point is on another panel,switch orignal panel with target panel.               
                        procePanelAction = processPanelAction.SwitchPanel;
                        //make sure that it exchange with explicit panel.
                        if (dragedPanel.Type == panelType.Expand) {
                            dragedPanel = dragedPanel.SpanSource;
                        }
                    }
                    break;
            }
            // Saved because the layout edit can change the panel's spans; RestoreColomnAndRowSpan
            // grows or shrinks it back to these values.
            int oriColumnSpan = panel.ColumnSpan;
            int oriRowSpan = panel.RowSpan;
            // A drop into the slot the panel already holds is skipped, so nothing is rebuilt and
            // no event is raised.
            if (!NextPanelIsoriginalPanel(procePanelAction,panel,dragedPanel)){//next panel is not itself.
                processPanelAccordingAction(procePanelAction, panel, dragedPanel);
                RestoreColomnAndRowSpan(panel, oriColumnSpan, oriRowSpan);
                // Both the moved panel and the swap or insert target take the header width used in
                // their new column.
                if (AutoChangeHeaderWidth == true) {
                    alignHeaderWidth(panel);
                    if (dragedPanel != null) {
                        alignHeaderWidth(dragedPanel);
                    }
                }
                sendGridAreaChangeEvent();
            }
        }

        /// <summary>
        /// Returns true when the insert point is the panel's current position. Example for
        /// InsertBeforeCol: original at column 2 with span 1 and target at column 3 in the same row
        /// gives 2 + 1 == 3, so true. The insert checks read targetPanel.
        /// </summary>
        private bool NextPanelIsoriginalPanel(GridLayout.processPanelAction action, DragPanel originalPanel,DragPanel targetPanel){
            if (action == processPanelAction.InsertAfterCol &&
                targetPanel.ColumnIndex + targetPanel.ColumnSpan == originalPanel.ColumnIndex &&
                targetPanel.RowIndex == originalPanel.RowIndex) {
                    return true;
            };
            if (action == processPanelAction.InsertAfterRow &&
                targetPanel.RowIndex + targetPanel.RowSpan == originalPanel.RowIndex &&
                targetPanel.ColumnIndex == originalPanel.ColumnIndex) {
                return true;
            }
            if (action == processPanelAction.InsertBeforeCol &&
                originalPanel.ColumnIndex + originalPanel.ColumnSpan == targetPanel.ColumnIndex &&
                targetPanel.RowIndex == originalPanel.RowIndex) {
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Same adjacency test for the indicator while moving; it returns false when either panel
        /// is null, so a null target never suppresses the arrow.
        /// </summary>
        private bool NextPanelIsoriginalPanel(IndicatorType type, DragPanel originalPanel, DragPanel targetPanel) {
            if (targetPanel != null && originalPanel != null) {
                if (type==IndicatorType.insertCol &&
                    targetPanel.ColumnIndex + targetPanel.ColumnSpan == originalPanel.ColumnIndex &&
                    targetPanel.RowIndex == originalPanel.RowIndex) {
                    return true;
                };
                if (type == IndicatorType.insertRow &&
                    targetPanel.RowIndex + targetPanel.RowSpan == originalPanel.RowIndex &&
                    targetPanel.ColumnIndex == originalPanel.ColumnIndex) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Brings the spans back to the saved values and rebuilds after each change. Example: saved
        /// ColumnSpan 2 and current 1 inflates the panel to 2 columns, then refreshes.
        /// </summary>
        private void RestoreColomnAndRowSpan(DragPanel panel, int columnSpan, int rowSpan) {
            int currColumnSpan = panel.ColumnSpan;
            int currRowSpan = panel.RowSpan;
            if (columnSpan > currColumnSpan) {
                adjustPanel.inflatePanelInColumns(panel, columnSpan);
                refreshGrid();
            } else if (columnSpan < currColumnSpan) {
                adjustPanel.deflatePanelInColumns(panel, columnSpan);
                refreshGrid();
            }
            if (rowSpan > currRowSpan) {
                adjustPanel.inflatePannelInRows(panel,rowSpan);
                refreshGrid();
            } else if (rowSpan < currRowSpan) {
                adjustPanel.deflatePannelInRows(panel,rowSpan);
                refreshGrid();
            }
        }    

        /// <summary>
        /// default mode, if the mouse point is out of grid layout,just move it with cursor and see as normal panel.
        /// on move with mouse point over panel,show insert.and see as explicit panel
        /// on move with mouse point onto one panel,show shining ,and see as explicit panel
        /// on move with mouse point on panel width, see as expand panel
        /// </summary>
        private void panel_DragMoved(object sender, MouseEventArgs e) {
            // Each move starts from no action and closed arrows, so only the latest pointer
            // position decides what a drop will do.
            procePanelAction = processPanelAction.UnDefined;
            indicatorType = IndicatorType.unDefined;
            this.turnOffInsertIndicator();
            DragPanel dragPanel = sender as DragPanel;         
            Point curpoint = e.GetPosition(grid);
            // Past the grid's right edge the drop makes a new column; the arrow sits at the top of
            // the right edge.
            if (curpoint.X > grid.ActualWidth) {
                procePanelAction = processPanelAction.PlaceInNewColumn;
                popColInsertPanel.HorizontalOffset = grid.ActualWidth;
                popColInsertPanel.VerticalOffset = 0;
                indicatorType = IndicatorType.insertCol;
            }
            // Checked after the column test, so a pointer beyond both the right and bottom edges
            // ends up with PlaceInNewRow and the row arrow.
            if (curpoint.Y > grid.ActualHeight) {
                procePanelAction = processPanelAction.PlaceInNewRow;
                popRowInsertPanel.VerticalOffset = grid.ActualHeight;
                popRowInsertPanel.HorizontalOffset = 0;
                indicatorType = IndicatorType.insertRow;                
            }
            // The panel's top-left corner in grid coordinates, computed as in panel_DragFinished,
            // decides which cell is the target.
            Point desPoint = curpoint;//refresh curpiont
            desPoint.X -= e.GetPosition(dragPanel).X;
            desPoint.Y -= e.GetPosition(dragPanel).Y;
            DragPanel targetPanel = this.getPointPanel(desPoint);
            // With no target, or over its own cell, only the new-column or new-row arrow can open;
            // the highlight is drawn only when the target is the dragged panel itself.
            if (targetPanel == null || targetPanel == dragPanel) {
                if (!NextPanelIsoriginalPanel(indicatorType, dragPanel, targetPanel)) {                  
                    switch (indicatorType) {
                        case IndicatorType.insertRow: popRowInsertPanel.IsOpen = true;
                            break;
                        case IndicatorType.insertCol: popColInsertPanel.IsOpen = true;
                            break;
                    }
                }            
                if (targetPanel != null) {
                    this.Shining(targetPanel,dragPanel);
                }
                return;
            }
            // Insert arrows are offered only when this returns false.
            bool isTargetAreaAllEmpty=adjustPanel.isTargetAreaAllEmpty(dragPanel, targetPanel);
            // Pointer within 20 px of the target's right edge, and the target does not end at the
            // last column.
            if (this.isInsertAfterColPoint(e, targetPanel) && !isTargetAreaAllEmpty &&
                targetPanel.ColumnIndex + targetPanel.ColumnSpan - 1 != panelGrid.ColumnCount - 1) {//last panel has no insert col indicator
                procePanelAction = processPanelAction.InsertAfterCol;
                // vpos sums the rows before the target's last spanned row, and hpos sums the
                // widths up to its right edge. Example: rows [100,80], target at row 0 with span 2
                // gives vpos 100; columns [120,150], target at column 0 gives hpos 120 and an
                // arrow at x 115.
                double vpos = 0;
                for (int i = 0; i < targetPanel.RowIndex+targetPanel.RowSpan-1; i++) {
                    vpos += panelGrid.RowsHeight[i];
                }
                double hpos = 0;
                for (int i = 0; i <= targetPanel.ColumnIndex + targetPanel.ColumnSpan - 1; i++) {
                    hpos += panelGrid.ColumnsWidth[i];
                }
                popColInsertPanel.VerticalOffset = vpos;
                popColInsertPanel.HorizontalOffset = hpos - 5;
                indicatorType = IndicatorType.insertCol;
            }
            // Pointer within 10 px of the target's bottom edge and the target not in the last row;
            // tested after the column case, so when both match, the row action and arrow win.
            if (this.isInsertAfterRowPoint(e, targetPanel) && !isTargetAreaAllEmpty &&
                targetPanel.RowIndex + targetPanel.RowSpan - 1 != panelGrid.RowCount - 1) {//last panel has no insert row indicator.
                procePanelAction = processPanelAction.InsertAfterRow;
                // vpos sums rows through the target's last spanned row, giving its bottom edge;
                // hpos is its left edge. Example: rows [100,80] and target row 0 span 1 gives vpos
                // 100, so the arrow sits at y 98.
                double vpos = 0;
                for (int i = 0; i <= targetPanel.RowIndex+targetPanel.RowSpan-1; i++) {
                    vpos += panelGrid.RowsHeight[i];
                }
                double hpos = 0;
                for (int i = 0; i < targetPanel.ColumnIndex; i++) {
                    hpos += panelGrid.ColumnsWidth[i];
                }
                popRowInsertPanel.VerticalOffset = vpos-2;
                popRowInsertPanel.HorizontalOffset = hpos;
                indicatorType = IndicatorType.insertRow;
            }

            // An arrow is opened and the method returns unless the panel already sits next to the
            // target on that side.
            if (indicatorType != IndicatorType.unDefined && !NextPanelIsoriginalPanel(indicatorType, dragPanel, targetPanel)) {
                switch (indicatorType) {
                    case IndicatorType.insertRow: popRowInsertPanel.IsOpen = true;
                        break;
                    case IndicatorType.insertCol: popColInsertPanel.IsOpen = true;
                        break;
                }
                return;
            }
            // The first hovered target is only recorded; later moves over a panel highlight it.
            if (formerPanel == null) {
                formerPanel = targetPanel;
                return;
            }
            // Over a panel body the action stays undefined, and panel_DragFinished turns it into a
            // swap when the drop lands on a panel.
            procePanelAction = processPanelAction.UnDefined;
            this.Shining(targetPanel,dragPanel);
        }
        /// <summary>
        /// Sizes the placeholder with the dragged panel's spans and places it at the target's cell.
        /// Removing it and adding it again leaves a single copy in grid.Children.
        /// </summary>
        private void Shining(DragPanel targetPanel,DragPanel origPanel) {
            Grid.SetColumnSpan(dummyPanelHolder, origPanel.ColumnSpan);
            Grid.SetRowSpan(dummyPanelHolder, origPanel.RowSpan);
            Grid.SetColumn(dummyPanelHolder, targetPanel.ColumnIndex);
            Grid.SetRow(dummyPanelHolder, targetPanel.RowIndex);
            if (grid.Children.Contains(dummyPanelHolder)) {
                grid.Children.Remove(dummyPanelHolder);
            }
            if (!grid.Children.Contains(dummyPanelHolder)) {
                grid.Children.Add(dummyPanelHolder);
            }
        }

        /// <summary>
        /// The placeholder is removed here only when formerPanel is set.
        /// </summary>
        private void turnOffInsertIndicator() {
            popColInsertPanel.IsOpen = false;
            popRowInsertPanel.IsOpen = false;
            if (formerPanel!=null){
                 formerPanel.unShining();
                     if (grid.Children.Contains(dummyPanelHolder)) {
                    grid.Children.Remove(dummyPanelHolder);
                }
            }
        }

        /// <summary>
        /// Same sums as GridAreaChangeEvent, returned as a Size.
        /// </summary>
        internal Size GetTotalSize() {
            return new Size(panelGrid.ColumnsWidth.Sum(),panelGrid.RowsHeight.Sum());
        }

        /// <summary>
        /// Hands the edit to adjustPanel, then drops blank columns and rows and redraws with
        /// reArrageGrid. An undefined action still goes through the cleanup and redraw.
        /// </summary>
        internal void processPanelAccordingAction(processPanelAction action ,DragPanel originalPanel, DragPanel targetPanel) {
            switch (action) {
                case processPanelAction.InsertBeforeCol :                   
                    adjustPanel.insertPanelInCol(originalPanel,targetPanel,true);
                    break;
                case processPanelAction.InsertAfterCol:
                    adjustPanel.insertPanelInCol(originalPanel, targetPanel, false);
                    break;         
                case processPanelAction.InsertAfterRow:
                    adjustPanel.insertPanelInRow(originalPanel, targetPanel, false);
                    break;
                case processPanelAction.PlaceInNewColumn:                  
                    this.adjustPanel.placePanelInNewColumn(originalPanel);
                    break;
                case processPanelAction.PlaceInNewRow:
                    adjustPanel.placePanelInNewRow(originalPanel);
                    break;
                case processPanelAction.SwitchPanel:
                    adjustPanel.exchangePanelPosition(originalPanel, targetPanel);
                    break;
                case processPanelAction.UnDefined:
                    break;
            }
            removeBlankColumnAndRow();
            this.reArrageGrid();
        }

        /// <summary>
        /// Gives a moved panel the header width of the first other Active panel in its column. A
        /// panel alone in its column keeps its own width.
        /// </summary>
        private void alignHeaderWidth(DragPanel panel) {
            // Reads the column from adjustPanel.Grid. The width is copied from the first other
            // Active panel in the order getSpecifyColumnPanels returns.
            IEnumerable<DragPanel> orderset = adjustPanel.Grid.getSpecifyColumnPanels(panel.ColumnIndex);
            IEnumerable<DragPanel> heads = orderset.Where(p => p.Type != panelType.Active);
            IEnumerable<DragPanel> normals = orderset.Except(heads);
            IEnumerable<DragPanel> exceptSelf = normals.Except(new DragPanel[] { panel });
            if (exceptSelf.Count() > 0) {
                DragPanel other = exceptSelf.First();
                panel.vertColDef.Width = other.vertColDef.Width;
            }
        }

        /// <summary>
        /// Uses the rendered ActualHeight of the grid's RowDefinitions, not the model's heights, so
        /// hit tests follow what is on screen.
        /// </summary>
        private List<double> calcRowsActualHeight() {
            List<double> heights = new List<double>();
            double height;
            foreach (RowDefinition rowdef in grid.RowDefinitions) {
                height = rowdef.ActualHeight;
                heights.Add(height);
            }
            return heights;
        }

        /// <summary>
        /// Column counterpart of calcRowsActualHeight, built from the rendered ActualWidth values.
        /// </summary>
        private List<double> calcColumnsActualWidth() {
                        List<double> widths = new List<double>();
            double width;
            foreach (ColumnDefinition colDef in grid.ColumnDefinitions) {
                width = colDef.ActualWidth;
                widths.Add(width);
            }
            return widths;
        }

        /// <summary>
        /// Walks the running sum of widths and returns the first column whose right edge is past
        /// posX. Example: widths [100,150] and posX 120 gives 1; posX 300 gives -1. A negative posX
        /// gives 0.
        /// </summary>
        private int getCurrentColumn(double posX) {
            int col=-1;
            double drange = 0.0;
            List<double> colsActualWith=calcColumnsActualWidth();
            for (int i=0;i<colsActualWith.Count;i++){
                     drange += colsActualWith[i];
                     if (posX<drange) {
                     col=i;
                     break;
                }
            }
            return col;
        }

        /// <summary>
        /// Row counterpart of getCurrentColumn; the local named col holds a row index.
        /// </summary>
        private int getCurrentRow(double   posY) {
            int col = -1;
            double drange = 0.0;
            List<double> rowsActualHeight = calcRowsActualHeight();
            for (int i = 0; i < rowsActualHeight.Count; i++) {
                drange += rowsActualHeight[i];
                if (posY < drange) {
                    col = i;
                    break;
                }
            }
            return col;
        }

        /// <summary>
        /// Moves the panel by how far the pointer moved since LastDragPosition and clamps at 0.
        /// Example: Left 40, position.X 30 and LastDragPosition.X 50 gives Left 20.
        /// </summary>
        private void setPanelPosition(DragPanel panel, Point position) {
            double x = Canvas.GetLeft(panel) + position.X - panel.LastDragPosition.X;
            double y = Canvas.GetTop(panel) + position.Y - panel.LastDragPosition.Y;
            Canvas.SetLeft(panel, Math.Max(0, x));
            Canvas.SetTop(panel, Math.Max(0, y));
        }

        /// <summary>
        /// True when the pointer, in the target's coordinates, is less than 20 px from its right
        /// edge on either side; e.g. width 200 and x 185 gives 15, so true.
        /// </summary>
        private bool isInsertAfterColPoint(MouseEventArgs e,DragPanel targetPanel) {
            double width = targetPanel.ActualWidth;
            Point clickpos = e.GetPosition(targetPanel);
            double offset = Math.Abs(clickpos.X-width);
            if (offset < 20) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same test against the bottom edge with a 10 px band; e.g. height 80 and y 75 gives 5, so
        /// true.
        /// </summary>
        private bool isInsertAfterRowPoint(MouseEventArgs e, DragPanel targetPanel) {
            double height = targetPanel.ActualHeight;
            Point clickpos = e.GetPosition(targetPanel);
            double offset = Math.Abs(clickpos.Y - height);
            if (  offset< 10) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// on expand panel,return explit panel
        /// </summary>
        /// <param name="targetPosition"></param>
        /// <returns></returns>
        private DragPanel getPointPanel(Point targetPosition) {
            // Any point outside the rendered cells, or outside the model's row and column counts,
            // gives null.
            int col = this.getCurrentColumn(targetPosition.X);
            int row = this.getCurrentRow(targetPosition.Y);
            if (col < 0 || col >= panelGrid.ColumnCount || row < 0 || row >= panelGrid.RowCount) {
                return null;
            }
            // MatrixPanel is indexed [row][col]; an Expand cell belongs to a spanning panel, so
            // its SpanSource is returned instead.
            DragPanel panel = panelGrid.MatrixPanel[row][col];
            if (panel.Type == panelType.Expand) {
                return panel.SpanSource;
            }
            return panel;
        }

        /// <summary>
        /// remove blank column and row and then calc span and index.
        /// </summary>
        private void removeBlankColumnAndRow() {
            // The model is built first so indices are current before blank columns and then blank
            // rows are deleted; callers rebuild again afterwards.
            adjustPanel.buildGrid();
            adjustPanel.delBlankColumn();
            adjustPanel.delBlankRow();
        }
        /// <summary>
        /// Each span handler grows or shrinks the sender by one, rebuilds through refreshGrid and
        /// raises GridAreaChangeEvent.
        /// </summary>
        internal void panel_colSpanAdding(object sender, EventArgs e) {
            DragPanel panel = sender as DragPanel;
            adjustPanel.inflatePanelInColumns(panel, panel.ColumnSpan + 1);
            this.refreshGrid();
            sendGridAreaChangeEvent();
        }
        private void panel_colSpanDeling(object sender, EventArgs e) {
            DragPanel panel = sender as DragPanel;           
            adjustPanel.deflatePanelInColumns(panel, panel.ColumnSpan + -1);
            this.refreshGrid();
            sendGridAreaChangeEvent();
        }
        private void panel_rowSpanAdding(object sender, EventArgs e) {
            DragPanel panel = sender as DragPanel;
            adjustPanel.inflatePannelInRows(panel, panel.RowSpan+ 1);
            this.refreshGrid();
            sendGridAreaChangeEvent();
        }
        private void panel_rowSpanDeling(object sender, EventArgs e) {
            DragPanel panel = sender as DragPanel;
            adjustPanel.deflatePannelInRows(panel, panel.RowSpan - 1);
            this.refreshGrid();
            sendGridAreaChangeEvent();
        }

        /// <summary>
        /// e.Length is the panel's requested total height. For a panel spanning several rows, the
        /// rows before its last keep their heights and the last row takes the rest, with 10 as a
        /// floor. Example: rows [50,40], span 2, Length 120 gives a last row of 70; Length 30 gives
        /// 10.
        /// </summary>
        void panel_RowHeigthEvent(object sender, SideLengthEventArgs e) {

            DragPanel panel = sender as DragPanel;
            int rowSpan = panel.RowSpan;
            if (rowSpan > 1) {
                int lastRow = panel.RowIndex + panel.RowSpan - 1;
                double remainIpart = 0;
                for (int i = panel.RowIndex; i < lastRow; i++) {
                    remainIpart += panelGrid.RowsHeight[i];
                }
                double lastHeight = e.Length - remainIpart;
                if (lastHeight <= 0) { lastHeight = 10.0; }
                this.setRowHeight(lastRow, lastHeight);
            } else {
                this.setRowHeight(panel.RowIndex, e.Length);
            }

        }
        /// <summary>
        /// Column counterpart of the row handler, with a floor of 20. Example: columns [100,60],
        /// span 2, Length 180 gives a last column of 80.
        /// </summary>
        void panel_ColumnWidthEvent(object sender, SideLengthEventArgs e) {
            DragPanel panel = sender as DragPanel;
            int colSpan = panel.ColumnSpan;
            if (colSpan > 1) {
                int lastCol = panel.ColumnIndex + panel.ColumnSpan - 1;
                double remainIpart = 0;
                for (int i = panel.ColumnIndex; i < lastCol; i++) {
                    remainIpart += panelGrid.ColumnsWidth[i];
                }
                double lastWidth = e.Length - remainIpart;
                if (lastWidth <= 0) { lastWidth = 20.0; }
                this.setColumnWidth(lastCol, lastWidth);
            } else {
                this.setColumnWidth(panel.ColumnIndex, e.Length);
            }
        }

        /// <summary>
        /// Only forwards the change as GridAreaChangeEvent.
        /// </summary>
        void panel_RowHeigthChangedEvent(object sender, EventArgs e) {           
            sendGridAreaChangeEvent();
        }

        void panel_ColumnWidthChangedEvent(object sender, EventArgs e) {            
            sendGridAreaChangeEvent();
        }
        #endregion
        #region public functions
        /// <summary>
        /// The index is passed straight to adjustPanel; the grid is then resized through
        /// ReSizeGrid, without a full remap.
        /// </summary>
        public void setColumnWidth(int index, double width) {
            adjustPanel.setColumnWidth(index, width);
            map.ReSizeGrid(panelGrid);
        }

        public void setRowHeight(int index, double height) {
            adjustPanel.setRowHeight(index,height);
            map.ReSizeGrid(adjustPanel.Grid);
        }
        /// <summary>
        /// These lists go into the PanelGrid when the template is applied; a call after that has
        /// no effect.
        /// </summary>
        public void InitGridWidthAndHeight(List<double> columnsWidth, List<double> rowsHeight) {
            _columnsWidth = columnsWidth;
            _rowsHeight = rowsHeight;
        }

        /// <summary>
        /// The panel takes the control's EditState and gets its handlers attached, then the grid is
        /// rebuilt and the new size reported.
        /// </summary>
        public void AddPanel(DragPanel panel,bool resetColumnPosition) {
            panel.EditState = EditState;
            adjustPanel.addPanel(panel,resetColumnPosition);          
            subscribePannelEvent(panel);
            refreshGrid();
            sendGridAreaChangeEvent();
        }

        /// <summary>
        /// Returns false for an unknown UID or when adjustPanel refuses the deletion; only a
        /// successful delete triggers a rebuild and the size event.
        /// </summary>
        public bool DelPanel(String UID) {
            DragPanel panel = this.adjustPanel.matchUIDPanel(UID);
            if (panel == null) { return false; }
            if (this.adjustPanel.delPanel(panel)) {
                refreshGrid();
                sendGridAreaChangeEvent();
                return true;
            }
            return false;
        }

        /// <summary>
        /// The layout is serialized by adjustPanel; LoadInfo feeds such a string back, then
        /// rebuilds and reports the new size.
        /// </summary>
        public string SaveInfo() {
            return this.adjustPanel.saveInfo();
        }

        public void LoadInfo(string infoString) {
            this.adjustPanel.loadInfo(infoString);           
            refreshGrid();
            sendGridAreaChangeEvent();
        }

        public DragPanel getPanelByUID(String UID) {
            return this.adjustPanel.matchUIDPanel(UID);
        }

        public bool EditState {
            get { return _editState; }
            // Before the template is applied (panelGrid null) the value is only stored for
            // OnApplyTemplate. Afterwards handlers are attached or detached for all panels, the
            // flag is pushed to each panel, and the grid is rebuilt.
            set {
                _editState = value;
                if (panelGrid != null) {
                    if (_editState == false) {
                        foreach (DragPanel p in this.adjustPanel.Grid.AllPanels) {
                            unsubscribePanelEvent(p);
                        }
                    } else {
                        foreach (DragPanel p in this.adjustPanel.Grid.AllPanels) {
                            subscribePannelEvent(p);
                        }
                    }
                    foreach (DragPanel p in this.adjustPanel.Grid.AllPanels) {
                        p.EditState = _editState;
                    }
                    refreshGrid();
                }
                
            }
        }

        /// <summary>
        /// Edit mode is on by default.
        /// </summary>
        private bool _editState = true;

        /// <summary>
        /// Calls removeCell on each explicit panel, then empties grid, which also drops the
        /// placeholder if it is shown.
        /// </summary>
        public void Clear() {
            foreach (DragPanel p in panelGrid.ExplictPanels) {
                p.removeCell();
            }
            grid.Children.Clear();
        }


        /// <summary>
        /// Looks right of the current panel in its row, nearest column first, then scans later rows
        /// from their lowest column. Only panels whose cell is writeable count; returns null when
        /// none is found.
        /// </summary>
        public DragPanel GetNextPanel(string UID) {
            DragPanel current = this.adjustPanel.matchUIDPanel(UID);
            if (current == null) {
                return null;
            }
            IEnumerable<DragPanel> panels1;
            IEnumerable<DragPanel> panels2;
            panels1 = panelGrid.ExplictPanels.Where(p => (p.RowIndex == current.RowIndex && p.ColumnIndex > current.ColumnIndex && isWriteable(p)));
            panels2 = panels1.OrderBy(p => p.ColumnIndex);
            if (panels2.Count() > 0) {
                return panels2.First();
            }
            for (int row = (current.RowIndex + 1); row < panelGrid.RowCount; row++) {
                panels1 = panelGrid.ExplictPanels.Where(p => (p.RowIndex == row &&  isWriteable(p)));
                panels2 = panels1.OrderBy(p => p.ColumnIndex);
                if (panels2.Count() > 0) {
                    return panels2.First();
                }
            }
            return null;
        }

        /// <summary>
        /// The panel's cellElement must be a TendGridCell; a cell is writeable when it has an
        /// owning column that is not read-only.
        /// </summary>
        private bool isWriteable(DragPanel findPanel) {
            TendGridCell cell = findPanel.cellElement as TendGridCell;
            if (cell.OwningColumn != null && !cell.OwningColumn.IsReadOnly) {
                return true;
            }
            return false;
        }

        public DragPanel GetPreviousPanel(string UID) {
            DragPanel current = this.adjustPanel.matchUIDPanel(UID);
            if (current == null) {
                return null;
            }
            return GetPreviousPanel(current);
        }


        /// <summary>
        /// Mirror of GetNextPanel: nearest writeable panel to the left, then the rightmost
        /// writeable panel of each earlier row.
        /// </summary>
        private DragPanel GetPreviousPanel(DragPanel current) {
            IEnumerable<DragPanel> panels1;
            IEnumerable<DragPanel> panels2;
            panels1 = panelGrid.ExplictPanels.Where(p => (p.RowIndex == current.RowIndex && p.ColumnIndex < current.ColumnIndex && isWriteable(p)));
            panels2 = panels1.OrderByDescending(p => p.ColumnIndex);
            if (panels2.Count() > 0) {
                return panels2.First();
            }
            for (int row = (current.RowIndex - 1); row >= 0; row--) {
                panels1 = panelGrid.ExplictPanels.Where(p => (p.RowIndex == row  && isWriteable(p)));
                panels2 = panels1.OrderByDescending(p => p.ColumnIndex);
                if (panels2.Count() > 0) {
                    return panels2.First();
                }
            }
            return null;
        }

        public DragPanel GetLeftPanel(string UID) {
            DragPanel current = this.adjustPanel.matchUIDPanel(UID);
            if (current == null) {
                return null;
            }
            return GetLeftPanel(current);
        }
        /// <summary>
        /// Neighbour lookups ignore writeability and match only explicit panels whose RowIndex
        /// equals the current one, so a panel spanning down from an earlier row is not found.
        /// </summary>
        private DragPanel GetLeftPanel(DragPanel current) {
            IEnumerable<DragPanel> panels1 = panelGrid.ExplictPanels.Where(p => (p.RowIndex == current.RowIndex && p.ColumnIndex < current.ColumnIndex));
            IEnumerable<DragPanel> panels2 = panels1.OrderByDescending(p => p.ColumnIndex);
            if (panels2.Count() > 0) {
                return panels2.First();
            }
            return null;
        }

        public DragPanel GetRightPanel(string UID) {
            DragPanel current = this.adjustPanel.matchUIDPanel(UID);
            if (current == null) {
                return null;
            }
            return GetRightPanel(current);
        }
        private DragPanel GetRightPanel(DragPanel current) {
            IEnumerable<DragPanel> panels1 = panelGrid.ExplictPanels.Where(p => (p.RowIndex == current.RowIndex && p.ColumnIndex > current.ColumnIndex ));
            IEnumerable<DragPanel> panels2 = panels1.OrderBy(p => p.ColumnIndex);
            if (panels2.Count() > 0) {
                return panels2.First();
            }
            return null;
        }

        public DragPanel GetUpperPanel(string UID) {
            DragPanel current = this.adjustPanel.matchUIDPanel(UID);
            if (current == null) {
                return null;
            }
            return GetUpperPanel(current);
        }
        /// <summary>
        /// Nearest explicit panel above whose ColumnIndex equals the current one; GetLowerPanel
        /// finds the nearest below the same way.
        /// </summary>
        private DragPanel GetUpperPanel(DragPanel current) {

            IEnumerable<DragPanel> panels1 = panelGrid.ExplictPanels.Where(p => (p.ColumnIndex == current.ColumnIndex  && p.RowIndex < current.RowIndex));
            IEnumerable<DragPanel> panels2 = panels1.OrderByDescending(p => p.RowIndex);
            if (panels2.Count() > 0) {
                return panels2.First();
            }
            return null;
        }

        public DragPanel GetLowerPanel(string UID) {
            DragPanel current = this.adjustPanel.matchUIDPanel(UID);
            if (current == null) {
                return null;
            }
            return GetLowerPanel(current);
        }
        private DragPanel GetLowerPanel(DragPanel current) {
            IEnumerable<DragPanel> panels1 = panelGrid.ExplictPanels.Where(p => (p.ColumnIndex == current.ColumnIndex && p.RowIndex > current.RowIndex ));
            IEnumerable<DragPanel> panels2 = panels1.OrderBy(p => p.RowIndex);
            if (panels2.Count() > 0) {
                return panels2.First();
            }
            return null;
        }

        /// <summary>
        /// Each per-panel setter returns silently when no panel matches the UID.
        /// </summary>
        public void setHeaderPos(TitlePosition titlePos, String UID) {
            DragPanel panel = getPanelByUID(UID);
            if (panel == null) {
                return;
            }
            panel.TitlePos = titlePos;
        }

        public void setHeaderTextStyle(Style style, String UID) {
            DragPanel panel = getPanelByUID(UID);
            if (panel == null) {
                return;
            }
            panel.HeaderTextStyle = style;
        }

        public void setHeaderBorderStyle(Style style, String UID) {
            DragPanel panel = getPanelByUID(UID);
            if (panel == null) {
                return;
            }
            panel.HeaderBorderStyle = style;
        }

        public void setCellBorderStyle(Style style, String UID) {
            DragPanel panel = getPanelByUID(UID);
            if (panel == null) {
                return;
            }
            panel.CellBorderStyle = style;
        }

        /// <summary>
        /// The setAll methods apply one setting to every explicit panel through procExplictPanels.
        /// </summary>
        public void setAllCellBorderStyle(Style style) {
          procPanel proc=   new procPanel((p)=> {
                                                    p.CellBorderStyle=style;
                                                    });
          procExplictPanels(proc);
        }

        public void setAllHeaderBorderStyle(Style style) {
            procPanel proc = new procPanel((p) => {p.HeaderBorderStyle = style;});
            procExplictPanels(proc);
        }

        public void setAllHeaderTextStyle(Style style) {
            procPanel proc = new procPanel((p) => { p.HeaderTextStyle = style; });
            procExplictPanels(proc);
        }

        /// <summary>
        /// The width is applied as a fixed pixel GridLength to each panel's VertSplitterWidth.
        /// </summary>
        public void setAllHeaderWidth(double width) {
            procPanel proc =new procPanel((p) => { p.VertSplitterWidth = new GridLength(width); });
            procExplictPanels(proc);
        }
        public void setAllHeaderPos(TitlePosition titlePos) {
            procPanel proc = new procPanel((p) => { p.TitlePos = titlePos; });
            procExplictPanels(proc);
        }
        #region private functions
        /// <summary>
        /// Callback type for procExplictPanels.
        /// </summary>
        private delegate void procPanel(DragPanel p);
        private void procExplictPanels(procPanel proc) {
            foreach (DragPanel p in panelGrid.ExplictPanels) {
                proc(p);
            }
        }
        #endregion
        #endregion
        #region properties
        /// <summary>
        /// Read only in OnApplyTemplate, so a value set after the template is applied does not
        /// change the grid background.
        /// </summary>
        public SolidColorBrush GridBrush {
            get { return _gridBrush; }
            set { _gridBrush = value; }
        }

        private SolidColorBrush _gridBrush=new SolidColorBrush(Colors.Transparent);
        #endregion

        /// <summary>
        /// Takes the lowest row and the lowest column separately and returns the MatrixPanel cell
        /// at that pair without mapping to SpanSource. With explicit panels at (0,1) and (1,0), for
        /// example, it returns the cell at (0,0).
        /// </summary>
        public DragPanel getFirstPanel() {
            if (panelGrid.ExplictPanels.Count() == 0) {
                return null;
            }
            int row = panelGrid.ExplictPanels.Min(p => p.RowIndex);
            int col = panelGrid.ExplictPanels.Min(p => p.ColumnIndex);
            if (panelGrid.MatrixPanel.Count() > 0) {         
                return panelGrid.MatrixPanel[row][col];
            }
            return null;
        }


    }
}
