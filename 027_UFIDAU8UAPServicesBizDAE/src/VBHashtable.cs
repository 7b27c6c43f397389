/*
 * Wraps Dictionary<object, object> so that string keys are lowercased before every add, read,
 * write, removal and key test, which makes string lookups case-insensitive; other key types are
 * used as given. Keys and Values return new VBArrayList snapshots, not live views. For example,
 * after table["Name"] = 1, table["NAME"] returns 1 and Keys holds "name".
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UFIDA.U8.UAP.Services.BizDAE
{
    #region VBHashtable
    [CollectionDataContract()]
    public class VBHashtable : Dictionary<object, object>, IVBHashtable
    {
        public object this[object key]
        {
            get
            {
                return _GetValue(key);
            }
            set
            {
                _SetValue(key, value);
            }
        }

        public int Count
        {
            get
            {
                return base.Count;
            }
        }

        public VBArrayList Keys
        {
            get
            {
                VBArrayList alRtn = new VBArrayList();
                alRtn.AddRange(base.Keys);
                return alRtn;
            }
        }

        public VBArrayList Values
        {
            get
            {
                VBArrayList alRtn = new VBArrayList();
                alRtn.AddRange(base.Values);
                return alRtn;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public VBHashtable()
        {

        }

        public void Add(object key, object val)
        {
            if (key is string)
            {
                key = ((string)key).ToLower();
            }
            // A key already present after lowering throws ArgumentException; the indexer setter
            // overwrites instead.
            base.Add(key, val);
        }

        public void Remove(object key)
        {
            if (key is string)
            {
                key = ((string)key).ToLower();
            }
            base.Remove(key);
        }

        public void Clear()
        {
            base.Clear();
        }

        public bool Contains(object key)
        {
            return ContainsKey(key);
        }

        public bool ContainsKey(object key)
        {
            if (key is string)
            {
                key = ((string)key).ToLower();
            }

            return base.ContainsKey(key);
        }

        /// <summary>
        /// Values are compared as stored, with no change of case.
        /// </summary>
        public bool ContainsValue(object val)
        {
            return base.ContainsValue(val);
        }

        private Object _GetValue(Object key)
        {
            if (key is string)
            {
                key = ((string)key).ToLower();
            }

            // A missing key throws KeyNotFoundException rather than returning null, so test with
            // ContainsKey first; a null key is not a string and throws ArgumentNullException.
            return base[key];
        }

        private void _SetValue(object key, object value)
        {
            if (key is string)
            {
                key = ((string)key).ToLower();
            }
            base[key] = value;
        }

    }
    #endregion
}
