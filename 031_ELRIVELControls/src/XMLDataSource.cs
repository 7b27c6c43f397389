/*
 * Implements the grid's data source with nothing behind it: zero rows, no column list, and null
 * for every cell, style and summary. SetData does nothing.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace ELRIVEL.Controls
{
    internal class XMLDataSource:IDataSource
    {
        #region IDataSource 成员

        public object GetData(int rowIndex, string columnKey, int bandLevel)
        {
            return null;
        }

        /// <summary>
        /// Hidden values go through GetData as in the other sources, so they are null as well.
        /// </summary>
        public object GetHiddenData(int rowIndex, string columnKey, int bandLevel)
        {
            return this.GetData(rowIndex, columnKey + TendGrid.VALUE_COLUMNS, bandLevel);
        }

        public void SetData(int rowIndex, string columnKey, object value, TendGridDataChangedEventArgs Args)
        {
        }

        public int GetCount()
        {
            return  0;
        }

        /// <summary>
        /// Null, not an empty collection, is returned for the columns, the same as NoneDataSource.
        /// </summary>
        public ObservableCollection<TendGridDataProperty> GetColumnsInfo()
        {
            return null;
        }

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
