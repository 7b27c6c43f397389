using System;
using System.Windows;
using System.Windows.Controls;

namespace ELRIVEL.Controls
{
    /// <summary>
    /// Provides data for a click on a grid row.
    /// </summary>
    public class TendGridClickEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the index of the clicked row.
        /// </summary>
        public int RowIndex { get; set; }
    }
}
