using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace ELRIVEL.Controls
{
    /// <summary>
    /// Names of the visual states of the grid's controls and a helper that goes to the first
    /// state of a list that the template defines.
    /// </summary>
    internal static class VisualStates
    {
        public const string StateNormal = "Normal";
        public const string StateMouseOver = "MouseOver";
        public const string StateDisabled = "Disabled";
        public const string StateSelected = "Selected";
        public const string StateUnselected = "Unselected";
        public const string StateFocused = "Focused";
        public const string StateUnfocused = "Unfocused";
        public const string StateCurrent = "Current";
        public const string StateRegular = "Regular";
        public const string StateEditing = "Editing";
        public const string StateDisplay = "Display";
        public const string StateValid = "Valid";
        public const string StateInvalid = "Invalid";

        public static void GoToState(Control control, bool useTransitions, params string[] stateNames)
        {
            if (control == null || stateNames == null)
                return;
            foreach (string name in stateNames)
            {
                if (VisualStateManager.GoToState(control, name, useTransitions))
                    break;
            }
        }
    }

    /// <summary>
    /// Exceptions the grid throws.
    /// </summary>
    internal static class TendGridError
    {
        public static class TendGrid
        {
            public static InvalidOperationException UnderlyingPropertyIsReadOnly(string paramName)
            {
                return new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "{0} cannot be set because the underlying property is read only.", paramName));
            }

            public static ArgumentException ValueIsNotAnInstanceOfEitherOr(string paramName, Type type1, Type type2)
            {
                return new ArgumentException(string.Format(CultureInfo.CurrentCulture, "{0} must be an instance of '{1}' or '{2}'.", paramName, type1.FullName, type2.FullName), paramName);
            }
        }
    }

    internal static class DoubleUtil
    {
        internal const double DBL_EPSILON = 1.1102230246251567e-016;

        public static bool AreClose(double value1, double value2)
        {
            if (value1 == value2)
                return true;
            double eps = (Math.Abs(value1) + Math.Abs(value2) + 10.0) * DBL_EPSILON;
            double delta = value1 - value2;
            return (-eps < delta) && (eps > delta);
        }

        public static bool GreaterThan(double value1, double value2)
        {
            return (value1 > value2) && !AreClose(value1, value2);
        }

        public static bool LessThanOrClose(double value1, double value2)
        {
            return (value1 < value2) || AreClose(value1, value2);
        }
    }

    internal static class TypeHelper
    {
        public static bool IsNullableType(this Type type)
        {
            return type != null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>);
        }

        public static Type GetNonNullableType(this Type type)
        {
            return IsNullableType(type) ? type.GetGenericArguments()[0] : type;
        }

        /// <summary>
        /// The T of an IEnumerable&lt;T&gt;, else the type of the first item, else null.
        /// </summary>
        public static Type GetItemType(this IEnumerable list)
        {
            if (list == null)
                return null;
            Type listType = list.GetType();
            Type itemType = null;
            if (listType.IsArray)
                itemType = listType.GetElementType();
            else
            {
                Type enumerableType = listType.IsGenericType && listType.GetGenericTypeDefinition() == typeof(IEnumerable<>)
                    ? listType
                    : listType.GetInterfaces().FirstOrDefault(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IEnumerable<>));
                if (enumerableType != null)
                    itemType = enumerableType.GetGenericArguments()[0];
            }
            if (itemType == null || itemType == typeof(object))
            {
                IEnumerator e = list.GetEnumerator();
                if (e.MoveNext() && e.Current != null)
                    return e.Current.GetType();
            }
            return itemType;
        }
    }

    /// <summary>
    /// Small extension methods the grid's controls use.
    /// </summary>
    internal static class Extensions
    {
        private static readonly Dictionary<DependencyObject, int> _suspendedHandlers = new Dictionary<DependencyObject, int>();

        public static bool AreHandlersSuspended(this DependencyObject obj)
        {
            return _suspendedHandlers.ContainsKey(obj);
        }

        /// <summary>
        /// Sets the value while the object's property-changed handlers are told to keep quiet
        /// (AreHandlersSuspended is true meanwhile).
        /// </summary>
        public static void SetValueNoCallback(this DependencyObject obj, DependencyProperty property, object value)
        {
            int count;
            _suspendedHandlers.TryGetValue(obj, out count);
            _suspendedHandlers[obj] = count + 1;
            try
            {
                obj.SetValue(property, value);
            }
            finally
            {
                if (count == 0)
                    _suspendedHandlers.Remove(obj);
                else
                    _suspendedHandlers[obj] = count;
            }
        }

        /// <summary>
        /// Applies the style only when it targets the element's type (or a base of it), so a
        /// style meant for another type is not assigned and does not throw.
        /// </summary>
        public static void SetStyleWithType(this FrameworkElement element, Style style)
        {
            if (element == null || element.Style == style)
                return;
            if (style == null || style.TargetType == null || style.TargetType.IsAssignableFrom(element.GetType()))
                element.Style = style;
        }

        /// <summary>Takes the element out of the panel holding it, if any.</summary>
        public static void DetachFromParent(this FrameworkElement element)
        {
            Panel parent = element.Parent as Panel;
            if (parent != null)
                parent.Children.Remove(element);
        }

        /// <summary>
        /// The top of the element's visual tree (its window when shown): what Silverlight's
        /// TransformToVisual(null) measured against.
        /// </summary>
        public static System.Windows.Media.Visual GetRootVisual(this DependencyObject element)
        {
            DependencyObject current = element;
            System.Windows.Media.Visual root = element as System.Windows.Media.Visual;
            while (current != null)
            {
                if (current is System.Windows.Media.Visual)
                    root = (System.Windows.Media.Visual)current;
                current = System.Windows.Media.VisualTreeHelper.GetParent(current);
            }
            return root;
        }

        /// <summary>
        /// The control's default style from the theme dictionary (Themes/Generic.xaml), found by
        /// its type.
        /// </summary>
        public static Style GetDefaultStyle(this Control control)
        {
            return control.TryFindResource(control.GetType()) as Style
                   ?? Application.Current?.TryFindResource(control.GetType()) as Style;
        }
    }

    /// <summary>
    /// Value helpers for rows and converters.
    /// </summary>
    public static class TendGridFunction
    {
        /// <summary>
        /// Reads a dotted property path ("Order.Customer.Name", "Lines[0]") from an item by
        /// reflection. A missing step gives null.
        /// </summary>
        public static object GetValue(object item, string path)
        {
            if (item == null || string.IsNullOrEmpty(path))
                return null;
            object current = item;
            foreach (string part in path.Split('.'))
            {
                if (current == null)
                    return null;
                string name = part;
                string index = null;
                int bracket = part.IndexOf('[');
                if (bracket >= 0 && part.EndsWith("]"))
                {
                    name = part.Substring(0, bracket);
                    index = part.Substring(bracket + 1, part.Length - bracket - 2);
                }
                if (name.Length > 0)
                {
                    PropertyInfo pi = current.GetType().GetProperty(name);
                    if (pi == null)
                        return null;
                    current = pi.GetValue(current, null);
                }
                if (index != null && current != null)
                {
                    int i;
                    IList list = current as IList;
                    if (list != null && int.TryParse(index, out i))
                        current = i >= 0 && i < list.Count ? list[i] : null;
                    else
                    {
                        IDictionary dict = current as IDictionary;
                        current = dict != null && dict.Contains(index) ? dict[index] : null;
                    }
                }
            }
            return current;
        }

        /// <summary>
        /// Converts a value to the type named (a System type name such as "Int32", "Decimal",
        /// "DateTime", "String"). A value that does not convert is returned as it is.
        /// </summary>
        public static object convertSpecifyType(object value, string typeName)
        {
            if (value == null || string.IsNullOrEmpty(typeName))
                return value;
            Type type = Type.GetType("System." + typeName, false, true) ?? Type.GetType(typeName, false, true);
            if (type == null)
                return value;
            type = type.GetNonNullableType();
            if (type.IsInstanceOfType(value))
                return value;
            string text = value as string;
            if (text != null && text.Length == 0 && type != typeof(string))
                return null;
            try
            {
                return Convert.ChangeType(value, type, CultureInfo.CurrentCulture);
            }
            catch (FormatException)
            {
                return value;
            }
            catch (InvalidCastException)
            {
                return value;
            }
            catch (OverflowException)
            {
                return value;
            }
        }

        /// <summary>
        /// Converts an edited value (mostly text) to the column's type: "" is null for a
        /// nullable or reference type; no type known leaves the value as it is.
        /// </summary>
        public static bool TryConvert(object value, Type type, out object result)
        {
            result = value;
            if (type == null || value == null || type.IsInstanceOfType(value))
                return true;
            Type target = TypeHelper.GetNonNullableType(type);
            string text = value as string;
            if (text != null && text.Trim().Length == 0 && (!type.IsValueType || target != type))
            {
                result = null;
                return true;
            }
            if (target == typeof(string))
            {
                result = value.ToString();
                return true;
            }
            if (!typeof(IConvertible).IsAssignableFrom(target) || !(value is IConvertible))
                return false;
            try
            {
                result = target.IsEnum ? Enum.Parse(target, value.ToString(), true)
                                       : Convert.ChangeType(value, target, CultureInfo.CurrentCulture);
                return true;
            }
            catch (FormatException) { }
            catch (InvalidCastException) { }
            catch (OverflowException) { }
            catch (ArgumentException) { }
            result = value;
            return false;
        }

        /// <summary>A number from a cell value (a number, or text in the current or invariant culture).</summary>
        public static bool TryGetDecimal(object value, out decimal result)
        {
            result = 0m;
            if (value == null || value is bool || value is DateTime)
                return false;
            if (value is IConvertible && !(value is string))
            {
                try
                {
                    result = Convert.ToDecimal(value, CultureInfo.CurrentCulture);
                    return true;
                }
                catch (FormatException) { return false; }
                catch (InvalidCastException) { return false; }
                catch (OverflowException) { return false; }
            }
            string text = value.ToString();
            return decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out result)
                   || decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out result);
        }
    }

    /// <summary>
    /// Debug trace of the grid's layout passes.
    /// </summary>
    internal static class DBG
    {
        [Conditional("DEBUG")]
        public static void DbgTrace(string message)
        {
            Debug.WriteLine(message);
        }
    }

    /// <summary>
    /// Silverlight's DesignerProperties.IsInDesignTool, which the column classes read through
    /// System.ComponentModel; in WPF the answer comes from the designer's attached property.
    /// </summary>
    internal static class DesignerProperties
    {
        public static bool IsInDesignTool
        {
            get { return System.ComponentModel.DesignerProperties.GetIsInDesignMode(new DependencyObject()); }
        }
    }
}
