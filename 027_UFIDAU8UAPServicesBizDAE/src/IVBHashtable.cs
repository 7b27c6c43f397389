

/*
 * Describes an object-keyed table with a read-write indexer, count, key and value lists, and add,
 * remove, clear and lookup by key or by value.
 */
namespace UFIDA.U8.UAP.Services.BizDAE
{
    public interface IVBHashtable
    {
        object this[object key]
        {
            get;
            set;
        }
        int Count
        {
            get;
        }
        VBArrayList Keys
        {
            get;
        }
        VBArrayList Values
        {
            get;
        }
        void Add(object key, object val);
        void Remove(object key);
        void Clear();
        bool Contains(object key);
        bool ContainsKey(object key);
        bool ContainsValue(object val);
    }
}
