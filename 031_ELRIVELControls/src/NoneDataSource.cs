/*
 * Backs a grid with no data: cells, hidden cells and the column list come back null, styles and
 * summaries are null, and SetData does nothing.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace ELRIVEL.Controls
{
    internal class NoneDataSource:IDataSource
    {
        #region IDataSource 成员

        public object GetData(int rowIndex, string columnKey, int bandLevel)
        {
            return null;
        }

        public void SetData(int rowIndex, string columnKey, object value, TendGridDataChangedEventArgs Args)
        {

        }

        public object GetHiddenData(int rowIndex, string columnKey, int bandLevel)
        {
            // Appending TendGrid.VALUE_COLUMNS changes nothing here, since GetData ignores its
            // arguments.
            return this.GetData(rowIndex, columnKey + TendGrid.VALUE_COLUMNS, bandLevel);
        }

        public ObservableCollection<TendGridDataProperty> GetColumnsInfo()
        {
            return null;
        }

        /// <summary>
        /// Reports the settable Count, so the row count can be nonzero while every cell and the
        /// column list stay null.
        /// </summary>
        public int GetCount()
        {
            return this.Count;
        }
        internal int Count { get; set; }

        #endregion

        #region IDataSource 成员

        Style IDataSource.GetCellStyle(int rowIndex, string BindingPath, int bandLevel)
        {
            return null;
        }

        #endregion

        #region IDataSource 成员

        Style IDataSource.GetColumnStyle(string BindingPath, int bandLevel)
        {
            return null;
        }

        #endregion
        #region IDataSource 成员

        object IDataSource.GetSummary(string BingdingPath, int bandLevel)
        {
            return null;
        }
        #endregion
    }
}
