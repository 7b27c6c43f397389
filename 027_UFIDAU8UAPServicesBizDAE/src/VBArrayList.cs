/*
 * Wraps List<object> as a collection data contract and routes Add through the virtual Insert, so a
 * subclass overriding Insert also sees single additions. Through a VBArrayList reference the
 * indexer is read-only, and ArrayList returns a new array copy of the contents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace UFIDA.U8.UAP.Services.BizDAE
{
    #region VBArrayList

    [CollectionDataContract()]
    public class VBArrayList : List<object>, IVBArrayList
    {
        public object this[int index]
        {
            get { return base[index]; }
        }

        public object[] ArrayList
        {
            get { return base.ToArray(); }
        }

        public VBArrayList()
        {
        }

        public virtual void Add(object obj)
        {
            // Inserting at Count appends, keeping list order.
            this.Insert(this.Count, obj);
        }

        public virtual void AddRange(object[] objs)
        {
            // Goes straight to the base list, not through Insert.
            base.AddRange(objs);
        }

        public virtual void Insert(int index, object obj)
        {
            base.Insert(index, obj);
        }

        public virtual void InertRange(int index, object[] objs)
        {
            base.InsertRange(index, objs);
        }

        public virtual void Remove(object obj)
        {
            base.Remove(obj);
        }

        public void RemoveAt(int index)
        {
            base.RemoveAt(index);
        }

        public void Clear()
        {
            base.Clear();
        }

        public bool Contains(object obj)
        {
            return base.Contains(obj);
        }

    }

    #endregion
}
