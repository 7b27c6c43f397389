using System;
using System.Reflection;

namespace UFIDA.U8.ViewModel
{
    /// <summary>
    /// Shallow copies of objects that have no public copy constructor.
    /// </summary>
    public static class ObjectCloner
    {
        private static readonly MethodInfo memberwiseClone =
            typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// A field-by-field copy of source (null for null). Event subscribers are not copied: the
        /// copy starts with no listeners of its own.
        /// </summary>
        public static T Clone<T>(T source) where T : class
        {
            if (source == null)
                return null;
            object copy = memberwiseClone.Invoke(source, null);
            for (Type type = copy.GetType(); type != null; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Delegate).IsAssignableFrom(field.FieldType))
                        field.SetValue(copy, null);
                }
            }
            return (T)copy;
        }
    }
}
