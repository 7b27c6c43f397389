/*
 * Holds an optional CalledContext plus a string-keyed bag of arbitrary values. Only calledContext
 * is on _ProductContext, so .NET code alone can reach the indexer.
 */
namespace SelsaRo.U8.Framework.LoginContext
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    [Guid("CEE366F5-EFE4-309A-9A2D-5D03223E606E"), ClassInterface(ClassInterfaceType.None)]
    public class ProductContext: _ProductContext
    {
        public ProductContext()
        {
        }

        public CalledContext calledContext
        {
            get
            {
                return m_cc;
            }
            set
            {
                m_cc = value;
            }
        }

        /// <summary>
        /// Reading a key that was never set throws KeyNotFoundException, assigning adds or
        /// overwrites an entry, and a null key throws.
        /// </summary>
        public object this[string key]
        {
            get
            {
                return this.m_context[key];
            }
            set
            {
                this.m_context[key] = value;
            }
        }
        internal CalledContext m_cc = null;
        private Dictionary<object, object> m_context = new Dictionary<object, object>();
    }
}
