/*
 * Typed base for WPF converters: the untyped interface methods cast their input and forward it to
 * typed overloads, ignoring target type, parameter and culture.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace UFIDA.U8.BSP.Controls
{
    public abstract class ValueConverter<TProperty, TValue> : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value of the wrong type makes this cast throw.
            return Convert((TValue)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ConvertBack((TProperty)value);
        }

        public abstract TProperty Convert(TValue value);

        /// <summary>
        /// Subclasses that don't override this support only one-way conversion.
        /// </summary>
        public virtual TValue ConvertBack(TProperty value)
        {
            throw new NotImplementedException();
        }
    }
}
