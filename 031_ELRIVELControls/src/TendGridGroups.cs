/*
 * Holds an ordered list of grouping column keys for a TendGrid and mirrors it into the grid's
 * collection view as PropertyGroupDescription entries. Add, Insert, RemoveAt, Remove and Clear
 * first have the data connection cache all its data, then change the list and the view's
 * GroupDescriptions together, and then call Update. Update raises GroupsChanged, rebuilds the list
 * from the view's descriptions and recreates the group board elements in the grid's presenter.
 * Because of that rebuild, whenever a collection view exists its GroupDescriptions decide what the
 * list holds after each change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ELRIVEL.Controls.Primitives;
using ELRIVEL.Windows.Data;
using System.ComponentModel;

namespace ELRIVEL.Controls
{
    public class TendGridGroups : IList<TendGridGroup>
    {
        private TendGrid _ownerGrid;
        private List<TendGridGroup> _list;
        public TendGridGroups(TendGrid owner)
        {
            _ownerGrid = owner;
            _list = new List<TendGridGroup>();
        }

        /// <summary>
        /// Linear search by ColumnKey that stops at the first match.
        /// </summary>
        public bool ContainsColumnKey(string Columnkey)
        {
            bool find = false;
            foreach (TendGridGroup lt in this)
            {
                if (lt.ColumnKey == Columnkey)
                {
                    find = true;
                    break;
                }
            }
            return find;
        }

        /// <summary>
        /// Goes through Remove so that the view's description and the board are updated too;
        /// returns false when no group has the key.
        /// </summary>
        public bool RemoveByColumnKey(string columnKey)
        {
            TendGridGroup gt = null;
            foreach(TendGridGroup t in _list)
            {
                if (t.ColumnKey == columnKey)
                {
                    gt = t;
                    break;
                }
            }

            if (gt == null)
            {
                return false;
            }
            return Remove(gt);
        }

        public event EventHandler GroupsChanged;

        /// <summary>
        /// The event fires before the list is rebuilt from the view, so handlers see the locally
        /// edited list rather than the resynced one.
        /// </summary>
        internal void Update() 
        {
            EventHandler handler = this.GroupsChanged;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
            UpdatePagedCollectionView();
            UpdateGroupBoard();
        }

        /// <summary>
        /// Groups whose key has no matching column get no board element, but Index stays the
        /// position in the list. For groups [A, X, B] with no column X, the elements are A at index
        /// 0 and B at index 2.
        /// </summary>
        internal void UpdateGroupBoard()
        {
            TendGridGroupBoardPresenter groupBoardPresenter = _ownerGrid.GroupBoardPresenter;

            if (groupBoardPresenter != null)
            {
                Collection<TendGridGroupBoardElement> groupBoardElements = groupBoardPresenter.GroupBoardElements;
                groupBoardElements.Clear();
                int _listCount = _list.Count;
                for (int i = 0; i < _listCount; i ++ )
                {
                    TendGridGroup tgg = _list[i];
                    TendGridGroupBoardElement element = new TendGridGroupBoardElement();
                    String columnKey = tgg.ColumnKey;
                    ELRIVEL.Controls.TendGridColumn findColum = _ownerGrid.Columns[columnKey];
                    if (findColum != null)
                    {
                        // Header is cast with as, so a non-string header gives a null Header.
                        String headerText = findColum.Header as String;
                        element.ColumnKey = columnKey;
                        element.OwnerGrid = _ownerGrid;
                        element.Index = i;
                        element.Header = headerText;             
                        groupBoardElements.Add(element);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the list with one TendGridGroup per description in view order. With no view the
        /// list is left as it is.
        /// </summary>
        private void UpdatePagedCollectionView() 
        {
            ICollectionView icv = _ownerGrid.DataConnection.CollectionView;

            if (icv != null)
            {
                _list.Clear();
                foreach (GroupDescription gd in icv.GroupDescriptions)
                {
                    PropertyGroupDescription pgd = gd as PropertyGroupDescription;
                    _list.Add(new TendGridGroup(pgd.PropertyName));
                }
            }
        }

        /// <summary>
        /// Returns the first property description whose PropertyName equals the key, or null when
        /// the view is null or the key is null or empty.
        /// </summary>
        private PropertyGroupDescription FindFirstGroupDescriptionWithColumnKey(ICollectionView icv, string columnKey)
        {
            if (icv == null || String.IsNullOrEmpty(columnKey))
            {
                return null;
            }

            PropertyGroupDescription pgd = null;
            foreach (GroupDescription gd in icv.GroupDescriptions)
            {
                pgd = gd as PropertyGroupDescription;
                if (pgd != null && pgd.PropertyName == columnKey)
                {
                    return pgd;
                }
            }
            return null;
        }

        /// <summary>
        /// Loads all data into the connection once; later calls skip because IsCachedAllData is
        /// then true.
        /// </summary>
        private void CacheAllData()
        {
            TendGridDataConnection connection = _ownerGrid.DataConnection;
            if (connection != null && !connection.IsCachedAllData)
            {
                connection.CacheAllData();
            }
        }

        #region IList<TendGridGroup>

        public int IndexOf(TendGridGroup item)
        {
            return _list.IndexOf(item);
        }

        /// <summary>
        /// A key already present is ignored, but Update still runs. The same index is used for the
        /// list and the view, which relies on the two being aligned.
        /// </summary>
        public void Insert(int index, TendGridGroup item)
        {
            CacheAllData();
            if (!ContainsColumnKey(item.ColumnKey))
            {
                _list.Insert(index, item);
                ICollectionView icv = _ownerGrid.DataConnection.CollectionView;
                if (icv != null)
                {
                    icv.GroupDescriptions.Insert(index,
                                                 new PropertyGroupDescription(item.ColumnKey, true));
                }
            }
            Update();
        }

        /// <summary>
        /// Removes the same position from the list and from the view's descriptions.
        /// </summary>
        public void RemoveAt(int index)
        {
            CacheAllData();
            _list.RemoveAt(index);
            ICollectionView icv = _ownerGrid.DataConnection.CollectionView;
            if (icv != null)
            {
                icv.GroupDescriptions.RemoveAt(index);
            }
            Update();
        }

        public TendGridGroup this[int index]
        {
            get
            {
                return _list[index];
            }
            // The setter replaces only the local entry; the view and board are untouched, and the
            // next Update rebuilds the list from the view.
            set
            {
                _list[index] = value;
            }
        }

        #endregion

        #region ICollection<TendGridGroup>

        /// <summary>
        /// A duplicate key is skipped silently, while Update still raises GroupsChanged and
        /// rebuilds the board.
        /// </summary>
        public void Add(TendGridGroup item)
        {
            CacheAllData();
            if (!ContainsColumnKey(item.ColumnKey))
            {
                _list.Add(item);
                ICollectionView icv = _ownerGrid.DataConnection.CollectionView;
                if (icv != null)
                {
                    icv.GroupDescriptions.Add(new PropertyGroupDescription(item.ColumnKey,true));
                }
            }
            Update();
        }

        public void Clear()
        {
            CacheAllData();
            _list.Clear();
            ICollectionView icv = _ownerGrid.DataConnection.CollectionView;
            if (icv != null)
            {
                icv.GroupDescriptions.Clear();
            }
            Update();
        }

        public bool Contains(TendGridGroup item)
        {
            return _list.Contains(item);
        }

        public void CopyTo(TendGridGroup[] array, int arrayIndex)
        {
            _list.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get
            {
                return _list.Count;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The list entry is removed by reference, but the view description is removed by
        /// ColumnKey. The return value only reports whether the list held that instance.
        /// </summary>
        public bool Remove(TendGridGroup item)
        {
            CacheAllData();
            bool found = _list.Remove(item);
            ICollectionView icv = _ownerGrid.DataConnection.CollectionView;
            if (icv != null)
            {
                PropertyGroupDescription pgd = FindFirstGroupDescriptionWithColumnKey(icv, item.ColumnKey);
                if (pgd != null)
                {
                    icv.GroupDescriptions.Remove(pgd);
                }
            }
            Update();
            return found;
        }
        #endregion

        #region IEnumerable<TendGridGroup>

        public IEnumerator<TendGridGroup> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion
    }
}
