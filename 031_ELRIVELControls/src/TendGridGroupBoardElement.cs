/*
 * Draggable chip for one grouping column, showing its header and a remove button from its
 * template. Clicking remove asks the Groups of OwnerGrid to drop the group with this element's
 * ColumnKey. Pressing the left mouse button captures the mouse and records the cursor position
 * relative to OwnerGrid, and releasing the button frees the capture. Hovering over the body panel
 * shows the remove button at 0.7 opacity, and leaving the panel hides it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ELRIVEL.Controls
{
    public class TendGridGroupBoardElement : ContentControl
    {
        private bool _dragging = false;
        private TextBlock _txtName;
        private int _index;
        private string _header;
        private Point _cursorPosition;
        internal TendGrid OwnerGrid { get; set; }
        /// <summary>
        /// Setting the index also sets the margin: the top margin is 5 times the index and the
        /// right margin is 5, so index 2 gives a top margin of 10.
        /// </summary>
        internal int Index
        {
            get
            {
                return _index;
            }
            set
            {
                _index = value;
                this.Margin = new Thickness(0, 5 * _index, 5, 0);
            }
        }
        internal string Header
        {
            get
            {
                return _header;
            }
            set
            {
                _header = value;
                // Before the template is applied, only the field is set; OnApplyTemplate copies
                // the stored header into the text block later.
                if (_txtName != null)
                {
                    _txtName.Text = value;
                }
            }
        }
        internal string ColumnKey { get; set; }


        internal TendGridGroupBoardElement()
        {
            // The field is set directly, so the margin from the Index setter is not applied for
            // this starting value.
            _index = -1;
            _dragging = true;
            this.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            this.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            // Removal and cursor positions work against whatever grid OwnerGrid holds, so the
            // owning grid is expected to be assigned after construction.
            OwnerGrid = new TendGrid();
            this.DefaultStyleKey = typeof(TendGridGroupBoardElement);
            this.MouseLeftButtonDown += new MouseButtonEventHandler(TendGridGroupBoardElement_MouseLeftButtonDown);
            this.MouseLeftButtonUp += new MouseButtonEventHandler(TendGridGroupBoardElement_MouseLeftButtonUp);
            this.MouseMove += new MouseEventHandler(TendGridGroupBoardElement_MouseMove);
        }

        void TendGridGroupBoardElement_MouseMove(object sender, MouseEventArgs e)
        {
            if (_dragging)
            {
                Point currentPoint = e.GetPosition(OwnerGrid);
                double x, y;
                x = currentPoint.X;
                x = _cursorPosition.X;
                y = e.GetPosition(OwnerGrid).Y;
                y = _cursorPosition.Y;
            }
        }

        void TendGridGroupBoardElement_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ReleaseMouseCapture();
            _dragging = false;
        }

        void TendGridGroupBoardElement_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CaptureMouse();
            _cursorPosition = e.GetPosition(OwnerGrid);
            _dragging = true;

        }

        void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            RemoveGroupInternal();
        }

        /// <summary>
        /// Acts on the Groups of OwnerGrid at call time, matching on ColumnKey.
        /// </summary>
        internal void RemoveGroupInternal()
        {
            TendGridGroups groups = OwnerGrid.Groups;
            groups.RemoveByColumnKey(ColumnKey);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The template must provide parts named ColumnName, BodyElement and btnRemove; the
            // wiring below uses them without null checks.
            _txtName = GetTemplateChild("ColumnName") as TextBlock;
            if (_header != null)
            {
                _txtName.Text = _header;
            }
            StackPanel panel = GetTemplateChild("BodyElement") as StackPanel;
            Button btnRemove = GetTemplateChild("btnRemove") as Button;
            // Hover is tracked on the body panel rather than on the button, so moving onto the
            // chip reveals the button.
            panel.MouseEnter += new MouseEventHandler(btn_MouseEnter);
            panel.MouseLeave += new MouseEventHandler(btn_MouseLeave);
            btnRemove.Click += new RoutedEventHandler(btnRemove_Click);
        }

        void btn_MouseLeave(object sender, MouseEventArgs e)
        {
            Button btnRemove = GetTemplateChild("btnRemove") as Button;
            btnRemove.Opacity = 0.0;
        }

        void btn_MouseEnter(object sender, MouseEventArgs e)
        {
            Button btnRemove = GetTemplateChild("btnRemove") as Button;
            btnRemove.Opacity = 0.7;
        }
    }
}
