namespace ELRIVEL.Controls
{
	using System;
	using System.Windows;

	/// <summary>
	/// Provides data that can be used with the LoadingRowDetails and UnloadingRowDetails events.  The RowDetails
	/// element is generated and loaded by the TendGridRow.  If one wants to be notified whenever a TendGridRow's
	/// RowDetails are loaded or unloaded, one should hookup to these events.
	/// </summary>
	public class TendGridRowDetailsEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a TendGridRowDetailsEventArgs instance.
		/// </summary>
		/// <param name="row">The row on which the event occurred.</param>
		/// <param name="detailsElement">The container that stores the RowDetails content.</param>
		public TendGridRowDetailsEventArgs(TendGridRow row, FrameworkElement detailsElement)
		{
			// Both values are stored exactly as passed, with no null check. Handlers can only read
			// them afterwards, because the property setters are private.
			this.Row = row;
			this.DetailsElement = detailsElement;
		}

		/// <summary>
		/// Gets the container that stores the RowDetails content.
		/// </summary>
		public FrameworkElement DetailsElement { get; private set; }

		/// <summary>
		/// Gets the row on which the event occurred.
		/// </summary>
		public TendGridRow Row { get; private set; }
	}
}
