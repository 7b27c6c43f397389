namespace ELRIVEL.Controls
{
	#region TendGridColumnEventArgs

	/// <summary>
	/// Contains specific information about an event associated with a TendGrid column.
	/// </summary>
	public class TendGridColumnEventArgs : System.EventArgs
	{
        #region Construction

		/// <summary>
		/// Initializes a new instance of the <see cref="TendGridColumnEventArgs"/> class.
		/// </summary>
		/// <param name="column">Specifies the column on which the the event has occured.</param>
		public TendGridColumnEventArgs(TendGridColumn column)
		{
			// A missing column is rejected here, so handlers can read Column without a null check.
			if (null == column)
			{
				throw new System.ArgumentNullException("column");
			}

            // The setter is private and only this constructor assigns it, so the column cannot
            // change after the event data is created.
            Column = column;
		}

        #endregion

		#region Read-Only Properties

		/// <summary>
		/// Gets the specified <see cref="TendGridColumn"/> column associated with the event.
		/// </summary>
		public TendGridColumn Column { get; private set; }

		#endregion
	}

	#endregion
}
