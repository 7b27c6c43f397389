/*
 * Marks a method as a view action under a given name and finds that mark on a method through
 * reflection, returning null when there is none.
 */
using System;
using System.Reflection;

namespace UFIDA.U8.ViewModel.ComponentModel
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class ViewActionAttribute : Attribute
    {
        public string Name { get; set; }

        public ViewActionAttribute(string name)
        {
            this.Name = name;
        }

        /// <summary>
        /// AllowMultiple is false, so at most one match can exist, and null means the method
        /// carries no mark.
        /// </summary>
        public static ViewActionAttribute GetAttribute(MethodInfo method)
        {
            foreach (Attribute item in Attribute.GetCustomAttributes(method))
            {
                if (item is ViewActionAttribute)
                    return item as ViewActionAttribute;
            }
            return null;
        }
    }
}
