/*
 * Turns left-button releases on one WPF element into Click and DoubleClick events by timing each
 * release against the previous one. A press only sets a flag. The release handler compares the
 * elapsed ticks with a 300 ms window, raises the events, then records the time and clears the
 * flag. By default, a release outside the window raises Click at once. With IsSpecial on, each
 * release starts a DispatcherTimer, and Click is raised only if no second release stops it within
 * the window, so a double click is not preceded by a single click.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace ELRIVEL.Controls
{
    /// <summary>
    /// 双击左键
    /// </summary>
    public class DoubleClickHelper
    {
        /// <summary>
        /// 双击之间间隔时间
        /// </summary>
        private const long m_DoubleClickInterval = 30 * 10000 * 10;

        public event EventHandler<MouseButtonEventArgs> DoubleClick;

        public event EventHandler<MouseButtonEventArgs> Click;

        private FrameworkElement m_Element;

        private FrameworkElement Element
        {
            set
            {
                // Handlers are added with handledEventsToo set to true, so presses and releases on
                // child elements that already marked the event handled still reach this helper.
                if (value != null && m_Element != value)
                {
                    m_Element = value;
                    //下面是微软原始代码是m_Element.MouseLeftButtonDown，这样无法捕捉表格内部对象触发的MouseLeftButtonDown，
                    //将这两个事件改为路由事件，这样任何对象触发的MouseLeftButtonDown或MouseLeftButtonUp事件均可触发
                    m_Element.AddHandler(FrameworkElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(
                    m_Element_MouseLeftButtonDown), true);
                    m_Element.AddHandler(FrameworkElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(
                       OnMouseLeftButtonUp), true);
                }
            }
            get { return m_Element; }
        }
        /// <summary>
        /// 记录MouseLeftButtonDown事件的状态。true表示该状态的出现代表一次单击
        /// </summary>
        bool _isMouseLeftButtonDown = false;
        /// <summary>
        /// A release with no press before it on this element raises no DoubleClick and, in the
        /// default mode, no immediate Click.
        /// </summary>
        void m_Element_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _isMouseLeftButtonDown = true;
        }
        /// <summary>
        /// 双击时间间隔上一次鼠标左键按下的时间
        /// </summary>
        private long m_DoubleClickTicks = 0;
        bool m_IsSpecial = false;
        public bool IsSpecial
        {
            get { return m_IsSpecial; }
            set
            {
                m_IsSpecial = value;
                // Setting this to true builds a new timer; when it fires, it raises Click with the
                // sender and arguments saved by the last release and then stops itself.
                if (IsSpecial)
                {
                    m_Timer = new DispatcherTimer();
                    m_Timer.Interval = TimeSpan.FromTicks(m_DoubleClickInterval);
                    m_Timer.Tick += (s, e) =>
                    {
                        RaiseSingleClick(Temp_Sender, Temp_EventArgs);
                        m_Timer.Stop();
                    };
                }
            }
        }
        /// <summary>
        /// 构造
        /// </summary>
        public DoubleClickHelper(FrameworkElement Element)
            : this(Element, false)
        {
        }
        /// <summary>
        /// 必须在IsMouseOver==true事件路线内使用
        /// </summary>
        public DoubleClickHelper(FrameworkElement Element, bool IsSpecial)
        {
            this.Element = Element;
            this.IsSpecial = IsSpecial;
        }
        /// <summary>
        /// 目的：避免第一次MouseUp立刻出发单击事件，不符合我们双击等待的需求
        /// </summary>
        private DispatcherTimer m_Timer = null;
        /// <summary>
        /// 目的：避免第一次MouseUp立刻出发单击事件，不符合我们双击等待的需求
        /// </summary>
        private object Temp_Sender = null;
        /// <summary>
        /// 目的：避免第一次MouseUp立刻出发单击事件，不符合我们双击等待的需求
        /// </summary>
        private MouseButtonEventArgs Temp_EventArgs = null;
        /// <summary>
        /// 左键鼠标Up事件处理
        /// 捕获双击与单击事件
        /// </summary>
        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (IsSpecial)
            {
                Temp_Sender = sender;
                Temp_EventArgs = e;
                m_Timer.Start();
            }
            DateTime d = DateTime.Now;
            // The window is 3,000,000 ticks of 100 ns, that is 300 ms. Releases at 0 and 200 ms
            // differ by 2,000,000 ticks, so the second one is a double click. Because the stored
            // time starts at 0, the first release never is.
            if (d.Ticks - m_DoubleClickTicks < m_DoubleClickInterval)
            {
                if (IsSpecial)
                {
                    m_Timer.Stop();
                }
                if (_isMouseLeftButtonDown)     //如果没有执行MouseLeftButtonDown事件就执行了Up事件，这配置单个单击的，不响应双机事件。
                    RaiseDoubleClick(sender, e);
            }
            else if (!IsSpecial && _isMouseLeftButtonDown)
            {
                RaiseSingleClick(sender, e);
            }
            // Every release becomes the new reference point, so a third release within 300 ms of
            // the second is compared with the second one.
            m_DoubleClickTicks = DateTime.Now.Ticks;
            _isMouseLeftButtonDown = false;      //置未按下的状态。避免在没有先执行MouseDown事件的情况下调用。
        }

        private void RaiseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (DoubleClick != null)
                DoubleClick(sender, e);
        }
        private void RaiseSingleClick(object sender, MouseButtonEventArgs e)
        {
            if (Click != null)
                Click(sender, e);
        }
    }
}
