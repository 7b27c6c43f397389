using System;

namespace UFIDA.U8.ExpressionEditor.Core
{
    /// <summary>
    /// Cache keys, enum reading and assembly names shared by the converters.
    /// </summary>
    public static class CommonUtils
    {
        public static string GenerateFuncCacheKey(string name)
        {
            return string.Format("Func_{0}_KEY", name);
        }

        public static string GenerateArgumentCacheKey(string name)
        {
            return string.Format("Argument_{0}_KEY", name);
        }

        public static T EnumConvert<T>(int value) where T : struct
        {
            return (T)Enum.ToObject(typeof(T), value);
        }

        /// <summary>
        /// "Lib.Functions" or "Lib.Functions.dll" gives "Lib.Functions.dll", the name a compiler
        /// references.
        /// </summary>
        public static string GetAssemblyName(string assembly)
        {
            return GetAssemblyNamespace(assembly) + ".dll";
        }

        /// <summary>
        /// "Lib.Functions.dll" gives "Lib.Functions": the assembly's root namespace.
        /// </summary>
        public static string GetAssemblyNamespace(string assembly)
        {
            string name = (assembly ?? string.Empty).Trim();
            if (name.EndsWith(".dll", StringComparison.OrdinalIgnoreCase))
                name = name.Substring(0, name.Length - ".dll".Length);
            return name;
        }
    }
}
