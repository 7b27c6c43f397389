/*
 * Looks up a value in a string-keyed dictionary using the parameter's text. Input that is not such
 * a dictionary gives null. ConvertBack always returns null, so nothing is written back through
 * this converter.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;

namespace ELRIVEL.Controls
{
    public class TendGridRowDataConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Dictionary<string, object> innerData = value as Dictionary<string, object>;
            if (innerData!=null)
            {
                // A parameter text that is not a key in the dictionary throws instead of returning
                // null.
                return innerData[parameter.ToString()];
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
