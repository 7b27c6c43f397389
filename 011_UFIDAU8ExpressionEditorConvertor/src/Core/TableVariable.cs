using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UFIDA.U8.ExpressionEditor.Core
{
    /// <summary>
    /// Collects the @variables and fields a SQL formula uses and wraps the formula into a runnable
    /// batch: the variables are declared, the fields become columns of the table variable @name and
    /// the formula is selected from it. Each name is kept once, with the first type given.
    /// </summary>
    public class TableVariable
    {
        private string name;
        private List<KeyValuePair<string, string>> variables = new List<KeyValuePair<string, string>>();
        private List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public TableVariable(string name)
        {
            this.name = name;
        }

        public void AddVariable(string name, string type)
        {
            Add(variables, name, type);
        }

        public void AddField(string name, string type)
        {
            Add(fields, name, type);
        }

        /// <summary>
        /// With variable @d (datetime) and fields Qty, Price (decimal) and table "tv":
        /// DECLARE @d datetime / DECLARE @tv TABLE (Qty decimal, Price decimal) / SELECT sql FROM @tv.
        /// Without fields only "SELECT sql" follows the declarations.
        /// </summary>
        public string GenerateSql(string expressionSql)
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> v in variables)
                sb.AppendFormat("DECLARE {0} {1}", v.Key, v.Value).AppendLine();
            if (fields.Count == 0)
                return sb.AppendFormat("SELECT {0}", expressionSql).ToString();
            sb.AppendFormat("DECLARE @{0} TABLE ({1})", name,
                string.Join(", ", fields.Select(f => f.Key + " " + f.Value).ToArray())).AppendLine();
            return sb.AppendFormat("SELECT {0} FROM @{1}", expressionSql, name).ToString();
        }

        private static void Add(List<KeyValuePair<string, string>> list, string name, string type)
        {
            if (!list.Any(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase)))
                list.Add(new KeyValuePair<string, string>(name, type));
        }
    }
}
