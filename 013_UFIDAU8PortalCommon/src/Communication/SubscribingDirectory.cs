/*
 * Maps message types to subscriber lists, held as a list of DictionaryEntry pairs and found by
 * object.Equals on the key. Each Value is a List<object>, which MessageExchanger walks when it
 * dispatches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UFIDA.U8.Portal.Common.Utils;
namespace UFIDA.U8.Portal.Common.Communication
{
    public class SubscribingDirectory
    {
        private List<DictionaryEntry> dictionary=new List<DictionaryEntry>();
        public List<DictionaryEntry> Dictionary
        {
          get { return dictionary; }
        }

        public void Add(object messageType, object subscriber)
        {            
            DictionaryEntry entry = new DictionaryEntry();
            entry.Key = messageType;            
            // DictionaryEntry is a struct, but the stored entry and any copy read back share one
            // list reference. Adding to the list through either one therefore updates what
            // MessageExchanger sees.
            int index = dictionary.FindIndex(d => object.Equals(d.Key, messageType));
            if (index < 0)
            {
                entry.Value = new List<object>();
                dictionary.Add(entry);
                CastToBeList(entry.Value).Add(subscriber);
            }
            else
            {
                entry = dictionary[index];
                // A subscriber already in a type's list is not added a second time.
                if (IsNotNull(CastToBeList(entry.Value)) && !CastToBeList(entry.Value).Contains(subscriber))
                {
                    CastToBeList(entry.Value).Add(subscriber);
                }
            }
        }
      
        private bool IsNotNull(object obj)
        {
            return obj != null;
        }
        private IList CastToBeList(object obj)
        {            
            return obj as IList;
        }   
    }
}
