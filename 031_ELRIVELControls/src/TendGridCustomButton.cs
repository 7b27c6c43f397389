/*
 * Text box with a drop-down button: clicking the button opens a popup that hosts a caller-supplied
 * InnerControl, placed below the control or above it when the window lacks room. OnApplyTemplate
 * takes the template parts, copies Text into the text box and builds the popup content. That
 * content is a full-window transparent overlay canvas plus the inner control; a click on the
 * overlay closes the popup. Text flows back into the Text dependency property on every edit.
 * PopupClosed, MouseClickEvent, TextboxLostFocus and AllLoaded report what happens to whoever
 * subscribed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace ELRIVEL.Controls
{
    public class TendGridCustomButton : ContentControl
    {
        #region var
        protected TextBox _textbox;
        protected Button _btnCustom;
        protected Popup _codePopup;
        private FrameworkElement _root;
        #endregion

        #region Event
        internal event EventHandler TextboxLostFocus;
        internal event EventHandler MouseClickEvent;
        internal event EventHandler<EventArgs> PopupClosed;
        #endregion

        #region Property
        /// <summary>
        /// Reads false until the template has supplied a popup. Setting true goes through
        /// OpenPopup, so it also positions the popup, focuses the text box and raises
        /// MouseClickEvent.
        /// </summary>
        internal bool IsOpen
        {
            get
            {
                if (_codePopup == null)
                {
                    return false;
                }
                return _codePopup.IsOpen;
            }
            set
            {
                if (value)
                {
                    OpenPopup();
                }
                else
                {
                    _codePopup.IsOpen = false;
                }
            }
        }
        public string Text
        {
            get
            {
                return (string)GetValue(TextProperty);
            }
            set
            {
                SetValue(TextProperty, value);
            }
        }
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TendGridCustomButton),
            new PropertyMetadata(OnTextPropertyChanged));
        /// <summary>
        /// Before the template is applied _textbox is still null, so the value is only stored;
        /// OnApplyTemplate copies it into the box later. A null new value is shown as an empty
        /// string.
        /// </summary>
        private static void OnTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // 外部设置文本
            TendGridCustomButton _tendGridCustomButton = d as TendGridCustomButton;
            TextBox _tb = _tendGridCustomButton._textbox;

            if (_tb != null)
            {
                _tb.Text = e.NewValue as string ?? "";
            }
        }
        public TextBox InputTextBox
        {
            get
            {
                return _textbox;
            }
        }
        /// <summary>
        /// Read only in OnApplyTemplate, so it must be set before the template is applied to
        /// replace the default triangle.
        /// </summary>
        public Shape ButtonGraph { get; set; }
        public Visibility ButtonVisibility
        {
            get
            {
                return (Visibility)GetValue(ButtonVisibilityProperty);
            }
            set
            {
                SetValue(ButtonVisibilityProperty, value);
            }
        }
        /// <summary>
        /// Defaults to Visible.
        /// </summary>
        public static readonly DependencyProperty ButtonVisibilityProperty = DependencyProperty.Register("ButtonVisibility", typeof(Visibility), typeof(TendGridCustomButton),
            new PropertyMetadata(Visibility.Visible));

        #endregion

        #region 

        public TendGridCustomButton()
        {
            // Makes WPF look up the default style, and so the template with the Root, InputBox,
            // CustomButton and Popup parts, by this type.
            this.DefaultStyleKey = typeof(TendGridCustomButton);

            // Default button glyph: a filled black triangle 6 units wide and 3 high with its point
            // down, used when ButtonGraph is null.
            polygon = new Polygon();
            PointCollection p = new PointCollection();
            p.Add(new Point(0, 0));
            p.Add(new Point(6, 0));
            p.Add(new Point(3, 3));
            polygon.Points = p;
            polygon.Fill = new SolidColorBrush(Colors.Black);

            KeyDown += new KeyEventHandler(TendGridCustomButton_KeyDown);
        }
        #endregion

        #region
        private void TendGridCustomButton_KeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Forces IsOpen back to false before raising PopupClosed, so listeners see the popup as
        /// closed.
        /// </summary>
        void _codePopup_Closed(object sender, EventArgs e)
        {
            _codePopup.IsOpen = false;
            OnClosePopup();
        }
        /// <summary>
        /// Detaches the overlay canvas from the popup and the glyph from the button. A WPF element
        /// can have only one logical parent, so these elements can then be placed elsewhere.
        /// </summary>
        internal void ClearVariable()
        {
            _codePopup.Child = null;
            _btnCustom.Content = null;
        }
        internal void OnClosePopup()
        {
            EventArgs e = new EventArgs();
            if (PopupClosed != null)
            {
                PopupClosed(this, e);
            }
        }

        /// <summary>
        /// The template must provide InputBox, CustomButton and Popup, because they are used
        /// without a null check. Root may be missing, but then SetPopUpPosition does nothing.
        /// </summary>
        public override void OnApplyTemplate()
        {
            //得到Root
            _root = this.GetTemplateChild("Root") as Grid;
            //得到输入框
            _textbox = this.GetTemplateChild("InputBox") as TextBox;

            _textbox.KeyDown += _textbox_KeyDown;
            // Every edit is copied into the Text property, which keeps the binding source in step
            // with what the user types.
            _textbox.TextChanged += new TextChangedEventHandler(_textbox_TextChanged);

            _textbox.LostFocus += (object sender, RoutedEventArgs e) =>
            {
                if (TextboxLostFocus != null)
                {
                    TextboxLostFocus(this, null);
                }
            };

            // Pushes any Text set before the template existed into the new text box.
            if (Text != null)
            {
                _textbox.Text = Text;
            }
            //得到按钮
            _btnCustom = this.GetTemplateChild("CustomButton") as Button;
            if (_btnCustom != null)
            {
                // Removing the handler before adding it keeps a single subscription when the
                // template is applied more than once.
                _btnCustom.Click -= new RoutedEventHandler(_btnCustom_Click);
                _btnCustom.Click += new RoutedEventHandler(_btnCustom_Click);
            }
            //新建一个三角形作为按钮
            (_btnCustom as ContentControl).Content = ((ButtonGraph == null) ? polygon : ButtonGraph);
            _codePopup = this.GetTemplateChild("Popup") as Popup;
            //当Popup关闭的时候
            _codePopup.Closed += new EventHandler(_codePopup_Closed);

            //在画布的最外面添加一个Canvas ,不显示Popup
            if (_outsideCanvas != null)
            {
                // Empties the previous overlay so the inner control is released from it before it
                // is added to the new canvas.
                _outsideCanvas.Children.Clear();
            }
            _outsideCanvas = new Canvas();
            _outsidePopupCanvas = new Canvas();
            // A fully transparent brush, unlike a null background, still takes hit tests, so the
            // overlay catches clicks across the whole area it covers.
            _outsidePopupCanvas.Background = new SolidColorBrush(Color.FromArgb(0, 255, 255, 255));
            _outsidePopupCanvas.MouseLeftButtonDown += new MouseButtonEventHandler(_outsidePopupCanvas_MouseLeftButtonDown);
            _outsideCanvas.Children.Add(_outsidePopupCanvas);
            //如果自身容器不为空,初始化Popup
            if (_innerControl != null)
            {
                _outsideCanvas.Children.Add(_innerControl);
                _innerControl.LostFocus -= new RoutedEventHandler(_innerControl_LostFocus);
                _innerControl.LostFocus += new RoutedEventHandler(_innerControl_LostFocus);
            }
            //Popup显示的容器_outsideCanvas
            _codePopup.Child = _outsideCanvas;

            // Raised last, once the text box, button and popup content are all wired up.
            if (AllLoaded != null)
            {
                AllLoaded(this, new EventArgs());
            }
        }
        #endregion

        #region Event
        private void _textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            Text = _textbox.Text;
        }

        public event EventHandler AllLoaded;
        private void _innerControl_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Any click that lands on the overlay rather than on the inner control closes the popup.
        /// </summary>
        private void _outsidePopupCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _codePopup.IsOpen = false;
        }

        protected virtual void _textbox_KeyDown(object sender, KeyEventArgs e)
        {
        }
        #endregion

        #region pubVar

        internal double cellHeight
        {
            get { return _cellheight; }
            set { _cellheight = value; }
        }

        private Canvas _outsideCanvas;
        #endregion


        #region private variable
        private Polygon polygon;
        private Canvas _outsidePopupCanvas;
        private FrameworkElement _innerControl;
        private double _cellheight;
        #endregion

        #region Property
        /// <summary>
        /// Null values are ignored, so the inner control can be replaced but not removed. If the
        /// popup already exists, the overlay is rebuilt here around the new control. Otherwise
        /// OnApplyTemplate builds it.
        /// </summary>
        public FrameworkElement InnerControl
        {
            get
            {
                return _innerControl;
            }
            set
            {
                if (value != null)
                {
                    _innerControl = value;
                    _innerControl.SizeChanged -= new SizeChangedEventHandler(_innerControl_SizeChanged);
                    _innerControl.SizeChanged += new SizeChangedEventHandler(_innerControl_SizeChanged);
                    if (_codePopup != null)
                    {
                        if (_outsideCanvas != null)
                        {
                            _outsideCanvas.Children.Clear();
                        }
                        _outsideCanvas = new Canvas();
                        _outsidePopupCanvas = new Canvas();
                        _outsidePopupCanvas.Background = new SolidColorBrush(Color.FromArgb(0, 255, 255, 255));
                        _outsidePopupCanvas.MouseLeftButtonDown += new MouseButtonEventHandler(_outsidePopupCanvas_MouseLeftButtonDown);
                        _outsideCanvas.Children.Add(_outsidePopupCanvas);

                        _outsideCanvas.Children.Add(_innerControl);
                        _innerControl.LostFocus -= new RoutedEventHandler(_innerControl_LostFocus);
                        _innerControl.LostFocus += new RoutedEventHandler(_innerControl_LostFocus);
                        _codePopup.Child = _outsideCanvas;
                    }
                }
            }
        }

        /// <summary>
        /// Places the popup again whenever the inner control's size changes, because its height
        /// decides whether it fits below the control.
        /// </summary>
        private void _innerControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetPopUpPosition();
        }
        #endregion

        #region pub
        private void _btnCustom_Click(object sender, RoutedEventArgs e)
        {
            OpenPopup();
        }
        /// <summary>
        /// Opens the popup before positioning it, then moves focus to the text box and raises
        /// MouseClickEvent.
        /// </summary>
        internal void OpenPopup()
        {
            _codePopup.IsOpen = true;
            SetPopUpPosition();
            _textbox.Focus();

            if (MouseClickEvent != null)
            {
                MouseClickEvent(this, new EventArgs());
            }
        }

        private void GetCurrentPoint()
        {
            MatrixTransform matrixTransform = null;
            try
            {
                matrixTransform = TransformToVisual(this.GetRootVisual()) as MatrixTransform;
            }
            catch
            {
            }
            if (matrixTransform == null)
            {
                return;
            }
            double x = matrixTransform.Matrix.OffsetX;
            double y = matrixTransform.Matrix.OffsetY;
            MessageBox.Show(x.ToString());
        }
        /// <summary>
        /// Does nothing when there is no popup or it is already closed.
        /// </summary>
        internal void ClosePopup()
        {
            if (_codePopup != null)
            {
                if (_codePopup.IsOpen)
                {
                    _codePopup.IsOpen = false;
                }
                else
                {
                    return;
                }
            }
        }
        /// <summary>
        /// Needs an inner control, a main window and the Root part. It returns without changes if
        /// any of them is missing.
        /// </summary>
        private void SetPopUpPosition()
        {
            if (InnerControl != null)
            {
                if (Application.Current != null && Application.Current.MainWindow != null)
                {
                    double hostHeight = Application.Current.MainWindow.ActualHeight;
                    double hostWidth = Application.Current.MainWindow.ActualWidth;
                    double innerControlHeigth = InnerControl.ActualHeight;
                    double thisHeight = ActualHeight;
                    if (_root != null)
                    {
                        // Maps the unit points (0,0), (1,0) and (0,1) from Root into the root
                        // visual, which recovers the origin and axis vectors of Root's overall
                        // transform.
                        GeneralTransform holdTransform = _root.TransformToVisual(this.GetRootVisual());
                        if (holdTransform != null)
                        {
                            Point relativePoint = new Point(0, 0);
                            Point relativePoint1 = new Point(1, 0);
                            Point relativePoint2 = new Point(0, 1);

                            Point absolutePoint = holdTransform.Transform(relativePoint);
                            Point absolutePoint1 = holdTransform.Transform(relativePoint1);
                            Point absolutePoint2 = holdTransform.Transform(relativePoint2);
                            double x1 = absolutePoint.X;
                            double y1 = absolutePoint.Y;
                            double newX1 = x1;
                            // Example: Root at y1 = 500, this control 24 high, inner control 200
                            // high, window 600 high. Below would need 524 + 200 = 724 > 600, so
                            // newY1 becomes 300 and the control's top is set to -200, directly
                            // above.
                            double newY1 = y1 + thisHeight;
                            if (hostHeight < newY1 + innerControlHeigth)
                            {
                                newY1 = y1 - innerControlHeigth;
                            }
                            _codePopup.HorizontalOffset = 0;
                            _codePopup.VerticalOffset = 0;
                            _outsidePopupCanvas.Width = hostWidth;
                            _outsidePopupCanvas.Height = hostHeight;
                            InnerControl.HorizontalAlignment = HorizontalAlignment.Left;
                            InnerControl.VerticalAlignment = VerticalAlignment.Top;
                            // Canvas positions are relative to Root's origin, so left is always 0
                            // and top is either the control's height or minus the inner control's
                            // height.
                            Canvas.SetLeft(InnerControl, newX1 - x1);
                            Canvas.SetTop(InnerControl, newY1 - y1);

                            // Rebuilds Root's transform from the mapped points and inverts it for
                            // the overlay. The window-sized overlay then starts at the root
                            // visual's origin instead of at this control, and covers the whole
                            // window.
                            Matrix newMatrix = Matrix.Identity;
                            newMatrix.M11 = (absolutePoint1.X - absolutePoint.X);
                            newMatrix.M12 = (absolutePoint1.Y - absolutePoint.Y);
                            newMatrix.M21 = (absolutePoint2.X - absolutePoint.X);
                            newMatrix.M22 = (absolutePoint2.Y - absolutePoint.Y);
                            newMatrix.OffsetX = absolutePoint.X;
                            newMatrix.OffsetY = absolutePoint.Y;
                            MatrixTransform matrixTransform = new MatrixTransform();
                            InvertMatrix(ref newMatrix);
                            matrixTransform.Matrix = newMatrix;
                            _outsidePopupCanvas.RenderTransform = matrixTransform;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inverts a 2D affine matrix in WPF's row-vector form. Example: scale 2 with offset
        /// (10,20) gives det 4, scale 0.5 and offset (-5,-10), so (10,20) maps back to (0,0). It
        /// returns false and leaves the matrix unchanged when the determinant is 0. The caller
        /// ignores that result, and the original transform is then applied.
        /// </summary>
        private static bool InvertMatrix(ref Matrix matrix)
        {
            double det = matrix.M11 * matrix.M22 - matrix.M12 * matrix.M21;
            if (det == 0)
            {
                return false;
            }
            Matrix invMat = matrix;
            matrix.M11 = invMat.M22 / det;
            matrix.M12 = -1 * invMat.M12 / det;
            matrix.M21 = -1 * invMat.M21 / det;
            matrix.M22 = invMat.M11 / det;
            matrix.OffsetX = (invMat.OffsetY * invMat.M21 - invMat.OffsetX * invMat.M22) / det;
            matrix.OffsetY = (invMat.OffsetX * invMat.M12 - invMat.OffsetY * invMat.M11) / det;

            return true;
        }
        #endregion
    }
}
