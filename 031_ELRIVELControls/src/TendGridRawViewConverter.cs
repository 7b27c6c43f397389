/*
 * Converts a RowData to the raw value stored under the column key from the parameter dictionary,
 * with no formatting applied. ConvertBack maps an empty string to null for nullable targets.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows;

namespace ELRIVEL.Controls
{
    public class TendGridRawViewConverter : IValueConverter
    {
        internal TendGrid OwnerGrid { get; set; }
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            RowData rowData = value as RowData;
            if (rowData != null)
            {
                // The parameter must be a dictionary holding BindingPath, FormatString, TypeString
                // and columnKey, and a missing key throws. Only columnKey affects the result.
                IDictionary<string, string> bindingInfos = parameter as IDictionary<string, string>;
                string bindingPath = bindingInfos["BindingPath"].ToString();
                string strFormat = bindingInfos["FormatString"].ToString();
                string typeString = bindingInfos["TypeString"].ToString();
                string columnKey = bindingInfos["columnKey"].ToString();
                object objValue = rowData[columnKey];
                return objValue;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType != null)
            {
                // When TypeHelper.IsNullableType accepts the target type, an empty string becomes
                // null. Any other value, including whitespace, passes through unchanged.
                if (TypeHelper.IsNullableType(targetType))
                {
                    string strValue = value as string;
                    if (strValue == string.Empty)
                        return null;
                }
            }
            return value;
        }

        #endregion
    }
}
