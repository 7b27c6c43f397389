using System;
using System.Collections.Generic;
using System.Globalization;
using UFIDA.U8.ExpressionEditor.ResourceManager;

namespace UFIDA.U8.ExpressionEditor.Core
{
    /// <summary>
    /// The login values (user, account, date...) that Extend-mode arguments stand for. In run mode
    /// the SQL converter writes Property(name) into the SQL text, so it returns a SQL literal.
    /// </summary>
    public class InternalArgument
    {
        private IDictionary<string, object> values;

        public InternalArgument(IDictionary<string, object> values)
        {
            if (values == null)
                throw new ArgumentNullException("values");
            this.values = new Dictionary<string, object>(values, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Strings give N'...' with quotes doubled, dates 'yyyy-MM-dd HH:mm:ss', booleans 1/0,
        /// numbers invariant text, null NULL. An unknown name throws.
        /// </summary>
        public string Property(string name)
        {
            object value;
            if (!values.TryGetValue(name, out value))
                throw new ArgumentException(RsManager.GetString("Expression.001.NonrecArg", name));
            if (value == null || value is DBNull)
                return "NULL";
            if (value is DateTime)
                return "'" + ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
            if (value is bool)
                return (bool)value ? "1" : "0";
            if (value is string || value is char || value is Guid)
                return "N'" + value.ToString().Replace("'", "''") + "'";
            return System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
