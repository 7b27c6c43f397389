/*
 * Ordered list of selected elements with a context string and a preferred first index.
 * FirstElement resets an out-of-range index to 0 when the list has elements. ToList hands out the
 * live list, which Message.ToXml passes to SelctionBuilder. ToXml here serializes the elements
 * alone, without the context.
 */
using System.Collections;
using System.Collections.Generic;
using UFIDA.U8.Portal.Common.Core;
using UFIDA.U8.Portal.Common.Utils;

namespace UFIDA.U8.Portal.Common.Core
{
    public class Selection : ISelection
    {
        private int m_FirstIndex;
        private string m_Context;
        private IList m_Elements = new List<object>();

        public Selection()
        {
        }
        
        public Selection(int firstIndex, IList elements)
            : this()
        {
            m_FirstIndex = firstIndex;
            // The list is kept by reference, so later changes made by the caller show through
            // IsEmpty, FirstElement, ToList and ToXml.
            m_Elements = elements;
        }

        protected IList Elements
        {
            get
            {
                return m_Elements;
            }
        }


        public int FirstIndex
        {
            get { return m_FirstIndex; }
        }

        public string ToXml()
        {
            SelctionBuilder builder = new SelctionBuilder(Elements);
            return builder.ToXml();
        }

        public bool HasThisElement(object attributeKey, object attributeValue)
        {
            // Each element is cast to Dictionary<object, object>, and an element of another type
            // throws InvalidCastException. Values compare with Equals, so 5 and "5" do not match.
            foreach (Dictionary<object, object> ele in Elements)
            {
                if (ele.ContainsKey(attributeKey) && ele[attributeKey].Equals(attributeValue))
                {
                    return true;
                }
            }
            return false;
        }

        #region ISelection Members

        public string Context
        {
            get
            {
                return m_Context;
            }
            set
            {
                m_Context = value;
            }
        }

        public bool IsEmpty
        {
            get { return Elements.Count == 0; }
        }

        public object FirstElement
        {
            get
            {
                return GetFirstElement();
            }
        }

        #region functions related property FirstElement
        private object GetFirstElement()
        {
            // With 3 elements and FirstIndex 5, the index is reset to 0 and element 0 is returned.
            // The reset is stored, so FirstIndex reads 0 afterwards. An empty list keeps its index
            // and gives null.
            if (IsIndexOutOfScope())
            {
                ResetFirstIndex();
            }

            if (IsIndexInScope())
            {
                return Elements[FirstIndex];
            }

            return null;
        }

        private void ResetFirstIndex()
        {
            if (IsEmpty == false)
            {
                m_FirstIndex = 0;
            }
        }

        private bool IsIndexOutOfScope()
        {
            return IsIndexInScope() == false;
        }

        private bool IsIndexInScope()
        {
            if (FirstIndex >= 0 && FirstIndex < Elements.Count)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Returns a new array copy, unlike ToList.
        /// </summary>
        public object[] ToArray()
        {
            object[] array = new object[Elements.Count];
            Elements.CopyTo(array, 0);
            return array;
        }

        public IList ToList()
        {
            return Elements;
        }

        #endregion
    }
}
