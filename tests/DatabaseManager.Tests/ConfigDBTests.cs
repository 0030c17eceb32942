/*
 * Runs ConfigDB upgrade steps against a temporary SQLite file that holds two roles and an empty
 * Config table. The tests check that only the Administrator role gains the new permissions, that
 * the SessionTimeout default is added once, and that a step whose table is absent returns false.
 * xUnit makes a new instance for each test, so each test gets its own file and connection.
 */
using System;
using System.IO;
using DatabaseManager.Scripts;
using Microsoft.Data.Sqlite;
using Xunit;

namespace DatabaseManager.Tests
{
    public class ConfigDBTests : IDisposable
    {
        private const string Administrator = "11110000-0000-0000-0000-000000000000";
        /// <summary>
        /// GetTempFileName creates an empty file, which SQLite opens as a new database; Dispose
        /// deletes it.
        /// </summary>
        private readonly string _file = Path.GetTempFileName();
        private readonly SqliteConnection _con;
        private readonly ConfigDB _steps = new ConfigDB();

        public ConfigDBTests()
        {
            _con = new SqliteConnection($"Data Source={_file}");
            _con.Open();
            // Roles starts with only RoleID and Name, so every permission column the tests read
            // must come from the steps; no License table is made, which the last test relies on.
            Execute("CREATE TABLE Roles (RoleID char(36) NOT NULL PRIMARY KEY, Name varchar(255));" +
                    "INSERT INTO Roles VALUES (@Administrator, 'Administrator'), ('33330000-0000-0000-0000-000000000000', 'Reader');" +
                    "CREATE TABLE Config (Setting varchar(255), Value varchar(255));");
        }

        public void Dispose()
        {
            // The connection is disposed before the file is deleted, because deleting a file that
            // is still open can fail.
            _con.Dispose();
            File.Delete(_file);
        }

        private object Execute(string sql)
        {
            using (SqliteCommand cmd = _con.CreateCommand())
            {
                cmd.CommandText = sql;
                cmd.Parameters.AddWithValue("@Administrator", Administrator);
                return cmd.ExecuteScalar();
            }
        }

        [Fact]
        public void OnlyTheAdministratorRoleIsGrantedTheNewPermissions()
        {
            // The four steps run in this order and each must report success.
            Assert.True(_steps.UpdateRolePermissions(_con));
            Assert.True(_steps.UpdateRoleAnnotations(_con));
            Assert.True(_steps.UpdateRoles_16(_con));
            Assert.True(_steps.UpdateRoles_19(_con));

            // Adds eleven permission columns. SQLite returns the integer sum as a long, so 11L
            // means every column is 1 for the Administrator, and 0L means all are 0 for the single
            // other role.
            const string granted = "DeleteDocument + DeleteDocumentPermanent + ViewDeletedDocuments + RestoreDocument + ArchiveDocument" +
                                   " + AddAnnotation + MoveDocument + EditLinks + ViewLinks + ResetIndex + GlobalSearch";
            Assert.Equal(11L, Execute($"SELECT {granted} FROM Roles WHERE RoleID = @Administrator"));
            Assert.Equal(0L, Execute($"SELECT {granted} FROM Roles WHERE RoleID <> @Administrator"));
        }

        [Fact]
        public void TheSessionTimeoutDefaultIsAddedOnlyWhenTheSettingIsMissing()
        {
            Assert.True(_steps.UpdateRoles_19(_con));
            Assert.Equal("15", Execute("SELECT Value FROM Config WHERE Setting = 'SessionTimeout'"));

            // The second run must keep the changed value and add no row; group_concat joins every
            // matching value, so a duplicate row would give "30,15".
            Execute("UPDATE Config SET Value = '30' WHERE Setting = 'SessionTimeout'");
            Assert.True(_steps.UpdateRoles_19(_con));
            Assert.Equal("30", Execute("SELECT group_concat(Value) FROM Config WHERE Setting = 'SessionTimeout'"));
        }

        [Fact]
        public void AStepWhoseTableIsMissingReturnsFalse()
        {
            // The constructor made no License table, so the step has to return false instead of
            // throwing.
            Assert.False(_steps.UpdateLicenseVersion(_con));
        }
    }
}
