/*
 * Serves grid cells from a list whose rows are object arrays, exposing each array slot as a column
 * named "Data" plus its index. GetColumnsInfo has to run before GetData: it fills the shared
 * column list from the first row, and GetData finds a slot by the position of the matching name in
 * that list. Until that list is filled, every lookup returns null. SetData does nothing, and the
 * style and summary members return null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using ELRIVEL.Windows.Data;

namespace ELRIVEL.Controls
{
    internal class ArrayDataSource : IDataSource
    {
        private IList _datasource;
        private PagedCollectionView _collectionView;
        /// <summary>
        /// Shared between GetColumnsInfo, which rebuilds it, and GetData, which reads it. The same
        /// instance is handed to callers, so a later GetColumnsInfo call clears and refills the
        /// collection they already hold.
        /// </summary>
        private ObservableCollection<TendGridDataProperty> TendGriddataproperty = new ObservableCollection<TendGridDataProperty>();

        public ArrayDataSource(object datasource)
        {
            _datasource = datasource as IList;
            _collectionView = datasource as PagedCollectionView;
        }
        #region IDataSource 成员
        /// <summary>
        /// 获取这个单元格的数据
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="columnKey"></param>
        /// <returns></returns>
        public object GetData(int rowIndex, string columnKey, int bandLevel)
        {
            // A row that is not an object array makes rowValues null, and the lookup below then
            // throws once a column name matches.
            object[] rowValues = _datasource[rowIndex] as object[];
            int i = 0;
            // Column order in TendGriddataproperty matches array slot order, so the match position
            // is the slot index; for example "Data2" reads rowValues[2].
            foreach(TendGridDataProperty tdgp in TendGriddataproperty)
            {
                if (tdgp.Name == columnKey)
                {
                    object obj = rowValues[i];
                    return obj;
                }
                i++;
            }
            return null;
        }

        public object GetHiddenData(int rowIndex, string columnKey, int bandLevel)
        {
            // Hidden values sit under the column key with TendGrid.VALUE_COLUMNS appended and are
            // read through the same slot lookup; if no column has that name, the result is null.
            return this.GetData(rowIndex, columnKey + TendGrid.VALUE_COLUMNS, bandLevel);
        }

        public void SetData(int rowIndex, string columnKey, object value, TendGridDataChangedEventArgs Args)
        {
        }

        public int GetCount()
        {
            return _datasource.Count;
        }
        #endregion

        /// <summary>
        /// Builds one column per slot of the first row, typed by that slot's runtime value. Returns
        /// null when the list is empty, when the first row is not an object array, or when DataType
        /// is null or counts as primitive.
        /// </summary>
        public ObservableCollection<TendGridDataProperty> GetColumnsInfo()
        {
            Type dType = this.DataType;
            object[] rowValues;
            if (GetCount() > 0)
            {
                rowValues = _datasource[0] as object[];
            }
            else
            {
                return null;
            }

            if (rowValues == null)
            {
                return null;
            }

            if (dType != null && !DataTypeIsPrimitive(dType))
            {
                TendGriddataproperty.Clear();
                for (int i = 0; i < rowValues.Length; i++)
                {
                    TendGridDataProperty tdgp = new TendGridDataProperty();
                    // For a first row { 5, "a", null } the columns become Data0 of Int32, Data1 of
                    // String, and Data2 with a null PropertyType.
                    tdgp.Name = "Data" + i.ToString(); ;
                    if (rowValues[i] != null)
                    {
                        tdgp.PropertyType = rowValues[i].GetType();
                    }
                    else
                    {
                        tdgp.PropertyType = null;
                    }
                    // The list is cleared at the start of each call.
                    TendGriddataproperty.Add(tdgp);
                }
                return TendGriddataproperty;
            }
            return null;
        }

        /// <summary>
        /// The type returned by TypeHelper.GetNonNullableType counts as primitive when it is a CLR
        /// primitive, string, DateTime or decimal, and a null type gives false. For example int and
        /// decimal give true, object[] gives false.
        /// </summary>
        internal static bool DataTypeIsPrimitive(Type dataType)
        {
            if (dataType != null)
            {
                Type nonNullableDataType = TypeHelper.GetNonNullableType(dataType);
                return nonNullableDataType.IsPrimitive || nonNullableDataType == typeof(String) || nonNullableDataType == typeof(System.DateTime) || nonNullableDataType == typeof(decimal);
            }
            return false;
        }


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


        #region
        /// <summary>
        /// Returns the type of the DataSourceObject.
        /// </summary>
        public Type DataType
        {
            get
            {
                return _datasource.GetItemType();
            }
        }
        #endregion
    }
}
