/*
 * Hosts a nested grid for one grid row. The constructor sets the default style key, stores the
 * owning row and creates a new TendGrid, which SubGridPanel exposes. Measure and arrange simply
 * defer to the base control. Post holds three string values.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Automation.Peers;
using System.ComponentModel.DataAnnotations;

namespace ELRIVEL.Controls
{
    public class TendGridSubGrid : Control
    {
        #region Internal Properties
        internal TendGridRow OwnerGridRow { get; set; }
        internal TendGrid SubGridPanel {get{return _subgrid;}}
        #endregion
        public class Post
        {
            public string SubT1 { get; set; }
            public string SubT2 { get; set; }
            public string SubT3 { get; set; }
        }
        private TendGrid _subgrid;
        /// <summary>
        /// The given row is stored as is, and each instance creates its own nested grid.
        /// </summary>
        public TendGridSubGrid(TendGridRow TendGridrow)
        {
            DefaultStyleKey = typeof(TendGridSubGrid);
            this.OwnerGridRow = TendGridrow;
            this._subgrid = new TendGrid(); 
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            return base.MeasureOverride(availableSize);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            return base.ArrangeOverride(finalSize);
        }


    }
}
