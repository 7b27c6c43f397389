/*
 * A list of objects with one extra lookup, which returns the stored element equal to a given item.
 */
using System;
using System.Collections.Generic;

namespace UFIDA.U8.Portal.Common.Collections
{
    public class CustomizedList : List<object>
    {
        public CustomizedList()
        {
        }
        public CustomizedList(IEnumerable<object> c)
            : base(c)
        {
        }
        public CustomizedList(int capacity)
            : base(capacity)
        {
        }

        /// <summary>
        /// Scans in list order and returns the first stored element whose Equals accepts the item,
        /// or null when none does.
        /// </summary>
        public object GetElement(object item)
        {
            object result = null;
            foreach (object e in this)
            {
                if (e.Equals(item))
                {
                    result = e;
                    break;
                }
            }

            return result;
        }
    }
}
