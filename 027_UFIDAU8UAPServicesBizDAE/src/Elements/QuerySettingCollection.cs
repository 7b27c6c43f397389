/*
 * Keeps the query settings of one QueryFunction in a List<QuerySetting> and maintains each
 * setting's back-reference in _function. Insert rejects a null or already-owned setting, writes
 * any non-null project number onto it and then links it; Remove, RemoveAt and Clear unlink. Unlike
 * FunctionCollection, names are not checked for duplicates, and the project number is stored
 * without comparing it to the owner's.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Linq;
using System.Collections.Generic;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
     [KnownType(typeof(SQLQuerySetting))]
     [KnownType(typeof(QuerySetting))]
     [KnownType(typeof(CustomQuerySetting))]
     [KnownType(typeof(ERQuerySetting))]
     public class QuerySettingCollection : List<QuerySetting>
     {
          private QueryFunction _owner;

          public QuerySetting this[int index]
          {
               get
               {
                    return base[index];
               }
          }

          public QuerySetting this[string name]
          {
               get
               {
                    return GetQuerySettingByName(name);
               }
          }

          internal QuerySettingCollection()
               : base()
          {
               _owner = null;
          }

          internal QuerySettingCollection(QueryFunction owner)
               : base()
          {
               _owner = owner;
          }

          public void Add(QuerySetting setting)
          {
               // Re-stores the setting's own effective number, because Insert writes any non-null
               // value.
               Add(setting, ((IXmlFormatter)setting).SecDevProjectNo);
          }

          public void AddRange(QuerySetting[] settings)
          {
               // Passes "" for every setting, which clears any project number they carried.
               AddRange(settings, "");
          }

          public virtual void Insert(int index, QuerySetting setting)
          {
               Insert(index, setting, ((IXmlFormatter)setting).SecDevProjectNo);
          }

          public void Add(QuerySetting setting, string curProjectNo)
          {
               Insert(this.Count, setting, curProjectNo);
          }

          public void AddRange(QuerySetting[] settings, string curProjectNo)
          {
               if (settings == null)
                    return;
               foreach (QuerySetting item in settings)
                    this.Add(item, curProjectNo);
          }

          public virtual void Insert(int index, QuerySetting setting, string curProjectNo)
          {
               if (setting == null)
                    throw new NullReferenceException("QuerySetting is null!");
               if (setting.Function != null)
                    throw new Exception("QueryFunction of QuerySetting is not null!");
               // Any non-null curProjectNo is stored, including ""; only null leaves the setting's
               // number alone.
               if (curProjectNo != null)
               {
                    ((IXmlFormatter)setting).SecDevProjectNo = curProjectNo;
               }
               base.Insert(index, setting);
               // Linked after base.Insert, so a bad index throws before the setting is attached.
               setting._function = _owner;
          }



          public virtual void Remove(QuerySetting setting)
          {
               base.Remove(setting);
               // Cleared whether or not the setting was in the list.
               setting._function = null;
          }

          public void RemoveAt(int index)
          {
               QuerySetting setting = this[index];
               Remove(setting);
          }

          public void Clear()
          {
               // Removes one setting at a time so that each is unlinked. These members hide
               // List<QuerySetting>'s, so calls made through a base-typed reference skip the
               // unlinking.
               while (this.Count > 0)
                    this.RemoveAt(this.Count - 1);
          }

          public bool Contains(QuerySetting setting)
          {
               return base.Contains(setting);
          }

          public QuerySetting GetQuerySettingByName(string queryName)
          {
               // Matching trims and lowercases both sides; e.g. " Main " finds a setting named
               // "main". Unlike FunctionCollection, a blank name is looked up instead of returning
               // null.
               if (queryName == null)
                    return null;
               queryName = queryName.Trim().ToLower();
               foreach (QuerySetting setting in this)
               {
                    if (setting.Name.Trim().ToLower() == queryName)
                    {
                         return setting;
                    }
               }
               return null;
          }

     }//end querysetting collection class
}
