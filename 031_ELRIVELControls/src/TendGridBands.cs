/*
 * Stores the header bands of a TendGrid by level and registers a column data meta with the grid
 * for the binding path of each band added. The meta is flagged as a complex data type with no
 * hidden data.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ELRIVEL.Controls
{
    /// <summary>
    /// 表头对象
    /// </summary>
    public class TendGridBands
    {


        /// <summary>
        /// Keyed by band level, so each level holds one band.
        /// </summary>
        private Dictionary<int, TendGridBand> _bands = new Dictionary<int, TendGridBand>();

        public TendGridBands(TendGrid TendGrid)
        {
            this.OwnerGrid = TendGrid;
        }


        public TendGridBand AddBand(int BandLevel, string DataBandingPath)
        {
            TendGridBand titleBand = new TendGridBand();

            titleBand.OwnerGrid = this.OwnerGrid;
            titleBand.DataBindingPath = DataBandingPath;

            // Dictionary.Add throws if this level already has a band.
            this._bands.Add(BandLevel, titleBand);

            ColumnDataMeta oneMeta = new ColumnDataMeta();
            oneMeta.key = DataBandingPath;
            oneMeta.DataBindingPath = DataBandingPath;
            oneMeta.isComplexDataType = true;
            oneMeta.WithHiddenData = false;
            // Only this overload marks the band's data for delayed loading.
            oneMeta.LoadDelay = true;
            this.OwnerGrid.ColumnDataMetas.AddColumnMeta(oneMeta);
            return titleBand;
        }

        public TendGridBand AddBand(int BandLevel, TendGridBand band)
        {
            // The band's owner grid is not set here, unlike the overload that creates the band.
            this._bands.Add(BandLevel, band);

            ColumnDataMeta oneMeta = new ColumnDataMeta();
            oneMeta.key = band.DataBindingPath;
            oneMeta.DataBindingPath = band.DataBindingPath;
            oneMeta.isComplexDataType = true;
            oneMeta.WithHiddenData = false;
            this.OwnerGrid.ColumnDataMetas.AddColumnMeta(oneMeta);
            return band;
        }

        public void RemoveBand(int BandLevel)
        {
            // Only the band entry is removed; the column meta that AddBand registered stays with
            // the grid.
            this._bands.Remove(BandLevel);
        }


        public TendGridBand this[int BandLevel]
        {
            get
            {
                // Throws KeyNotFoundException for a level with no band.
                return _bands[BandLevel];
            }
        }

        public int Count
        {
            get { return _bands.Count; }
        }


        internal TendGrid OwnerGrid { get; set; }
    }
}
