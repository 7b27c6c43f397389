/*
 * Closes the NE tabs in the hosting web page after a period with no user activity. When AddNETab
 * opens the first NE tab, a one-minute DispatcherTimer is created, unless the limit is 0. Each
 * tick adds one to the idle count, and ResetNoOperatCount zeroes that count while the current sub
 * id is NE. The limit comes from the page script getAutoCloseTime. When the idle count reaches it,
 * closeNETab is invoked in the page; a true result raises LogoutSubProductEventHandler and stops
 * the timer. Closing the last tab with RemoveNETab also stops the timer.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Threading;
using UFIDA.U8.Portal.Common.Utils;

namespace UFIDA.U8.Portal.Common.Core
{
    public class AutoLogout4NE
    {
        private static AutoLogout4NE loader = null;
        /// <summary>
        /// 当前操作的产品代码
        /// </summary>
        private string currentSubId = "";
        /// <summary>
        /// 是否自动退出的标识,如果是自动退出，则关闭网报标签页时不需要再给提示，否则关闭时需要给提示
        /// </summary>
        public bool AutoLogoutFlag = false;
        /// <summary>
        /// 注销时间
        /// </summary>
        private int AutoLogoutTime = 1;
        /// <summary>
        /// 用户无任何操作时间
        /// </summary>
        private int noOperatCount = 0;
        /// <summary>
        /// 网报打开的页签个数
        /// </summary>
        private int NETabCount = 0;
        /// <summary>
        /// Created anew by each StartTimer that reads a nonzero limit, and set to null by
        /// StopTimer.
        /// </summary>
        private DispatcherTimer timer;
        /// <summary>
        /// The page's parent window object. It is looked up on the first Invoke and kept for all
        /// later calls.
        /// </summary>
        private static ScriptObject parent;

        public event LogoutSubProduct LogoutSubProductEventHandler;

        private AutoLogout4NE()
        {
        }
        public static AutoLogout4NE Instant
        {
            get
            {
                if (loader == null)
                {
                    loader = new AutoLogout4NE();
                }
                return loader;
            }
        }
        /// <summary>
        /// 重置无任何操作时间
        /// </summary>
        public void ResetNoOperatCount()
        {
            DBG.DbgTrace("自动注销-----------begin ResetNoOperatCount");
            // Activity counts only while the current sub id is NE, compared without regard to
            // case. Restarting the timer moves the next tick a full minute away.
            if (!string.IsNullOrEmpty(currentSubId) && currentSubId.ToUpper() == "NE")
            {
                noOperatCount = 0;
                if (timer != null)
                {
                    DBG.DbgTrace("自动注销-----------begin 重置计时器");
                    timer.Stop();
                    timer.Start();
                    DBG.DbgTrace("自动注销-----------end 重置计时器");
                }
            }
            DBG.DbgTrace("自动注销-----------end ResetNoOperatCount");
        }
        /// <summary>
        /// 设置当前操作的产品代码
        /// </summary>
        public void SetCurrentSubId(string menuId)
        {
            // For example, "NE0010" gives "NE" and "MENU00001" gives an empty sub id.
            currentSubId = GetSubIdByMenuId(menuId);
        }
        /// <summary>
        /// 增加网报标签的数量
        /// </summary>
        public void AddNETab()
        {
            NETabCount++;
            // Only the first tab starts the timer; later tabs just raise the count.
            if (NETabCount == 1)//如果是第一个页签则启动计时器
            {
                DBG.DbgTrace("自动注销-----------begin 启动计时器");
                AutoLogoutFlag = false;
                StartTimer();
                DBG.DbgTrace("自动注销-----------end 启动计时器");
            }
        }
        /// <summary>
        /// 减少网报标签的数量
        /// </summary>
        public void RemoveNETab()
        {
            NETabCount--;
            if (NETabCount == 0)//如果页签全关了，则关闭定时器
            {

                DBG.DbgTrace("自动注销-----------begin 停止计时器");
                StopTimer();
                DBG.DbgTrace("自动注销-----------end 停止计时器");

            }
        }

        #region 计时器处理
        internal void StartTimer()
        {
            // The limit is read again on every start. A limit of 0 creates no timer. A limit of -1
            // means a failed read; it still starts the timer and the read is retried on each tick.
            AutoLogoutTime = GetAutoLogoutTime();

            if (AutoLogoutTime == 0)
            {
                return;
            }

            timer = new DispatcherTimer();
            // One tick per minute makes AutoLogoutTime and noOperatCount counts of minutes. With a
            // limit of 30, the close runs on the 30th tick after the last reset.
            timer.Interval = new TimeSpan(0, 0, 1, 0, 0);
            timer.Tick += new System.EventHandler(timer_Tick);

            timer.Start();
        }
        internal void StopTimer()
        {
            if (timer != null)
            {
                timer.Stop();
                timer = null;
            }

            // Stopping also clears the tab count, the idle count and the sub id, so the next
            // AddNETab starts from a fresh state.
            NETabCount = 0;
            noOperatCount = 0;
            currentSubId = "";
        }

        void timer_Tick(object sender, System.EventArgs e)
        {
            try
            {

                noOperatCount++;
                DBG.DbgTrace("自动注销-----------计时noOperatCount：" + noOperatCount);
                if (AutoLogoutTime == (-1))
                {
                    AutoLogoutTime = GetAutoLogoutTime();

                }
                // A value of -1 or 0 never closes the tabs, so a failed read or a disabled
                // setting keeps them open.
                if (AutoLogoutTime > 0 && noOperatCount >= AutoLogoutTime && NETabCount > 0)
                {
                    DBG.DbgTrace("自动注销---------------- begin 执行注销");
                    bool re = CloseNETab();
                    DBG.DbgTrace("自动注销----------------  关闭页签结果：" + re.ToString());
                    if (re)
                    {
                        StopTimer();
                    }
                    else
                    {
                        // A refused close restarts the idle count, so the next attempt waits a
                        // full period; with a limit of 30, that is another 30 ticks.
                        noOperatCount = 0;
                    }
                    DBG.DbgTrace("自动注销---------------- end 执行注销");
                }
            }
            catch (Exception ex)
            {
                // Errors are traced and swallowed, so the tick handler never throws into the
                // dispatcher.
                DBG.DbgTrace("网报自动注销异常：" + string.Format("{0} \nt堆栈信息：{1}", ex.Message, ex.StackTrace));
            }
        }
        #endregion
        #region 更具menuId获取subId
        /// <summary>转换xxx001这样格式的ID还是MENU00001的老格式要求，否则返回空值
        /// </summary>
        string GetSubIdByMenuId(string menuID)
        {
            string strReturn = string.Empty;

            if (string.IsNullOrEmpty(menuID))
                return (strReturn);

            // The two-character prefix keeps the input's case, so "ne001" gives "ne";
            // ResetNoOperatCount upper-cases it when it compares. A one-character id throws
            // ArgumentOutOfRangeException here.
            strReturn = menuID.Substring(0, 2);
            if (strReturn.ToUpper() == "PF" || strReturn.ToUpper() == "NE" || strReturn.ToUpper() == "UA")
                return (strReturn);

            return (string.Empty);
        }
        #endregion
        #region 获取注销时间
        /// <summary>
        /// 获取注销时间
        /// </summary>
        private int GetAutoLogoutTime()
        {
            // A null script result leaves 0, which disables the timer. A non-numeric value or a
            // script error returns -1. For "30" the result is 30.
            int re = 0;
            try
            {
                object rValue = Invoke("getAutoCloseTime");
                if (rValue != null)
                {
                    re = int.Parse(rValue.ToString());
                }
            }
            catch (System.Exception)
            {
                return -1;
            }
            return re;
        }
        #endregion

        #region 调用H5方法
        /// <summary>
        /// 调用H5方法
        /// </summary>
        public static object Invoke(string function, params object[] args)
        {

            try
            {
                if (parent == null)
                {
                    // The lookup runs only while the cache is empty. An exception from the lookup
                    // or from the script call is rethrown to the caller.
                    parent = HtmlPage.Window.GetProperty("parent") as ScriptObject;
                }
                return parent.Invoke(function, args);
                

            }
            catch (System.Exception e)
            {
                throw e;
            }
        } 
        #endregion

        #region 调用H5方法关闭网报标签
        private bool CloseNETab()
        {
            bool re = false;
            // AutoLogoutFlag is true only while closeNETab runs, which is the span in which the
            // page is closing tabs automatically.
            AutoLogoutFlag = true;
            object rValue = Invoke("closeNETab", "");
            // A null result counts as a refused close. A true result also raises
            // LogoutSubProductEventHandler with empty EventArgs.
            if (rValue != null)
            {
                re = (bool)rValue;
                if (re && LogoutSubProductEventHandler != null)
                {
                    EventArgs args = new EventArgs();
                    LogoutSubProductEventHandler(this, args); 
                }
            }
            AutoLogoutFlag = false;
            return re;
        }
        #endregion

        private void LogoutNE()
        {
            //注销网报的登录信息;
            //因前面已经确认退出权限,这里的认证一定通过.
            //不需要在判断结果. 
            AuthMgr auth = AuthMgr.getLoader();
            auth.Remove("NE");
        }
    }
}
