using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ELRIVEL.Controls
{
	public class TendGridBand
	{
		#region public

		#region Constructor
		public TendGridBand()
		{
			// Attach to collection changed event for columns
			this._columns.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(_columns_CollectionChanged);
		}

		/// <summary>
		/// Runs on every change to Columns and brings each row's sub-grid in line with this band.
		/// Keys are filled in first because both passes below match columns by key.
		/// </summary>
		void _columns_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			bool found = false;

			// Make sure columns have key set.
			foreach (TendGridColumn col in _columns)
			{
				if (col.key == null)
				{
					// A column without a key gets, as text, the first number from the current
					// column count upward that no other column uses, so with 3 columns it starts at "3".
					int n = _columns.Count;
					while (_columns.Any(c => c.key == n.ToString()))
						n++;
					col.key = n.ToString();
				}
			}

			// Check for added/removed columns
			if (FirstTendGrid != null)
			{
				// Added columns.
				foreach (TendGridColumn col in _columns)
				{
					// Check this is in the first grids collection.
					TendGridColumn first = FirstTendGrid.Columns[col.key];
					// A column counts as new only when the first grid has no column under its key.
					// Without an owner grid nothing is added.
					if (first == null && this.OwnerGrid != null)
					{
						// This is a new column. Add to all rows
						for (int i = 0; i < this.OwnerGrid.Rows.Count; i++)
						{
							TendGridRowItem row = this.OwnerGrid.Rows.GetRowItem(i);
							if (row != null && row.RowSubGrid != null)
							{
								// Add new column to this row.
								TendGridColumn newcol = TendGridColumn.AddNewTendGridColumn(col);
								newcol.SetPropertyValue(col);
								// Order column in list
								row.RowSubGrid.Columns.Insert(col.Index + 1, newcol);
								row.RowSubGrid.UpdateLayout();
							}
						}
					}
				}

				// Removed columns.
				for (int i = 0; i < FirstTendGrid.Columns.Count; i++)
				{
					TendGridColumn first = FirstTendGrid.Columns[i];
					// Check this column has been removed from this band.
					found = false;
					foreach (TendGridColumn col in _columns)
					{
						if (col.key == first.key)
							found = true;
					}
					if (found == false && this.OwnerGrid != null)
					{
						// This column removed. Remove from all rows
						for (int rowIdx = 0; rowIdx < this.OwnerGrid.Rows.Count; rowIdx++)
						{
							TendGridRowItem row = this.OwnerGrid.Rows.GetRowItem(rowIdx);
							if (row != null && row.RowSubGrid != null)
							{
								// Remove column from this row.
								row.RowSubGrid.Columns.RemoveAt(first.Index);
							}
						}
					}
				}
			}

		}

		#endregion

		#region DataBindingPath
		/// <summary>
		/// Gets or sets the optional data binding path for this band.
		/// </summary>
		public string DataBindingPath
		{
			get;
			set;
		}
		#endregion

		#region Columns
		private ObservableCollection<TendGridColumn> _columns = new ObservableCollection<TendGridColumn>();
		public ObservableCollection<TendGridColumn> Columns
		{
			get
			{
				// Return private property
				return _columns;
			} 
		}
		#endregion

		#region ShowTotalSummaryRow
		/// <summary>
		/// Gets or sets whether this band shows a summary row at the bottom of the band
		/// </summary>
		public bool ShowTotalSummaryRow
		{
			get;
			set;
		}
		#endregion
		#endregion

		#region internals
		internal TendGrid FirstTendGrid { get; set; }
		internal TendGrid OwnerGrid { get; set; }
		#endregion
	}
}
