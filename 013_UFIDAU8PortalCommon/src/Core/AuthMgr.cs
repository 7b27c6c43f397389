/*
 * Process-wide registry of sub-product ids, reached through the lazily created getLoader instance.
 * Ids are added freely, but removal asks the Licencehandle delegate first. Clear applies that
 * check to every held id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UFIDA.U8.Portal.Framework;
namespace UFIDA.U8.Portal.Common.Core
{
    /// <summary>
    /// Returns true to let AuthMgr drop the id carried in args.
    /// </summary>
    public delegate bool LicenceHandleDelegate(AuthArgs args);

    public class AuthArgs : EventArgs
    {
        public AuthArgs(object subid)
        {
            m_subid = subid;
        }

        public bool Cancel;

        private object m_subid = string.Empty;
        public object SubId
        {
            get { return m_subid; }
        }
    }

    public sealed class AuthMgr :IAuthMgr
    {
        LicenceHandleDelegate licencehandle = null;
        Dictionary<object, object> m_coll = new Dictionary<object, object>();
        private AuthMgr()
        {
        }
        private static AuthMgr loader = null;
        public static AuthMgr getLoader()
        {
            if(loader==null)
            {
                loader = new AuthMgr();
            }
            return loader;
        }

        public LicenceHandleDelegate Licencehandle
        {
            get { return licencehandle; }
            set { licencehandle = value; }
        }        

        public bool Add(object subid)
        {
            if (!m_coll.ContainsKey(subid))
            {
                m_coll.Add(subid, subid);
                return true;
            }
            return false;
        }
        public bool Remove(object subid, LicenceHandleDelegate dele)
        {
            // The handler passed here replaces the stored one and stays in place for later Remove
            // and Clear calls.
            Licencehandle = dele;
            return Remove(subid);
        }
        public bool Remove(object subid)
        {
            // With no handler set, this reports success and leaves the id in the collection.
            if (Licencehandle == null)
            {
                return true;
            }
            AuthArgs args = new AuthArgs(subid);
            bool b = Licencehandle(args);
            // The handler's answer is returned even when the id was never held.
            if (b && m_coll.ContainsKey(subid))
            {
                m_coll.Remove(subid);
            }
            return b; 
        }

        public bool Clear(LicenceHandleDelegate dele)
        {
            Licencehandle = dele;
            return Clear();
        }
        public bool Clear()
        {
            bool b = true;
            // Iterates over a copy, because Remove deletes from m_coll during the loop. Every id
            // is tried: if the handler refuses B among A, B and C, then A and C are removed, B
            // stays and the result is false.
            foreach (var v in new List<object>(m_coll.Values))
            {
                bool b1 = Remove(v);
                if (!b1)
                {
                    b = b1;
                }
            }
            return b;
        }
        public ICollection Itmes
        {
            get { return m_coll.Values; }
        }
    }
}
