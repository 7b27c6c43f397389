/*
 * Keeps the child queries of an IXmlFormatter owner in a VBArrayList and gives each query inserted
 * through it that owner and, when needed, a project number. The object-typed overrides cast their
 * arguments to QuerySetting and pass an empty project number, and the typed Add and AddRange route
 * into Insert or InsertRange at the end of the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    [KnownType(typeof(SQLQuerySetting))]
    [KnownType(typeof(CustomQuerySetting))]
    [KnownType(typeof(ERQuerySetting))]
    public class ChildQueryCollection : VBArrayList
    {
        IXmlFormatter _owner;

        public ChildQueryCollection(IXmlFormatter owner)
        {
            _owner = owner;
        }
        public override void Add(object childQuery)
        {
            // A non-QuerySetting argument throws InvalidCastException from the cast.
            this.Add((QuerySetting)childQuery, "");
        }
        public override void AddRange(object[] childQuerys)
        {
            this.AddRange(Array.ConvertAll(childQuerys, q => (QuerySetting)q), "");
        }

        public override void Insert(int index, object childQuery)
        {
            this.Insert(index, (QuerySetting)childQuery, "");
        }
        public override void InertRange(int index, object[] childQuerys)
        {
            this.InsertRange(index, Array.ConvertAll(childQuerys, q => (QuerySetting)q), "");
        }

        #region VBSupport
        public void Add(QuerySetting childQuery, string curProjectNo)
        {
            this.Insert(this.Count, childQuery, curProjectNo);

        }

        public void AddRange(QuerySetting[] childQuerys, string curProjectNo)
        {
            this.InsertRange(this.Count, childQuerys, curProjectNo);

        }

        public void Insert(int index, QuerySetting childQuery, string curProjectNo)
        {
            // A null query is inserted as is. A non-null one gets the collection's owner, and its
            // project number is overwritten with curProjectNo only when curProjectNo is not null
            // and SecDevUtil.BeSameProjectNo(owner, curProjectNo) returns false.
            if (childQuery != null)
            {
                ((IXmlFormatter)childQuery).Owner = _owner;
                if (curProjectNo != null && !SecDevUtil.BeSameProjectNo(this._owner, curProjectNo))
                {
                    ((IXmlFormatter)childQuery).SecDevProjectNo = curProjectNo;
                }
            }
            base.Insert(index, childQuery);
        }

        public void InsertRange(int index, QuerySetting[] childQuerys, string curProjectNo)
        {
            foreach (QuerySetting childQuery in childQuerys)
            {
                ((IXmlFormatter)childQuery).Owner = _owner;
                if (curProjectNo != null && !SecDevUtil.BeSameProjectNo(this._owner, curProjectNo))
                {
                    ((IXmlFormatter)childQuery).SecDevProjectNo = curProjectNo;
                }
            }
            base.InsertRange(index, childQuerys);
        }
        #endregion
    }
}
