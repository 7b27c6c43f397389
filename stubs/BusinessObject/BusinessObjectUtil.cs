// Stand-in for the UAP runtime's BusinessObjectUtil (UFIDA.U8.UAP.Runtime.BusinessObject), the server-side
// helper that runs SQL against the account's meta and data databases on SQL Server; not in the repository.
// It runs the given SQL through SqlClient on the connection strings named "UFMeta" and "UFData" in the
// application's configuration (connectionStrings).
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using UFIDA.U8.Silverlight.DataSet;

namespace UFIDA.U8.UAP.Runtime.BusinessObject
{
    public static class BusinessObjectUtil
    {
        public const string MetaConnectionName = "UFMeta";
        public const string DataConnectionName = "UFData";

        /// <summary>
        /// The first result set of the query on the meta database.
        /// </summary>
        public static DataTable ExcuteSqlQueryInMetaForDataTable(string sql)
        {
            return QueryTable(MetaConnectionName, sql);
        }

        /// <summary>
        /// The first result set of the query on the data database.
        /// </summary>
        public static DataTable ExcuteSqlQueryInDataForDataTable(string sql)
        {
            return QueryTable(DataConnectionName, sql);
        }

        /// <summary>
        /// The first column of the first row on the data database; null when there is no row or
        /// the value is NULL.
        /// </summary>
        public static object ExcuteSqlQueryInDataForObject(string sql)
        {
            using (SqlConnection connection = Open(DataConnectionName))
            using (SqlCommand command = new SqlCommand(sql, connection))
            {
                object value = command.ExecuteScalar();
                return value == DBNull.Value ? null : value;
            }
        }

        private static DataTable QueryTable(string connectionName, string sql)
        {
            System.Data.DataSet result = new System.Data.DataSet();
            using (SqlConnection connection = Open(connectionName))
            using (SqlDataAdapter adapter = new SqlDataAdapter(sql, connection))
            {
                adapter.Fill(result);
            }
            // Handed on as the client's data set reads it: the Microsoft DataSet's XML.
            StringWriter xml = new StringWriter();
            result.WriteXml(xml, System.Data.XmlWriteMode.WriteSchema);
            DataSet tables = new DataSet();
            tables.FromMSDataSet(xml.ToString());
            return tables.Tables.Count > 0 ? tables.Tables[0] : new DataTable();
        }

        private static SqlConnection Open(string connectionName)
        {
            ConnectionStringSettings setting = ConfigurationManager.ConnectionStrings[connectionName];
            if (setting == null || string.IsNullOrEmpty(setting.ConnectionString))
            {
                throw new InvalidOperationException(string.Format("No connection string named '{0}' is configured.", connectionName));
            }
            SqlConnection connection = new SqlConnection(setting.ConnectionString);
            connection.Open();
            return connection;
        }
    }
}
