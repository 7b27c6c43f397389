/*
 * Ordered list of print tasks, exposed through a non-generic enumerator, a count, a read-only
 * indexer and add and remove methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace UFIDA.U8.Report.SLPrint
{
    /// <summary>
    /// 它保存需要的动态值，任务包括SectionType.GroupBottom和SectionType.PageEnd
    /// </summary>
    public class U8PrintTasks : IEnumerable
    {
        private List<U8PrintTask> _list;
        public U8PrintTasks()
        {
            _list = new List<U8PrintTask>();
        }
        #region IEnumerable 成员

        public IEnumerator GetEnumerator()
        {
            // The enumerator is non-generic, so foreach yields object unless the loop declares
            // U8PrintTask.
            return this._list.GetEnumerator();
        }

        public Int32 Count
        {
            get { return this._list.Count; }
        }
        public U8PrintTask this[int index]
        {
            get
            {
                // An index outside 0 to Count-1 throws ArgumentOutOfRangeException.
                return this._list[index];
            }
        }
        public void Add(U8PrintTask task)
        {
            this._list.Add(task);
        }

        public void Clear()
        {
            this._list.Clear();
        }
        public void Remove(U8PrintTask task)
        {
            // Matches by reference, since U8PrintTask does not override Equals; a task not in the
            // list is ignored.
            this._list.Remove(task);
        }
        /// <summary>
        /// 根据索引,移除指定的任务
        /// </summary>
        /// <param name="index"></param>
        public void RemoveAt(Int32 index)
        {
            this._list.RemoveAt(index);
        }
        #endregion
    }
}
