/*
 * Keeps a list of extra header rows in step with the owning grid's columns, each row holding one
 * header cell per column. The insert, remove and clear overrides add or drop a row's cells for
 * every grid column. The internal methods add, remove or restyle a column's cell in every row when
 * the grid's columns change.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace ELRIVEL.Controls
{
    public class TendGridMultiHeaders : ObservableCollection<TendGridMultiHeader>
    {
        TendGrid _ownergrid;
        /// <summary>
        /// 初始化TendGridMultiHeaders的新实例。
        /// </summary>
        /// <param name="Parent">TendGridMultiHeaders所属的控件</param>
        public TendGridMultiHeaders(TendGrid Parent)
        {
            _ownergrid = Parent;
        }

        /// <summary>
        /// 指定索引处插入行元素时发生
        /// </summary>
        /// <param name="Index">插入行的索引</param>
        /// <param name="header">插入的行</param>
        protected override void InsertItem(int Index, TendGridMultiHeader header)
        {
            // The owner grid is set before insertion, but the cells are added after
            // base.InsertItem, so CollectionChanged handlers see the row before its cells exist.
            header.OwnerGrid = this._ownergrid;
            base.InsertItem(Index, header);
            foreach (TendGridColumn column in _ownergrid.Columns)
            {
                header.AddMultiHeaderCell(column);
            }
        }
        /// <summary>
        /// 清空行元素时发生
        /// </summary>
        protected override void ClearItems()
        {
            // Each row's cells are cleared before the rows themselves are dropped from the list.
            foreach (TendGridMultiHeader rowDefn in base.Items)
            {
                rowDefn.ClearMultiHeaderCell();
            }
            base.ClearItems();
        }
        /// <summary>
        /// 移除元素时发生
        /// </summary>
        /// <param name="index">移除元素的索引</param>
        protected override void RemoveItem(int index)
        {
            // The row is read before base.RemoveItem so that its cell for every grid column can be
            // removed first.
            TendGridMultiHeader rowDefn = base.Items[index];
            foreach (TendGridColumn column in _ownergrid.Columns)
            {
                rowDefn.RemoveMultiHeaderCell(column);
            }
            base.RemoveItem(index);
        }
        /// <summary>
        /// 向每行中添加对应列的标题单元格
        /// </summary>
        /// <param name="column">TendGridColumn</param>
        internal void AddColumnHeadersCell(TendGridColumn column)
        {
            foreach (TendGridMultiHeader rowDefn in base.Items)
            {
                rowDefn.AddMultiHeaderCell(column);
            }
        }

        internal void EnsureStyle(Style style)
        {
            foreach (TendGridMultiHeader rowDefn in base.Items)
            {
                rowDefn.EnsureStyle(style);
            }
        }
        /// <summary>
        /// 从每行中移除column所对应的标题单元格
        /// </summary>
        /// <param name="column"></param>
        internal void RemoveColumnHeadersCell(TendGridColumn column)
        {
            foreach (TendGridMultiHeader rowDefn in base.Items)
            {
                rowDefn.RemoveMultiHeaderCell(column);
            }
        }
        /// <summary>
        /// 清空每行的标题单元格
        /// </summary>
        internal void ClearColumnHeadersCell()
        {
            // Drops each column's cell from every row but leaves the header rows themselves in the
            // list.
            foreach (TendGridColumn column in _ownergrid.Columns)
            {
                RemoveColumnHeadersCell(column);
            }
        }

        internal double Height{get;set;}
    }
}
