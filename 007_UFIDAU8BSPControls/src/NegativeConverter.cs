/*
 * Negates a bool for one-way bindings.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace UFIDA.U8.BSP.Controls
{
    public class NegativeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-bool value makes the cast throw, and converting back always throws.
            return (!(bool)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
