/*
 * Turns a RowData cell into display text. It reads the raw value by column key and then, if a
 * format string applies, converts the value to a chosen type and formats it. The owning grid, when
 * set, supplies the column's data type and a format that overrides the parameter's. It also forces
 * DateTime handling for date-time columns. ConvertBack maps an empty string to null for nullable
 * targets.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows;

namespace ELRIVEL.Controls
{
    public class TendGridRowConverter : IValueConverter
    {
        internal TendGrid OwnerGrid { get; set; }
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            RowData rowData = value as RowData;
            string strFormat = "";
            if (rowData != null)
            {
                IDictionary<string, string> bindingInfos = parameter as IDictionary<string, string>;
                string bindingPath = bindingInfos["BindingPath"].ToString();
                strFormat = bindingInfos["FormatString"].ToString();
                string typeString = bindingInfos["TypeString"].ToString();
                string columnKey = bindingInfos["columnKey"].ToString();
                object objValue = rowData[columnKey];

                Type propertyType = null;
                if (OwnerGrid != null)
                {
                    propertyType = OwnerGrid.DataConnection.GetColumnDataType(bindingPath);
                    string fString = OwnerGrid.DataConnection.GetColumnFormat(bindingPath);
                    if (!string.IsNullOrEmpty(fString))//如果定义了就使用定义的，不然的话使用EndGrid定义的
                    {
                        strFormat = fString;
                    }
                    // A TendGridDateTimeColumn overrides whatever type the data connection
                    // reported, so below the value is formatted as a date with en-US culture.
                    if (OwnerGrid.Columns[columnKey] is TendGridDateTimeColumn)
                    {
                        propertyType = typeof(DateTime);
                    }
                }
                // With no format string from either source, the raw value is returned unformatted.
                if (!string.IsNullOrEmpty(strFormat))
                {
                    string typeName;
                    // Type name precedence is TypeString from the parameter, then the reported
                    // property type's Name, then "String". For example, a DateTime column with an
                    // empty TypeString uses "DateTime".
                    if (!string.IsNullOrEmpty(typeString))
                    {
                        typeName = typeString;
                    }
                    else if (propertyType != null)
                    {
                        typeName = propertyType.Name;
                    }
                    else
                    {
                        typeName = "String";
                    }
                    objValue = TendGridFunction.convertSpecifyType(objValue, typeName);
                    decimal decimalValue;
                    // If the converted value is still a string that parses as decimal, it becomes
                    // a decimal so numeric formats apply. For example, "7" with format 000 formats
                    // as "007".
                    if (objValue != null && objValue is string && decimal.TryParse(objValue.ToString(), out decimalValue))
                    {
                        objValue = decimalValue;
                    }
                    if (objValue!=null && propertyType == typeof(DateTime))
                    {
                        // Dates use en-US date names and separators regardless of the converter's
                        // culture argument. All other values format with the current culture.
                        System.Globalization.DateTimeFormatInfo dtfi = new System.Globalization.CultureInfo("en-US").DateTimeFormat;
                        // The format is spliced into a composite placeholder, e.g. "yyyy-MM-dd"
                        // becomes "{0:yyyy-MM-dd}". A null objValue in the else branch formats as
                        // an empty string.
                        objValue = string.Format(dtfi, "{0:" + strFormat + "}", objValue);
                    }
                    else
                    {
                        objValue = string.Format("{0:" + strFormat + "}", objValue);

                    }
                }
                return objValue;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType!=null)
            {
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
