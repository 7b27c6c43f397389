/*
 * Periodically unloads cached resource packages that have gone unaccessed for a configured number
 * of hours. The constructor reads the day element of the configuration node: its over attribute
 * sets the age limit in hours (default 5), and each wake element's at attribute adds an HH:MM
 * wake-up time. Run arms a one-shot timer for the nearest upcoming wake-up. When the timer fires,
 * Collect unloads stale loaded packages and Run arms the next wake-up. Stop sets a flag, disposes
 * the timer and clears the wake-up list, after which Run, the callback and Collect all return at
 * once.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
namespace SelsaRo.U8.Framework.Resource
{
    /// <summary>
    /// One parsed wake-up time; only values with Hour 0 to 23 and Minute 0 to 59 are ever stored.
    /// </summary>
    [ComVisible(false)]
    public class WakeupInfo
    {
        public int Hour = 0;

        public int Minute = 0;
    }
    /// <summary>
    /// 过期垃圾资源扫描器
    /// 扫描方式：
    /// 根据xml节点Resource-</next>-</garbagesCollect>节点的配置信息判断具体的扫描时间
    /// </summary>
    [ComVisible(false)]
    public class GarbagesCollector
    {
        
        /// <summary>
        /// The same list the cache owner uses. Collection locks it on its SyncRoot but never adds
        /// or removes entries.
        /// </summary>
        private IList _resCache;

        /// <summary>
        /// The private constructor runs first, so the timer already exists, unarmed, before the
        /// configuration is read.
        /// </summary>
        public GarbagesCollector(IList resCache)
            : this()
        {
            _resCache = resCache;
            InitGarbagesCollectStrategy();
        }

        private GarbagesCollector()
        {
            TimerCallback tcb = new TimerCallback(GarbagesCollect_Elapsed);
            // A due time of Infinite creates the timer disarmed; only Run gives it a due time.
            _garbagesCollectTimer = new Timer(tcb, null, Timeout.Infinite, 0);
        }

        private Timer _garbagesCollectTimer;
        private bool _stoped = false;
        private readonly object _stopLock = new object();
        /// <summary>
        /// Age limit in hours: a loaded package whose last access is at least this old is unloaded.
        /// </summary>
        private int _overHours = 5;
        /// <summary>
        /// Holds WakeupInfo objects in configuration order, and the interval helpers cast each one
        /// back.
        /// </summary>
        private List<Object> _wakeCollsForDay = new List<object>();

        private void InitGarbagesCollectStrategy() {
            XElement node = ResSrvCommon.GetGarbagesCollectNode();
            if (node != null)
            {
                XElement dayEle = node.Element("day");
                if (dayEle != null && dayEle.Attribute("over") != null)
                {
                    //以小时单位作为资源逾期时间
                    try
                    {
                        // A non-numeric value is ignored, and the default of 5 hours stays.
                        _overHours = int.Parse(dayEle.Attribute("over").Value);
                    }
                    catch { }

                }
                // Without a day element no wake-ups are read, so Run never arms the timer.
                if (dayEle == null)
                {
                    return;
                }
                //读取“at”节点
                var atElems = from w in dayEle.Elements("wake")
                              select w.Attribute("at");

                if (atElems != null)
                {
                    foreach (var dt in atElems)
                    {
                        string atDtStr = dt.Value;
                        if (atDtStr != null && atDtStr.Length > 0)
                        {
                            // Example: "23:30" gives Hour 23 and Minute 30. "7" has one cell and
                            // is skipped, and "25:00" parses but fails the range check and is
                            // dropped.
                            string[] cells = atDtStr.Split(new char[] { ':' });
                            if (cells.Length >= 2)
                            {
                                try
                                {
                                    WakeupInfo wakeup = new WakeupInfo();
                                    wakeup.Hour = int.Parse(cells[0]);
                                    wakeup.Minute = int.Parse(cells[1]);
                                    if (wakeup.Hour >= 0 && wakeup.Hour <= 23 && wakeup.Minute >= 0 && wakeup.Minute <= 59)
                                    {
                                        try
                                        {
                                            _wakeCollsForDay.Add(wakeup);
                                        }
                                        catch { }

                                    }
                                }
                                catch { }
                            }
                        }
                    }
                }

            }
        }
        /// <summary>
        /// 运行
        /// </summary>
        public void Run()
        {
            if (_stoped)
            {
                return;
            }
            //资源检查
            if (_resCache != null && _resCache.Count > 0 )
            {
                // Reached only with a non-empty cache; with an empty cache no wake-up is armed,
                // and collection stops until Run is called again. This is the lock Stop holds
                // while it disposes the timer, so the flag is checked again inside it.
                lock (_stopLock)
                {
                    if (!_stoped && _wakeCollsForDay != null && _wakeCollsForDay.Count > 0)
                    {
                        // Minutes from now to the next wake-up; a non-positive result leaves the
                        // timer unchanged.
                        int minInterval = GetMinInterval();
                        if (minInterval > 0)
                        {
                            // The callback fires once after minInterval minutes. It stops the timer
                            // and calls Run again, which arms the next wake-up.
                            _garbagesCollectTimer.Change(minInterval * 60000, Timeout.Infinite);
                        }
                    }
                }
                
            }
            
        }

        /// <summary>
        /// Example with wake-ups at 02:00 and 13:30: at 10:00 GetInterval finds 13:30, 210 minutes
        /// ahead. At 14:00 no wake-up is left today, so the result is (24-14)*60 + 120 - 0 = 720
        /// minutes, which reaches 02:00 tomorrow.
        /// </summary>
        private int GetMinInterval()
        {
            DateTime currentDt = System.DateTime.Now;
            int interval=GetInterval(currentDt);
            if (interval < 0)
            {//跨天
                int intervalCross = -1;
                int nextMinMinute = GetMinMinute();
                
                // During hour 0 the minute of the hour equals the minute of the day. Example: at
                // 00:10 with a single wake-up at 00:05, 5 - 10 is negative and GetMinMinute(10)
                // finds nothing ahead, so the result is 24*60 + 5 - 10 = 1435 minutes.
                if (currentDt.Hour == 0)
                {
                    intervalCross = nextMinMinute - currentDt.Minute;
                    if (intervalCross <= 0)
                    {//时间节点没有过0点
                        intervalCross=GetMinMinute(currentDt.Minute);
                        if (intervalCross <= 0)
                        {
                            intervalCross = (24 - currentDt.Hour) * 60  +nextMinMinute - currentDt.Minute;
                        }

                    }
                }
                else
                {
                    intervalCross = (24 - currentDt.Hour) * 60 + nextMinMinute - currentDt.Minute;
                }
                return intervalCross;
            }
            return interval;
        }


        /// <summary>
        /// Smallest positive gap in minutes between now and any wake-up later today, or -1 if every
        /// wake-up is at or before the current minute. A wake-up at the current minute does not
        /// count.
        /// </summary>
        private int GetInterval(DateTime currentDt)
        {
            int interval = -1;
            foreach (object wakeupObj in _wakeCollsForDay)
            {
                WakeupInfo wakeupInfo = wakeupObj as WakeupInfo;
                int currentMinute = currentDt.Hour * 60 + currentDt.Minute;
                int nextMinute = wakeupInfo.Hour * 60 + wakeupInfo.Minute;
                int sum = nextMinute - currentMinute;
                if (sum > 0)
                {
                    if (interval < 0)
                    {
                        interval = sum;
                        continue;
                    }
                    else
                    {
                        if (sum < interval)
                        {
                            interval = sum;
                        }
                    }

                }
            }
            return interval;
        }

        /// <summary>
        /// Earliest wake-up as minutes after midnight, or -1 when there are none; it gives the
        /// first wake-up of the next day.
        /// </summary>
        private int GetMinMinute()
        {
            int minMinute = -1;
            foreach (object wakeupObj in _wakeCollsForDay)
            {
                WakeupInfo wakeupInfo = wakeupObj as WakeupInfo;
                int nextMinute = wakeupInfo.Hour * 60 + wakeupInfo.Minute;
                if (minMinute < 0)
                {
                    minMinute = nextMinute;
                    continue;
                }
                else
                {
                    if (nextMinute < minMinute)
                    {
                        minMinute = nextMinute;
                    }
                }
            }
            return minMinute;
        }

        /// <summary>
        /// Like GetInterval, but measured against a bare minute count rather than an hour and
        /// minute.
        /// </summary>
        private int GetMinMinute(int minute)
        {
            int minMinute = -1;
            foreach (object wakeupObj in _wakeCollsForDay)
            {
                WakeupInfo wakeupInfo = wakeupObj as WakeupInfo;
                int nextMinute = wakeupInfo.Hour * 60 + wakeupInfo.Minute;
                int sum = nextMinute - minute;
                if (sum > 0)
                {
                    if (minMinute < 0)
                    {
                        minMinute = sum;
                        continue;
                    }
                    else
                    {
                        if (sum < minMinute)
                        {
                            minMinute = sum;
                        }
                    }

                }
            }
            return minMinute;
        }

        /// <summary>
        /// Runs on a thread-pool thread. Because the timer is one-shot, Run arms it again only
        /// after Collect has finished, so a slow collection delays the next wake-up instead of
        /// overlapping it.
        /// </summary>
        private void GarbagesCollect_Elapsed(object state)
        {
            if (_stoped)
            {
                return;
            }
            //回收垃圾资源
            Collect();
            
            //再次启动
            Run();

        }

        private void Collect()
        {
            if (_stoped)
            {
                return;
            }
            //资源检查
            if (_resCache != null && _resCache.Count > 0)
            {
                // The logged count covers every cached entry, not only the stale ones.
                ResSrvCommon.WriteResLog("需要回收的垃圾包" + _resCache.Count.ToString() + "条");
                try
                {
                    lock (_resCache.SyncRoot)
                    {
                        foreach (object resPkg in _resCache)
                        {
                            ResourcePackage pkg = resPkg as ResourcePackage;
                            // Packages that are already unloaded are skipped, and AccessTimeLamp
                            // is compared with the local clock. Example: with _overHours at 5, a
                            // package last accessed at 08:00 is unloaded by a run at 13:00 or
                            // later.
                            if (pkg != null && pkg.IsLoaded)
                            {
                                TimeSpan timeSpan = DateTime.Now - pkg.AccessTimeLamp;
                                if (timeSpan.TotalHours >= _overHours)
                                {
                                    pkg.AsyncUnLoad();
                                }
                            }
                        }

                    }
                }
                catch (Exception e)
                {
                    // A failure is logged, and the remaining packages in this pass are skipped.
                    ResSrvCommon.WriteResLog(e.Message + e.StackTrace);
                }
            }
        }

        /// <summary>
        /// 停止
        /// </summary>
        public void Stop()
        {
            try
            {
                lock (_stopLock)
                {
                    _stoped = true;
                    // The timer is disarmed before Dispose. A callback already running sees
                    // _stoped at its next check and returns.
                    _garbagesCollectTimer.Change(Timeout.Infinite, 0);
                    _garbagesCollectTimer.Dispose();
                    _wakeCollsForDay.Clear();
                }
            }
            catch (Exception e)
            {
                string logmsg = "停止垃圾回收策略失败!" + e.Message + e.StackTrace;
                ResSrvCommon.WriteResLog(logmsg);
            }

        }
    }
}
