/*
 * Raises Click and DoubleClick for a FrameworkElement from its MouseLeftButtonDown events, and
 * counts two presses as a double click when they come less than m_DoubleClickInterval apart. In
 * normal mode each press outside the interval raises Click at once, so a double click gives Click
 * and then DoubleClick. With IsSpecial set, Click is delayed by a DispatcherTimer that holds the
 * last press's sender and args, and a second press inside the interval stops the timer so only
 * DoubleClick is raised.
 */
using System;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Threading;

namespace UFIDA.U8.Portal.Common.Utils
{
    /// <summary>
    /// 双击事件帮助类
    /// </summary>
    public class DoubleClickHelper
    {
        /// <summary>
        /// 200 * 10000 ticks of 100 ns each is 200 ms; it serves both as the timer interval and as
        /// the limit on the gap between presses.
        /// </summary>
        const Int64 m_DoubleClickInterval = 200 * 10000;

        public event EventHandler<MouseButtonEventArgs> DoubleClick;
        public event EventHandler<MouseButtonEventArgs> Click;
        DispatcherTimer m_Timer;

        private FrameworkElement m_Element;

        private FrameworkElement Element
        {
            get { return m_Element; }
            set
            {
                // Null and repeated assignments are ignored, so the handler is subscribed only
                // once per element.
                if ((null == value) || (value == m_Element))
                {
                    return;
                }

                m_Element = value;

                m_Element.MouseLeftButtonDown += new MouseButtonEventHandler(OnMouseLeftButtonDown);
            }
        }

        private Boolean m_IsSpecial;
        public Boolean IsSpecial
        {
            get { return m_IsSpecial; }
            set
            {
                m_IsSpecial = value;

                if (IsSpecial)
                {
                    // The timer exists only once IsSpecial has been set to true, which the
                    // constructor does before any press can arrive.
                    m_Timer = new DispatcherTimer();

                    m_Timer.Interval = TimeSpan.FromTicks(m_DoubleClickInterval);

                    m_Timer.Tick += new EventHandler(m_Timer_Tick);
                }
            }
        }
        /// <summary>
        /// This starts at 0, so the first press always falls outside the interval.
        /// </summary>
        private Int64 m_DoubleClickTicks;

        public DoubleClickHelper(FrameworkElement Element)
            : this(Element, false)
        { }

        public DoubleClickHelper(FrameworkElement Element, Boolean IsSpecial)
        {
            this.Element = Element;

            this.IsSpecial = IsSpecial;
        }

        /// <summary>
        /// These hold the latest press so the timer tick can raise Click with it.
        /// </summary>
        private Object Temp_Sender;
        private MouseButtonEventArgs Temp_EventArgs;

        private void m_Timer_Tick(object sender, EventArgs e)
        {
            RaiseSingleClick(Temp_Sender, Temp_EventArgs);
            // Stopping after one tick means Click is raised once per pending press.
            m_Timer.Stop();
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (IsSpecial)
            {
                Temp_Sender = sender;
                Temp_EventArgs = e;

                m_Timer.Start();
            }

            DateTime Now = DateTime.Now;

            // In normal mode, presses at 0, 150 and 300 ms give Click, DoubleClick, DoubleClick,
            // because every press, the second of a pair included, becomes the new reference time.
            if ((Now.Ticks - m_DoubleClickTicks) < m_DoubleClickInterval)
            {
                if (IsSpecial)
                {
                    m_Timer.Stop();
                }

                RaiseDoubleClick(sender, e);
            }
            else
            {
                if (!IsSpecial)
                {
                    RaiseSingleClick(sender, e);
                }
            }

            // The time is taken again after the handlers have run, not reused from Now.
            m_DoubleClickTicks = DateTime.Now.Ticks;
        }

        private void RaiseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (null != DoubleClick)
            {
                DoubleClick(sender, e);
            }
        }

        private void RaiseSingleClick(object sender, MouseButtonEventArgs e)
        {
            if (null != Click)
            {
                Click(sender, e);
            }
        }
    }
}
