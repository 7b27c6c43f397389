using System;
using System.Collections.Generic;

namespace UFIDA.U8.ExpressionEditor.Core
{
    /// <summary>
    /// The .NET type name (for Type.GetType) of an argument's display type.
    /// </summary>
    public class TypeMapping
    {
        public string Type { get; set; }
    }

    /// <summary>
    /// Maps the C# type keywords of argument display types ("decimal", "string"...) to .NET type
    /// names. Other text, and other expression types, give null: callers then use the text as it is.
    /// </summary>
    public static class TypeMappingManager
    {
        private static readonly Dictionary<string, Type> csharpTypes = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase)
        {
            { "bool", typeof(bool) }, { "byte", typeof(byte) }, { "sbyte", typeof(sbyte) }, { "char", typeof(char) },
            { "short", typeof(short) }, { "ushort", typeof(ushort) }, { "int", typeof(int) }, { "uint", typeof(uint) },
            { "long", typeof(long) }, { "ulong", typeof(ulong) }, { "float", typeof(float) }, { "double", typeof(double) },
            { "decimal", typeof(decimal) }, { "string", typeof(string) }, { "object", typeof(object) },
            { "DateTime", typeof(DateTime) }, { "Guid", typeof(Guid) }
        };

        public static TypeMapping GetTypeMapping(string typeText, string exprTypeName, ExpressionContext context)
        {
            ExpressionType exprType;
            if (typeText == null || !Enum.TryParse(exprTypeName, true, out exprType) || exprType != ExpressionType.CS)
                return null;
            Type type;
            if (!csharpTypes.TryGetValue(typeText.Trim(), out type))
                return null;
            TypeMapping mapping = new TypeMapping();
            mapping.Type = type.FullName;
            return mapping;
        }
    }
}
