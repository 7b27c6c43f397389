// Stand-in for the ADO COM library (ADODB): a connection opened over SqlClient to the server that the
// OLE DB connection string names (its Provider part dropped).
using System.Data.Common;
using System.Data.SqlClient;

namespace ADODB
{
    public interface Connection
    {
        string ConnectionString { get; set; }
        void Open(string connectionString, string userId, string password, int options);
        void Close();
    }

    public class ConnectionClass : Connection
    {
        private SqlConnection connection;

        public string ConnectionString { get; set; }

        public void Open(string connectionString, string userId, string password, int options)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = string.IsNullOrEmpty(connectionString) ? ConnectionString : connectionString;
            builder.Remove("Provider");
            connection = new SqlConnection(builder.ConnectionString);
            connection.Open();
        }

        public void Close()
        {
            if (connection != null)
                connection.Close();
        }
    }
}
