/*
 * Keeps column metadata keyed by each entry's key string. Adding an entry whose key is already
 * present is ignored, so the first entry registered for a key is the one kept. Looking up an
 * unknown key returns null rather than throwing.
 */
using System.Collections.Generic;

namespace ELRIVEL.Controls
{
    internal class ColumnDataMetas
    {
        private Dictionary<string, ColumnDataMeta> _columndatameta = new Dictionary<string, ColumnDataMeta>();
        internal void AddColumnMeta(ColumnDataMeta columndatameta)
        {
            if (!_columndatameta.ContainsKey(columndatameta.key))
            {
                _columndatameta.Add(columndatameta.key, columndatameta);
            }
        }

        internal void RemoveColumnMeta(ColumnDataMeta columndatameta)
        {
            // A null argument is ignored. Removal goes by key, so a stored entry with the same key
            // is removed even if it is a different object.
            if (columndatameta != null)
            {
                _columndatameta.Remove(columndatameta.key); 
            }
        }

        internal void Clear()
        {
            _columndatameta.Clear();
        }

        internal IEnumerable<ColumnDataMeta> GetColumnMeta()
        {
            // Returns the dictionary's live value collection, so entries added or removed later
            // show through to a caller still holding it.
            return _columndatameta.Values;
        }

        internal ColumnDataMeta GetColumnMeta(string sKey)
        {
            if (_columndatameta.ContainsKey(sKey))
            {
                return _columndatameta[sKey];
            }
            return null;
        }
        
    }

    internal class ColumnDataMeta
    {
        internal string DataBindingPath { get; set; }
        internal string key { get; set; }
        internal bool isComplexDataType { get; set; }
        internal bool WithHiddenData { get; set; }
        internal bool LoadDelay { get;set;}
    }
}
