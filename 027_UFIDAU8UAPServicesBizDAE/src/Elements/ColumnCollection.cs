/*
 * Keeps the columns of one Table in a list and ties each added column to that owner. Every add
 * goes through Insert, which checks the column, stores the project number, links the column to the
 * owner, tells the owner and hooks its rename handlers. RemoveAt and Clear go through Remove,
 * which undoes those steps. Name lookups ignore case and surrounding spaces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
	[KnownType(typeof(QueryResultColumn))]
	[KnownType(typeof(TableColumn))]
	[KnownType(typeof(PhysicsTableColumn))]
	public class ColumnCollection : List<TableColumn>
	{
		private Table _owner;
		
		public TableColumn this[int index]
		{
			get
			{
				return base[index];
			}
		}

	    /// <summary>
	    /// Returns null, not an exception, when no column has the name.
	    /// </summary>
	    public TableColumn this[string name]
		{
			get
			{
				return this.GetColumnByName(name);
			}
		}

		internal ColumnCollection()
		{ 
			this._owner = null;
		}
		internal ColumnCollection(Table owner)
		{
			this._owner = owner;
		}

		#region 成员方法

		public void Add(TableColumn column)
		{
            this.Insert(base.Count, column);
		}
		public void Add(TableColumn column, string curProjectNo)
		{
			this.Insert(base.Count, column, curProjectNo);
		}
		public void AddRange(TableColumn[] columns, string curProjectNo)
		{
			if(columns == null) return;
			foreach(TableColumn c in columns)
			{
				this.Add(c, curProjectNo);
			}
		}
		public void AddRange(TableColumn[] columns)
		{
			if(columns == null) return;
			foreach(TableColumn c in columns)
			{
				this.Add(c);
			}
		}
		/// <summary>
		/// Keeps the project number the column already carries.
		/// </summary>
		public virtual void Insert(int index, TableColumn column)
		{
			this.Insert(index, column, ((IXmlFormatter)column).SecDevProjectNo);
		}

		/// <summary>
		/// A column is accepted only if it is not null, belongs to no table yet, and its name does
		/// not clash with an existing one; " Code" and "code" count as the same name. The owner is
		/// told only after the column sits in the list and knows its table.
		/// </summary>
		public virtual void Insert(int index, TableColumn column, string curProjectNo)
		{
			if( column == null)
				throw new NullReferenceException("TableColumn is null!");
			if( column.Table != null)
				throw new Exception("Table of Column is not null!");
			if( this[column.Name] != null)
				throw new Exception(string.Format("The TableColumn of name is '{0}' is exist!", column.Name));
			((IXmlFormatter)column).SecDevProjectNo = curProjectNo;
			base.Insert(index,column);
			column._table = this._owner;
			_owner.OnColumnAdd(column);
			column.NameChanged += new EventHandler(_owner.OnColumnNameChanged);
			column.NameChanging +=new CancelEventHandler(_owner.OnColumnNameChanging);
		}

		public virtual void Remove(TableColumn column)
		{
			base.Remove(column);
			column._table = null;
			_owner.OnColumnRemove(column);
			// A new delegate over the same target and method compares equal, so these lines detach
			// the handlers attached in Insert.
			column.NameChanged -= new EventHandler(_owner.OnColumnNameChanged);
			column.NameChanging -= new CancelEventHandler(_owner.OnColumnNameChanging);
		}

		public void RemoveAt(int index)
		{
			TableColumn column = this[index];
			this.Remove(column);
		}
		public void Clear()
		{
			// Removing from the end through RemoveAt lets the owner see each removal.
			while(base.Count > 0)
			{
				RemoveAt(base.Count-1);
			}
		}
		public bool Contains(TableColumn column)
		{
			return base.Contains(column);
		}
		private TableColumn GetColumnByName(string colname)
		{
			if(colname == null) return null;
			foreach(TableColumn column in this)
			{
				if(column.Name.Trim().ToLower() == colname.Trim().ToLower()) return column;
			}
			return null;
		}
		///<summary>
		///排序
		///</summary>
		public void Sort()
        {
            base.Sort();
		}
		#endregion

	}
}
