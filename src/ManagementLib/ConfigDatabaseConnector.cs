using System.Configuration;
using Microsoft.Data.Sqlite;

namespace ManagementLib
{
    /// <summary>
    /// Opens the configuration database named by the ConfigDB connection string.
    /// </summary>
    public class ConfigDatabaseConnector
    {
        public SqliteConnection EstablishConnection()
        {
            SqliteConnection con = new SqliteConnection(ConfigurationManager.ConnectionStrings["ConfigDB"].ConnectionString);
            con.Open();
            return con;
        }
    }
}
