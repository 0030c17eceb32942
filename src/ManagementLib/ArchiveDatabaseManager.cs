using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using ManagementLib.Models;
using MySqlConnector;

namespace ManagementLib
{
    /// <summary>
    /// Connects to one archive database, on MySQL or SQL Server as its Type says, and manages its
    /// yearly binary databases, named {Name}_BinaryData_{year}.
    /// </summary>
    public class ArchiveDatabaseManager
    {
        public string Type { get; }
        public string Name { get; }

        public ArchiveDatabaseManager(Database database)
        {
            Type = database.Type;
            Name = database.Name;
        }

        public IDbConnection EstablishConnection()
        {
            string settings = ConfigurationManager.ConnectionStrings[Type].ConnectionString;
            IDbConnection con = Type == "MySQL"
                ? (IDbConnection)new MySqlConnection(new MySqlConnectionStringBuilder(settings) { Database = Name }.ConnectionString)
                : new SqlConnection(new SqlConnectionStringBuilder(settings) { InitialCatalog = Name }.ConnectionString);
            con.Open();
            return con;
        }

        /// <summary>
        /// Whether the binary database of the given year exists; -1 stands for this year.
        /// </summary>
        public bool BinaryDBExists(IDbConnection con, int year)
        {
            using (IDbCommand cmd = con.CreateCommand())
            {
                cmd.CommandText = Type == "MySQL"
                    ? "SELECT COUNT(*) FROM INFORMATION_SCHEMA.SCHEMATA WHERE SCHEMA_NAME = @Name"
                    : "SELECT COUNT(*) FROM sys.databases WHERE name = @Name";
                Globals.AddParam(cmd, "@Name", BinaryDBName(year == -1 ? DateTime.Now.Year : year));
                return Convert.ToInt32(cmd.ExecuteScalar()) > 0;
            }
        }

        /// <summary>
        /// Creates this year's binary database with its DocumentBinaryData table.
        /// </summary>
        public void CreateBinaryDB(IDbConnection con)
        {
            string binDB = BinaryDBName(DateTime.Now.Year);
            using (IDbCommand cmd = con.CreateCommand())
            {
                cmd.CommandText = $"CREATE DATABASE {binDB}";
                cmd.ExecuteNonQuery();

                cmd.CommandText = Type == "MySQL"
                    ? $"CREATE TABLE {binDB}.DocumentBinaryData (BinaryDataID char(36) NOT NULL PRIMARY KEY, BinaryData LONGBLOB NOT NULL)"
                    : $"CREATE TABLE {binDB}.dbo.DocumentBinaryData (BinaryDataID char(36) NOT NULL PRIMARY KEY, BinaryData varbinary(max) NOT NULL)";
                cmd.ExecuteNonQuery();
            }
        }

        private string BinaryDBName(int year) => $"{Name}_BinaryData_{year}";
    }
}
