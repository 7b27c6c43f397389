/*
 * A list of Condition objects that ties each inserted condition to the collection's owner
 * formatter. Every add or insert path, including the object-typed overrides of VBArrayList, ends
 * in Insert or InsertRange. Those set the Owner of each non-null condition, and when a project
 * number is given and SecDevUtil.BeSameProjectNo reports that it differs from the owner's, they
 * store that number on the condition.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
    [KnownType(typeof(Condition))]
    public class ConditionCollection : VBArrayList
    {
        IXmlFormatter _owner;
        public ConditionCollection(IXmlFormatter owner)
        {
            _owner = owner;
        }
        
        /// <summary>
        /// The object overloads cast to Condition, so any other non-null object throws
        /// InvalidCastException; they pass an empty project number.
        /// </summary>
        public override void Add(object condition)
        {
            this.Add((Condition)condition, "");
        }

        public override void AddRange(object[] conditions)
        {
            this.AddRange(Array.ConvertAll(conditions, c => (Condition)c), "");
        }

        public override void Insert(int index, object condition)
        {
            this.Insert(index, (Condition)condition, "");
        }

        public override void InertRange(int index, object[] conditions)
        {
            this.InsertRange(index, Array.ConvertAll(conditions, c => (Condition)c), "");
        }
        

        public void Add(Condition condition, string curProjectNo)
        {
            // Inserting at Count appends.
            this.Insert(Count, condition, curProjectNo);
        }

        public void AddRange(Condition[] conditions, string curProjectNo)
        {
            this.InsertRange(this.Count, conditions, curProjectNo);
        }

        public void Insert(int index, Condition condition, string curProjectNo)
        {
            if (condition != null)
            {
                ((IXmlFormatter)condition).Owner = this._owner;
                // Passing null skips the project-number step; a stored empty string makes the
                // condition read the owner's number instead.
                if (curProjectNo != null && SecDevUtil.BeSameProjectNo(this._owner, curProjectNo) == false)
                {
                    ((IXmlFormatter)condition).SecDevProjectNo = curProjectNo;
                }
            }
            base.Insert(index, condition);
        }

        public void InsertRange(int index, Condition[] conditions, string curProjectNo)
        {
            // All conditions are attached before any is inserted; null entries are inserted as
            // they are, with no owner.
            foreach (Condition condition in conditions)
            {
                if (condition != null)
                {
                    ((IXmlFormatter)condition).Owner = this._owner;
                    if (curProjectNo != null && SecDevUtil.BeSameProjectNo(this._owner, curProjectNo) == false)
                    {
                        ((IXmlFormatter)condition).SecDevProjectNo = curProjectNo;
                    }
                }
            }
            base.InsertRange(index, conditions);
        }
        
    }
}
