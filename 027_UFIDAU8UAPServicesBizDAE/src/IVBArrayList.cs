/*
 * Describes an object list with index read, count, single and range add or insert, remove by value
 * or index, clearing and a membership test.
 */
using System;

namespace UFIDA.U8.UAP.Services.BizDAE
{
    public interface IVBArrayList
    {
        object this[int index]
        {
            get;
        }
        int Count
        {
            get;
        }
        void Add(object obj);
        void AddRange(object[] objs);
        void Insert(Int32 index, object obj);
        void InertRange(Int32 index, object[] objs);
        void Remove(object obj);
        void RemoveAt(Int32 index);
        void Clear();
        bool Contains(object obj);

    }
}
