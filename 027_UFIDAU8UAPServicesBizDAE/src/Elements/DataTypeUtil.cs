/*
 * Converts between type names, DataTypeEnum values and stored text. Parse maps SQL Server and .NET
 * type names to an enum value, and ToSqlDbType maps back to a SQL column type. ConvertTo and
 * ToString turn values to and from text, and GetDefaultValue gives an initial value per type.
 */
using System;

namespace UFIDA.U8.UAP.Services.BizDAE.Elements
{
	public class DataTypeUtil
	{
		/// <summary>
		/// The name is trimmed and lower-cased first, so " NVarChar " gives String; any name not
		/// listed, including an empty one, gives Object.
		/// </summary>
		public static DataTypeEnum Parse(string str)
		{
			str = str.Trim().ToLower();
			if(str == "bigint" || str == "int64" || str == "long")
				return DataTypeEnum.Int64;
			else if(str == "int" || str == "int32")
				return DataTypeEnum.Int32;
			else if(str == "smallint" || str == "int16" || str == "short")
				return DataTypeEnum.Int16;
			else if(str == "tinyint" || str == "byte")
				return DataTypeEnum.Byte;
			else if(str == "bit" || str == "boolean")
				return DataTypeEnum.Boolean;
			else if(str == "smallmoney" || str == "money" || str == "numeric" || str == "decimal")
				return DataTypeEnum.Decimal;
			else if(str == "float" || str == "double")
                return DataTypeEnum.Double;
			else if(str == "real" || str == "single")
				return DataTypeEnum.Single;
			else if(str == "smalldatetime" || str == "datetime")
				return DataTypeEnum.DateTime;
			else if(str == "char" || str == "varchar" || str == "nchar"
				 || str == "nvarchar" || str == "string")
				return DataTypeEnum.String;
			else if(str == "text" || str == "ntext" || str == "text")
				return DataTypeEnum.Text;
            else if (str == "binary" || str == "varbinary" || str == "image" || str == "timestamp" || str == "array")
				return DataTypeEnum.Array;
			else if(str == "uniqueidentifier" || str == "guid")
				return DataTypeEnum.Guid;
			else
				return DataTypeEnum.Object;
		}
		/// <summary>
		/// An empty string gives a default for the number types, Boolean and DateTime. For the
		/// number types the default is a zero of the target type.
		/// </summary>
		public static object ConvertTo(object value, DataTypeEnum type)
		{
			// Each case returns the boxed type that matches the enum, so callers can cast the
			// result directly; for example ConvertTo("12", Int16) returns a boxed short 12.
			switch (type)
			{
				case DataTypeEnum.Byte:
                    if (value is string && (string)value == "")
                        return (byte)0;
                    else
                        return Convert.ToByte(value);
				case DataTypeEnum.Int16:
                    if (value is string && (string)value == "")
                        return (Int16)0;
                    else
					    return Convert.ToInt16(value);
				case DataTypeEnum.Int32:
                    if (value is string && (string)value == "")
                        return 0;
                    else
					    return Convert.ToInt32(value);
				case DataTypeEnum.Int64:
                    if (value is string && (string)value == "")
                        return (Int64)0;
                    else
					    return Convert.ToInt64(value);
				case DataTypeEnum.Single:
                    if (value is string && (string)value == "")
                        return 0f;
                    else
					    return Convert.ToSingle(value);
				case DataTypeEnum.Decimal:
                    if (value is string && (string)value == "")
                        return 0m;
                    else
					    return Convert.ToDecimal(value);
				case DataTypeEnum.Double:
                    if (value is string && (string)value == "")
                        return 0d;
                    else
					    return Convert.ToDouble(value);
				case DataTypeEnum.Boolean:
                    if (value is string && (string)value == "")
                        return false;
                    else
					    return Convert.ToBoolean(value);
				// Non-empty values must be strings here; DateTime.Parse reads them with the
				// current culture.
				case DataTypeEnum.DateTime:
                    if (value is string && (string)value == "")
                        return DateTime.MinValue;
                    else
                        return DateTime.Parse((string)value);
				case DataTypeEnum.String:
				case DataTypeEnum.Text:
					return Convert.ToString(value);
				// Array expects Base64 text and Guid expects its text form, the same forms
				// ToString writes, so ToString followed by ConvertTo gives the value back.
				case DataTypeEnum.Array:
                    return Convert.FromBase64String((string)value);
				case DataTypeEnum.Guid:
                    return new Guid((string)value);
				// Object and any other value pass through unchanged.
				default:
					return value;
			}

		}
		/// <summary>
		/// Array values must be byte arrays and Guid values must be Guid, otherwise the cast
		/// throws; all other types go through Convert.ToString.
		/// </summary>
		public static string ToString(object value, DataTypeEnum type)
		{
            switch (type)
            {
                case DataTypeEnum.Array:
                    return Convert.ToBase64String((byte[])value);
                case DataTypeEnum.Guid:
                    return ((Guid)value).ToString();
                default:
                    return Convert.ToString(value);
            }
        }

		//返回类型的默认值
		public static object GetDefaultValue(DataTypeEnum type)
		{
			// DateTime and Guid give a new value on every call (the current time, a fresh Guid),
			// and Object gives a new plain object, so repeated calls are not equal; ConvertTo
			// instead gives DateTime.MinValue for an empty string.
			switch (type)
			{
				case DataTypeEnum.Byte:
					return (byte)0;
				case DataTypeEnum.Int16:
					return (Int16)0;
				case DataTypeEnum.Int32:
					return 0;
				case DataTypeEnum.Int64:
					return (Int64)0;
				case DataTypeEnum.Single:
					return 0f;
				case DataTypeEnum.Decimal:
                    return 0m;
				case DataTypeEnum.Double:
					return 0d;
				case DataTypeEnum.Boolean:
					return false;
				case DataTypeEnum.DateTime:
					return DateTime.Now;
				case DataTypeEnum.String:
				case DataTypeEnum.Text:
					return "";
				case DataTypeEnum.Array:
					return new byte[]{};
				case DataTypeEnum.Guid:
					return Guid.NewGuid();
				default:
					return new Object();
			}
		}

		/// <summary>
		/// Mostly the reverse of Parse: "bigint" parses to Int64 and Int64 maps back to "bigint",
		/// and Double maps to "float", which parses back to Double. String, Object and any unlisted
		/// value all give nvarchar(4000), and Array gives varbinary(8000).
		/// </summary>
		public static string ToSqlDbType(DataTypeEnum type)
		{
			switch( type)
			{
				case DataTypeEnum.Array:
					return "varbinary(8000)";
				case DataTypeEnum.Boolean:
					return "bit";
				case DataTypeEnum.Byte:
					return "tinyint";
				case DataTypeEnum.DateTime:
					return "datetime";
				case DataTypeEnum.Decimal:
					return "decimal";
				case DataTypeEnum.Double:
					return "float";
				case DataTypeEnum.Guid:
					return "uniqueidentifier";
				case DataTypeEnum.Int16:
					return "smallint";
				case DataTypeEnum.Int32:
					return "int";
				case DataTypeEnum.Int64:
					return "bigint";
				case DataTypeEnum.Single:
					return "real";
				case DataTypeEnum.String:
					return "nvarchar(4000)";
				case DataTypeEnum.Text:
					return "ntext";
				case DataTypeEnum.Object:
					return "nvarchar(4000)";
				default:
					return "nvarchar(4000)";
			}
		}
	}
}
