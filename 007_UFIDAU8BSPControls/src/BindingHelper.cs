/*
 * Binds a dependency property to a path in one call; a null source leaves WPF to resolve the path
 * against the DataContext, and the mode defaults to two-way.
 */
using System.Windows;
using System.Windows.Data;

namespace UFIDA.U8.BSP.Controls
{
    public static class BindingHelper
    {
        public static void SetBinding(this DependencyObject element, DependencyProperty property, string path, object source = null,
            BindingMode mode = BindingMode.TwoWay, IValueConverter converter = null)
        {
            BindingOperations.SetBinding(element, property, new Binding(path) { Source = source, Mode = mode, Converter = converter });
        }
    }
}
