using System;
using System.ComponentModel.DataAnnotations;
using System.Windows;
namespace ELRIVEL.Controls
{
    /// <summary>
    /// The most important class for TendGrid
    /// </summary>
    public class TendGridDataProperty
    {
        /// <summary>
        /// The inside name of the TendGrid
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The DataType of the Object's Property of dataitem.
        /// </summary>
        public Type PropertyType { get; set; }

        /// <summary>
        /// Defined the TendGridColumnHeader.
        /// </summary>
        public string ColumnHeader { get; set; }

        /// <summary>
        /// Property of column order.
        /// </summary>
        public int ColumnOrder { get; set; }

        /// <summary>
        /// Used as the column's format string.
        /// </summary>
        public string FormatString { get; set; }
        public TendGridLength Width { get; set; }

        /// <summary>
        /// The visibility of the column.
        /// Default Value is Visibility.Visible. 
        /// </summary>
        public Visibility Visibility { get; set; }

        /// <summary>
        /// Free slot for caller data; the grid code in this file does not read it.
        /// </summary>
        public object Tag { get; set; }

    }
}
