using System.Collections.Generic;

namespace UFIDA.U8.ExpressionEditor.Core
{
    /// <summary>
    /// What a conversion works with: the formula language, the run mode and a cache. The caller puts
    /// the catalogue into the cache (nested caches "FUNC_CACHE_KEY" and "ARG_CACHE_KEY"); the
    /// converters add "NS_CACHE_KEY", "REF_CACHE_KEY" and "TABLVAR_CACHE_KEY".
    /// </summary>
    public class ExpressionContext
    {
        private Cache cache = new Cache();

        public ExpressionType Type { get; set; }

        public RunMode Mode { get; set; }

        public Cache Cache
        {
            get { return cache; }
        }
    }

    /// <summary>
    /// Objects by key. Get returns null for a missing key or an object of another type.
    /// </summary>
    public class Cache
    {
        private Dictionary<string, object> items = new Dictionary<string, object>();

        public T Get<T>(string key) where T : class
        {
            object value;
            return items.TryGetValue(key, out value) ? value as T : null;
        }

        public void Set(string key, object value)
        {
            items[key] = value;
        }

        public void Remove(string key)
        {
            items.Remove(key);
        }
    }
}
