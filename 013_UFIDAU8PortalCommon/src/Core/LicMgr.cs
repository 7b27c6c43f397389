/*
 * Maps each sub id to an ILicEntry created on first use. ILicEntry calls the internal Fire methods
 * when its first key arrives or its last key leaves, and the result decides whether that change
 * goes ahead. Both events keep their handlers in private delegates through explicit add and remove
 * accessors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
namespace UFIDA.U8.Portal.Common.Core
{
    public delegate void LicHandleDelegate(LicArgs args);

    public class LicArgs : EventArgs
    {
        public LicArgs(ILicMgr source, ILicEntry entry)
        {
            this.source = source;
            this.entry = entry;
        }
        private ILicMgr source;

        public ILicMgr Source
        {
            get { return source; }
        }
        private ILicEntry entry;

        public ILicEntry Entry
        {
            get { return entry; }
        }
        /// <summary>
        /// A handler sets this to true to refuse the change. All handlers share one args object, so
        /// the last value written decides.
        /// </summary>
        public bool Cancel;
    }


    public class LicMgr : ILicMgr
    {
        public LicMgr()
        {
        }
        Dictionary<object, object> liccolls = new Dictionary<object, object>();
        #region ILicMgr Members        
        public ICollection Entries
        {
            get { return liccolls.Values; }
        }
        #endregion
        LicHandleDelegate registerHandler;
        public event LicHandleDelegate RegisterHandler
        {
            add { registerHandler += value; }
            remove { registerHandler -= value; }
        }
        LicHandleDelegate deRegisterHandler;
        public event LicHandleDelegate DeRegisterHandler
        {
            add { deRegisterHandler += value; }
            remove { deRegisterHandler -= value; }
        }
        #region ILicMgr Members

        internal bool FireRegisterHandlerEvent(ILicEntry entry)
        {
            LicArgs e = new LicArgs(this, entry);
            if (registerHandler != null)
            {
                registerHandler(e);
                return !e.Cancel;
            }
            // With no handler attached, the change is allowed.
            return true;
        }
        internal bool FireDeRegisterHandlerEvent(ILicEntry entry)
        {
            LicArgs e = new LicArgs(this, entry);
            if (deRegisterHandler != null)
            {
                deRegisterHandler(e);
                return !e.Cancel;
            }
            return true;
        }
        /// <summary>
        /// The entry is stored before its Add runs and stays even when that Add is refused. A
        /// refused Add("NE", w1) still leaves an "NE" entry with Count 0.
        /// </summary>
        public bool Add(object subid, object key)
        {
            ILicEntry entry = null;
            if (liccolls.ContainsKey(subid))
            {
                entry = liccolls[subid] as ILicEntry;
            }
            else
            {
                entry = new ILicEntry(subid, string.Empty, this);
                liccolls.Add(subid, entry);
            }
            return entry.Add(key);

        }
        public bool Remove(object key)
        {
            // Only the first entry holding the key is asked, and its answer is returned. A key
            // that no entry holds returns true.
            foreach (ILicEntry entry in Entries)
            {
                if (entry.Contains(key))
                {
                    return entry.Remove(key);
                }
            }
            return true;
        }
        public bool RemoveAll(object subid)
        {
            return true;
        }
        #endregion

        #region ILicMgr Members


        public ILicEntry GetItem(object subid)
        {
            // An unknown sub id gives null.
            if (liccolls.ContainsKey(subid))
            {
                return liccolls[subid] as ILicEntry;
            }
            return null;
        }

        #endregion
    }
}
