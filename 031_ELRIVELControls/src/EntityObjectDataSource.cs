/*
 * Wraps a row collection so the grid can read and write cells by row index and property name
 * through reflection. The constructor keeps the source both as IEnumerable and as
 * PagedCollectionView. GetRowData tries an IList index first, then the view, then a linear walk of
 * the enumeration; GetData, GetHiddenData and SetData all go through it, and GetCount checks the
 * source in the same order. GetColumnsInfo builds column descriptions from the item type's public
 * instance properties and their DisplayAttribute, while the style and summary queries return null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using System.Windows;
using ELRIVEL.Windows.Data;
namespace ELRIVEL.Controls
{
    internal class EntityObjectDataSource:IDataSource
    {
        private IEnumerable _datasource = null;
        private PagedCollectionView _collectionView = null;
        private ObservableCollection<TendGridDataProperty> TendGriddataproperty = new ObservableCollection<TendGridDataProperty>();
        public EntityObjectDataSource(object datasource)
        {
            // Either cast may give null. A source that is neither leaves both fields null, so
            // GetRowData returns null and GetCount returns 0.
            _datasource = datasource as IEnumerable;
            _collectionView = datasource as PagedCollectionView;
        }

        public object OrginalDataSource
        {
            get { return _datasource; }
        }

        internal object GetRowData(int rowIndex)
        {
            object rawData = null;

            System.Collections.IList col = _datasource as System.Collections.IList;

            if (col != null)
            {
                // Only the upper bound is checked here: an index at or past Count yields null.
                rawData = rowIndex < col.Count ? col[rowIndex] : null;
                return rawData;
            }
            else if (_collectionView != null)
            {
                rawData = rowIndex < _collectionView.Count ? _collectionView.GetItemAt(rowIndex) : null;
                return rawData;
            }
            else
            {
                IEnumerable col2 = _datasource;
                if (col2 != null)
                {
                    // Counts items until the counter reaches rowIndex. For rowIndex 2 the counter
                    // goes -1, 0, 1, 2, and the third item is taken. If the sequence has only two
                    // items, rawData stays null, and a negative index never enters the loop. Each
                    // call costs a walk of rowIndex + 1 items.
                    IEnumerator lastColEnum = col2.GetEnumerator();
                    int lastIndex = -1;
                    while (lastColEnum.MoveNext() && lastIndex < rowIndex)
                    {
                        lastIndex++;
                        if (lastIndex==rowIndex)
                        {
                            rawData = lastColEnum.Current;
                        }
                    }                    
                }

            }
            return rawData;
        }

        public Type DataType
        {
            get 
            {
               return _datasource.GetItemType();
            }
        }

        public object GetData(int rowIndex, string columnKey,int bandLevel)
        {
            System.Type TheType;
            System.Reflection.PropertyInfo TheProperty;
            object rawData = GetRowData(rowIndex);
            if (rawData == null)
            {
                return null;
            }
            // Uses the runtime type of the row item rather than DataType, so each item resolves
            // its own properties. A columnKey that names no public property yields null.
            TheType = rawData.GetType();
            TheProperty = TheType.GetProperty(columnKey);
            if (TheProperty != null)
            {
                return TheProperty.GetValue(rawData, null);
            }
            return null;
        }

        public object GetHiddenData(int rowIndex, string columnKey,int bandLevel)
        {
            // Hidden values are read from a sibling property named with the suffix "___value",
            // e.g. key Price reads Price___value.
            return this.GetData(rowIndex, columnKey + "___value", bandLevel);
        }

        /// POCO / EntityObject It can Workout.
        /// For POCO / EntityObject specialized method.
        /// 
        /// Restore Information Form the DataSource
        ///    Mainly Restore the Property Info and Display Annotations
        public ObservableCollection<TendGridDataProperty> GetColumnsInfo()
        {
            // Returns null when the item type is unknown or primitive-like, so a list of strings
            // or numbers yields no column descriptions.
            System.Type TheType = DataType;
            //if the datatype is primitive type, return null
            if (TheType != null && !DataTypeIsPrimitive(TheType))
            {
                System.Reflection.PropertyInfo[] props = TheType.GetProperties(
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                TendGriddataproperty.Clear();
                foreach (PropertyInfo pi in props)
                {
                    TendGridDataProperty tgdp = new TendGridDataProperty();
                    tgdp.Name = pi.Name;
                    tgdp.PropertyType = pi.PropertyType;
                    // Only the first DisplayAttribute is used. AutoGenerateField set explicitly to
                    // false skips the property entirely. ShortName and Order are copied only when
                    // set, so ColumnHeader otherwise stays null and ColumnOrder 0.
                    object[] attributes = pi.GetCustomAttributes(typeof(DisplayAttribute), true);
                    if (attributes != null && attributes.Length > 0)
                    {
                        DisplayAttribute da = attributes[0] as DisplayAttribute;
                        bool? ags = da.GetAutoGenerateField();
                        if (ags.HasValue && !ags.Value)
                            continue;
                        string hd = da.GetShortName();
                        if (hd != null)
                        {
                            tgdp.ColumnHeader = hd;
                        }
                        int? od = da.GetOrder();
                        if (od.HasValue)
                        {
                            tgdp.ColumnOrder = od.Value;
                        }
                    }
                    // Results are added to a field that is cleared at the start of each call.
                    TendGriddataproperty.Add(tgdp);
                }
                return TendGriddataproperty;
            }
            return null;
        }

        #region Primitive DataType

        internal static bool DataTypeIsPrimitive(Type dataType)
        {
            if (dataType != null)
            {
                // The type first passes through TypeHelper.GetNonNullableType. Besides CLR
                // primitives, string, DateTime and decimal also count as primitive here.
                Type TheType = TypeHelper.GetNonNullableType(dataType);
                return (TheType.IsPrimitive ||
                    TheType == typeof(string) ||
                    TheType == typeof(DateTime) ||
                    TheType == typeof(decimal));
            }
            return false;
        }
        #endregion

       public void SetData(int rowIndex, string columnKey, object value,TendGridDataChangedEventArgs Args)
        {
            // Only Update actions write anything. A missing row or property is skipped silently.
            // The value is assigned by reflection without conversion, so it must already match the
            // property type or SetValue throws.
            if (Args.Action == TendGridDataChangeAction.Update)
            {
                System.Type TheType;
                System.Reflection.PropertyInfo TheProperty;
                object rawData = GetRowData(rowIndex);
                if (rawData != null)
                {
                    TheType = rawData.GetType();
                    TheProperty = TheType.GetProperty(columnKey);
                    if (TheProperty != null)
                    {
                        TheProperty.SetValue(rawData, value, null);
                    }
                }
            }
        }

        public int GetCount()
        {
            // Same source order as GetRowData. For a plain enumeration, the whole sequence is
            // walked on every call.
            IList lst = _datasource as IList;
            if (lst != null)
            {
                return lst.Count;
            }
            else if (_collectionView != null)
            {
                return _collectionView.Count;
            }
            else if (_datasource!=null)
            {
                IEnumerator IE = _datasource.GetEnumerator();
                int i = 0;
                while (IE.MoveNext())
                {
                    i++;
                }
                return i;
            }
            return 0;
        }

        Style IDataSource.GetCellStyle(int rowIndex, string BindingPath, int bandLevel)
        {
            return null;
        }

        Style IDataSource.GetColumnStyle(string BindingPath, int bandLevel)
        {
            return null;
        }

        object IDataSource.GetSummary(string BingdingPath, int bandLevel)
        {
            return null;
        }
    }
}
