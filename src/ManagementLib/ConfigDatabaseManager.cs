using System.Collections.Generic;
using ManagementLib.Models;
using ManagementService;
using Microsoft.Data.Sqlite;

namespace ManagementLib
{
    /// <summary>
    /// Reads the archive databases listed in the configuration database.
    /// </summary>
    public class ConfigDatabaseManager
    {
        private readonly ConfigDatabaseConnector _databaseConnector = new ConfigDatabaseConnector();

        /// <summary>
        /// Content is the list of archive databases whose ID or name matches, or all of them when
        /// allDatabases is set; deleted ones are included only when includeDeleted is set.
        /// </summary>
        public ServiceResponse GetDatabase(string databaseID, string databaseName, bool includeDeleted, bool allDatabases)
        {
            List<Database> databases = new List<Database>();

            using (SqliteConnection con = _databaseConnector.EstablishConnection())
            using (SqliteCommand cmd = con.CreateCommand())
            {
                cmd.CommandText = @"SELECT Name, Type FROM Databases
                                    WHERE (@All = 1 OR ID = @ID OR Name = @Name) AND (@Deleted = 1 OR Deleted = 0)";
                cmd.Parameters.AddWithValue("@All", allDatabases);
                cmd.Parameters.AddWithValue("@ID", databaseID);
                cmd.Parameters.AddWithValue("@Name", databaseName);
                cmd.Parameters.AddWithValue("@Deleted", includeDeleted);

                using (SqliteDataReader reader = cmd.ExecuteReader())
                    while (reader.Read())
                        databases.Add(new Database { Name = reader.GetString(0), Type = reader.GetString(1) });
            }

            return new ServiceResponse { Content = databases };
        }
    }
}
