/*
 * Tracks the keys registered under one sub id and counts them. Adding the first key asks the
 * owning LicMgr's RegisterHandler event. Removing the last key asks DeRegisterHandler. A handler
 * that sets Cancel refuses the change, and the keys stay as they were.
 */
using System.Collections.Generic;
namespace UFIDA.U8.Portal.Common.Core
{
    public class ILicEntry
    {
        public ILicEntry(object key, string descript, LicMgr mgr)
        {
            this.key = key;
            this.descript = descript;
            this.mgr = mgr;
        }
        private object key;

        public object Key
        {
            get { return key; }
        }
        string descript = string.Empty;

        public string Descript
        {
            get { return descript; }
            set { descript = value; }
        }
        private LicMgr mgr;
        /// <summary>
        /// Moves in step with dependwindows, so a count of 0 means no keys. The Count property
        /// reads the dictionary itself.
        /// </summary>
        private int count = 0;
        /// <summary>
        /// 产品注册次数
        /// </summary>
        public int Count
        {
            get
            {
                return dependwindows.Count;
            }
        }
        /// <summary>
        /// 判断对象是否注册过
        /// </summary>
        public bool Contains(object key)
        {
            return dependwindows.ContainsKey(key);
        }
        Dictionary<object, object> dependwindows = new Dictionary<object, object>();
        /// <summary>
        /// 产品注册对象
        /// </summary>
        /// <param name="key">对象Key</param>
        /// <returns>注册是否成功</returns>
        public bool Add(object key)
        {

            // The event handlers run while this lock is held.
            lock (this)
            {
                // A key that is already present returns false and fires no event.
                if (!dependwindows.ContainsKey(key))
                {
                    bool b = true;
                    // Example: Add(w1) on an empty entry fires RegisterHandler. If it is refused,
                    // w1 is not stored, so the next Add fires the event again. A later Add(w2)
                    // fires nothing.
                    if (count + 1 == 1)
                    {
                        //第一次，则需要进行检查是否允许进行启动认证产品
                        b = mgr.FireRegisterHandlerEvent(this);
                    }
                    if (b)
                    {
                        dependwindows.Add(key, key);
                        count++;
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 产品取消注册产品
        /// </summary>
        /// <param name="key">对象Key</param>
        /// <returns>取消注册结果</returns>
        public bool Remove(object key)
        {
            lock (this)
            {
                // An unknown key returns false. Removing the last key fires DeRegisterHandler, and
                // a refusal keeps that key.
                if (dependwindows.ContainsKey(key))
                {
                    bool b = true;
                    if (count - 1 == 0)
                    {
                        b = mgr.FireDeRegisterHandlerEvent(this);
                    }

                    if (b)
                    {
                        dependwindows.Remove(key);
                        count--;
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Exposes the live dictionary to the assembly, not a copy.
        /// </summary>
        internal Dictionary<object, object> KeyColl
        {
            get { return dependwindows; }
        }
    }

}
