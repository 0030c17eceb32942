using System;
using System.Collections.Generic;
using System.Data;
using DatabaseManager.Handler;
using Microsoft.Data.Sqlite;

namespace DatabaseManager.Scripts
{
    public class ConfigDB
    {
        /// <summary>
        /// Adds the five document permission columns to Roles and fills them for every role. The
        /// existence check looks only at DeleteDocument, so that one column stands for the whole
        /// set.
        /// </summary>
        public bool UpdateRolePermissions(SqliteConnection con)
        {
            try
            {
                SqliteCommand cmd = con.CreateCommand();
                cmd.CommandText =
                    @"SELECT Count(*) AS ColExists FROM pragma_table_info('Roles') WHERE name='DeleteDocument'";
                SqliteDataReader reader = cmd.ExecuteReader();

                // The count stays -1 if the query yields no row, which falls through to the
                // no-changes path and returns true. Only a count of 0 starts the migration.
                int count = -1;

                if (reader.HasRows)
                    while (reader.Read())
                        count = int.Parse(reader.GetString(0));
                reader.Close();
                cmd.Dispose();

                // ExecuteNonQuery runs each ALTER statement of the batch in turn, and the role
                // updates below join the same transaction.
                if (count == 0)
                {
                    // The statements run one after another as a single batch in a transaction
                    // with the role updates; a failure partway goes to the catch, and closing the
                    // connection rolls it all back, so a rerun finds the columns missing.
                    SqliteTransaction transaction = con.BeginTransaction();
                    cmd.Transaction = transaction;
                    cmd.CommandText =
                        "ALTER TABLE Roles ADD DeleteDocument INT; ALTER TABLE Roles ADD DeleteDocumentPermanent INT; ALTER TABLE Roles ADD ViewDeletedDocuments INT; ALTER TABLE Roles ADD RestoreDocument INT; ALTER TABLE Roles ADD ArchiveDocument INT;";
                    cmd.ExecuteNonQuery();

                    cmd.CommandText = "SELECT RoleID FROM Roles";
                    reader = cmd.ExecuteReader();

                    // RoleIDs are buffered and the reader is closed before any update runs,
                    // because the same command object is reused for the updates.
                    List<string> roles = new List<string>();

                    if (reader.HasRows)
                        while (reader.Read())
                            roles.Add(reader.GetString(0));
                    reader.Close();

                    // The fixed RoleID gets 1 in all five new columns and each other role gets 0.
                    // A Roles table with no rows just commits the added columns.
                    foreach (string role in roles)
                        if (role == "11110000-0000-0000-0000-000000000000")
                        {
                            cmd.CommandText =
                                "UPDATE Roles SET DeleteDocument = 1, DeleteDocumentPermanent = 1, ViewDeletedDocuments = 1, RestoreDocument = 1, ArchiveDocument = 1 WHERE RoleID = @RoleID";
                            // The parameter is added and then cleared for each role, so every
                            // UPDATE carries exactly one @RoleID.
                            cmd.Parameters.AddWithValue("@RoleID", role);
                            cmd.ExecuteNonQuery();

                            cmd.Parameters.Clear();
                        }
                        else
                        {
                            cmd.CommandText =
                                "UPDATE Roles SET DeleteDocument = 0, DeleteDocumentPermanent = 0, ViewDeletedDocuments = 0, RestoreDocument = 0, ArchiveDocument = 0 WHERE RoleID = @RoleID";
                            cmd.Parameters.AddWithValue("@RoleID", role);
                            cmd.ExecuteNonQuery();

                            cmd.Parameters.Clear();
                        }

                    transaction.Commit();
                    cmd.Dispose();

                    //Return and signal that the DB has been updated
                    return true;
                }

                Console.WriteLine($@"{DateTime.Now:HH:mm:ss.ffff} - UpdateRolePermissions - no changes necessary");

                return true;
            }
            catch (Exception ex)
            {
                // The exception is logged and false is returned, so the caller skips every later
                // configuration and archive step.
                DBVersionControl.DBManagerErrorHandler("UpdateConfigRolesTable", ex);
                return false;
            }
        }

        /// <summary>
        /// Follows the UpdateRolePermissions pattern for the single AddAnnotation column, but
        /// without a transaction. The ALTER and each UPDATE commit on their own, so after a failure
        /// during the role updates the column stays, and a rerun reports that no changes are
        /// necessary.
        /// </summary>
        public bool UpdateRoleAnnotations(SqliteConnection con)
        {
            try
            {
                SqliteCommand cmd = con.CreateCommand();
                cmd.CommandText =
                    @"SELECT Count(*) AS ColExists FROM pragma_table_info('Roles') WHERE name='AddAnnotation';";
                SqliteDataReader reader = cmd.ExecuteReader();

                int count = -1;

                if (reader.HasRows)
                    while (reader.Read())
                        count = int.Parse(reader.GetString(0));

                reader.Close();
                cmd.Dispose();

                if (count == 0)
                {
                    cmd.CommandText = "ALTER TABLE Roles ADD AddAnnotation INT";
                    cmd.ExecuteNonQuery();

                    const string sql = "SELECT RoleID FROM Roles";
                    cmd.CommandText = sql;

                    reader = cmd.ExecuteReader();

                    List<string> roles = new List<string>();

                    if (reader.HasRows)
                        while (reader.Read())
                            roles.Add(reader.GetString(0));

                    reader.Close();

                    // Only the fixed RoleID is given AddAnnotation = 1; all other roles get 0.
                    foreach (string role in roles)
                        if (role == "11110000-0000-0000-0000-000000000000")
                        {
                            cmd.CommandText = "UPDATE Roles SET AddAnnotation = 1 WHERE RoleID = @RoleID";
                            cmd.Parameters.AddWithValue("@RoleID", role);
                            cmd.ExecuteNonQuery();

                            cmd.Parameters.Clear();
                        }
                        else
                        {
                            cmd.CommandText = "UPDATE Roles SET AddAnnotation = 0 WHERE RoleID = @RoleID";
                            cmd.Parameters.AddWithValue("@RoleID", role);
                            cmd.ExecuteNonQuery();

                            cmd.Parameters.Clear();
                        }

                    cmd.Dispose();

                    //Return and signal that the DB has been updated
                    return true;
                }

                Console.WriteLine($@"{DateTime.Now:HH:mm:ss.ffff} - UpdateRoleAnnotations - no changes necessary");

                return true;
            }
            catch (Exception ex)
            {
                DBVersionControl.DBManagerErrorHandler("UpdateConfigRolesAddAnnotation", ex);
                return false;
            }
        }

        /// <summary>
        /// Adds a Version VARCHAR(20) column to License when it is missing. No default is given and
        /// no backfill runs, so existing rows read NULL.
        /// </summary>
        public bool UpdateLicenseVersion(SqliteConnection con)
        {
            try
            {
                SqliteCommand cmd = con.CreateCommand();
                cmd.CommandText =
                    @"SELECT Count(*) AS ColExists FROM pragma_table_info('License') WHERE name='Version'";
                SqliteDataReader reader = cmd.ExecuteReader();

                int count = -1;

                if (reader.HasRows)
                    while (reader.Read())
                        count = int.Parse(reader.GetString(0));

                reader.Close();
                cmd.Dispose();

                if (count == 0)
                {
                    cmd.CommandText = "ALTER TABLE License ADD Version VARCHAR(20)";
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();

                    //Return and signal that the DB has been updated
                    return true;
                }

                Console.WriteLine($@"{DateTime.Now:HH:mm:ss.ffff} - UpdateLicenseVersion - no changes necessary");

                return true;
            }
            catch (Exception ex)
            {
                DBVersionControl.DBManagerErrorHandler("UpdateLicenseTable", ex);
                return false;
            }
        }

        /// <summary>
        /// Adds the version 1.6 role columns MoveDocument, EditLinks and ViewLinks together, keyed
        /// on MoveDocument alone. No transaction wraps the batch or the role updates that follow
        /// it.
        /// </summary>
        public bool UpdateRoles_16(SqliteConnection con)
        {
            try
            {
                SqliteCommand cmd = con.CreateCommand();
                cmd.CommandText =
                    @"SELECT Count(*) AS ColExists FROM pragma_table_info('Roles') WHERE name='MoveDocument'";
                SqliteDataReader reader = cmd.ExecuteReader();

                int count = -1;

                if (reader.HasRows)
                    while (reader.Read())
                        count = int.Parse(reader.GetString(0));
                reader.Close();
                cmd.Dispose();

                if (count == 0)
                {
                    cmd.CommandText =
                        "ALTER TABLE Roles ADD MoveDocument INT; ALTER TABLE Roles ADD EditLinks INT; ALTER TABLE Roles ADD ViewLinks INT;";
                    cmd.ExecuteNonQuery();

                    cmd.CommandText = "SELECT RoleID FROM Roles";
                    reader = cmd.ExecuteReader();

                    List<string> roles = new List<string>();

                    if (reader.HasRows)
                        while (reader.Read())
                            roles.Add(reader.GetString(0));
                    reader.Close();

                    // The fixed RoleID gets 1 in all three columns and every other role gets 0.
                    foreach (string role in roles)
                        if (role == "11110000-0000-0000-0000-000000000000")
                        {
                            cmd.CommandText =
                                "UPDATE Roles SET MoveDocument = 1, EditLinks = 1, ViewLinks = 1 WHERE RoleID = @RoleID";
                            cmd.Parameters.AddWithValue("@RoleID", role);
                            cmd.ExecuteNonQuery();

                            cmd.Parameters.Clear();
                        }
                        else
                        {
                            cmd.CommandText =
                                "UPDATE Roles SET MoveDocument = 0, EditLinks = 0, ViewLinks = 0 WHERE RoleID = @RoleID";
                            cmd.Parameters.AddWithValue("@RoleID", role);
                            cmd.ExecuteNonQuery();

                            cmd.Parameters.Clear();
                        }

                    cmd.Dispose();

                    //Return and signal that the DB has been updated
                    return true;
                }

                Console.WriteLine($@"{DateTime.Now:HH:mm:ss.ffff} - UpdateRolePermissions Ver 1.6 - no changes necessary");

                return true;
            }
            catch (Exception ex)
            {
                DBVersionControl.DBManagerErrorHandler("UpdateRoles_16", ex);
                return false;
            }
        }

        /// <summary>
        /// Makes two independent checks: the Role_Perm_Rel table and the StaticPerm column on
        /// Roles. Because each is checked on its own, a run that stopped after creating the table
        /// still adds the column next time.
        /// </summary>
        public bool UpdateCFG_18(SqliteConnection con)
        {
            try
            {
                SqliteCommand cmd = con.CreateCommand();
                cmd.CommandText = "SELECT Name FROM sqlite_master WHERE type = 'table' AND name = 'Role_Perm_Rel';";

                // ScalarHelper maps the returned table name to 1 and the null of an absent table
                // to 0.
                if (DBVersionControl.ScalarHelper(cmd.ExecuteScalar()) == 1)
                {
                    Console.WriteLine(
                        $@"{DateTime.Now:HH:mm:ss.ffff} - UpdateCFG_18 - Role_Perm_Rel - no changes necessary");
                }
                else
                {
                    cmd.CommandText =
                        $@"CREATE TABLE Role_Perm_Rel (
                                            RoleID char(36) NOT NULL,
                                            PermissionID char(36) NOT NULL
                                        );";
                    cmd.ExecuteNonQuery();
                    cmd.Parameters.Clear();
                }

                cmd.CommandText = "SELECT Count(*) AS ColExists FROM pragma_table_info('Roles') WHERE name='StaticPerm'";

                // Convert.ToInt32 turns the numeric COUNT result into an int; 1 means the column
                // already exists.
                if (Convert.ToInt32(cmd.ExecuteScalar()) == 1)
                {
                    Console.WriteLine(
                        $@"{DateTime.Now:HH:mm:ss.ffff} - UpdateCFG_18 - StaticPerm Column - no changes necessary");
                }
                else
                {
                    // With DEFAULT 1, SQLite gives every existing role the value 1, so no per-role
                    // update is needed here.
                    cmd.CommandText = "ALTER TABLE Roles ADD StaticPerm INT DEFAULT 1";
                    cmd.ExecuteNonQuery();
                }

                cmd.Dispose();
                //Return and signal that the DB has been updated
                return true;
            }
            catch (Exception ex)
            {
                DBVersionControl.DBManagerErrorHandler("UpdateRoles_18", ex);
                return false;
            }
        }

                /// <summary>
                /// Makes the version 1.9 changes: the ResetIndex and GlobalSearch role columns,
                /// keyed on ResetIndex alone, and a default SessionTimeout row in Config. The two
                /// parts are checked independently, so the setting is added even when the columns
                /// already exist.
                /// </summary>
                public bool UpdateRoles_19(SqliteConnection con)
        {
            try
            {
                SqliteCommand cmd = con.CreateCommand();
                cmd.CommandText = @"SELECT Count(*) AS ColExists FROM pragma_table_info('Roles') WHERE name='ResetIndex'";

                if (Convert.ToInt32(cmd.ExecuteScalar()) == 1)
                {
                    Console.WriteLine($@"{DateTime.Now:HH:mm:ss.ffff} - UpdateRolePermissions Ver 1.9 - add ResetIndex col, add GlobalSearch col - no changes necessary");
                }
                else
                {
                    cmd.CommandText = @"ALTER TABLE Roles ADD ResetIndex INT; ALTER TABLE Roles ADD GlobalSearch INT;";
                    cmd.ExecuteNonQuery();

                    // RoleID is read from column 0 of SELECT *, so this relies on RoleID being the
                    // first column of Roles.
                    cmd.CommandText = @"SELECT * FROM Roles";

                    var reader = cmd.ExecuteReader();

                    var roles = new List<string>();

                    // Read returns false at once on an empty table, so no roles are collected and
                    // no update runs.
                    while (reader.Read())
                        roles.Add(reader.GetString(0));
                    reader.Close();

                    foreach (string role in roles)
                        if (role == "11110000-0000-0000-0000-000000000000")
                        {
                            cmd.CommandText =
                                @"UPDATE Roles SET ResetIndex = 1, GlobalSearch = 1 WHERE RoleID = @RoleID";
                            cmd.Parameters.AddWithValue("@RoleID", role);
                            cmd.ExecuteNonQuery();

                            cmd.Parameters.Clear();
                        }
                        else
                        {
                            cmd.CommandText =
                                @"UPDATE Roles SET ResetIndex = 0, GlobalSearch = 0 WHERE RoleID = @RoleID";
                            cmd.Parameters.AddWithValue("@RoleID", role);
                            cmd.ExecuteNonQuery();

                            cmd.Parameters.Clear();
                        }
                }

                // A count of 1 means the setting is present; a count of 0 inserts the default
                // value of 15.
                cmd.CommandText = @"SELECT COUNT(Setting) FROM Config WHERE Setting = 'SessionTimeout'";
                if (Convert.ToInt32(cmd.ExecuteScalar()) == 1)
                {
                    Console.WriteLine($@"{DateTime.Now:HH:mm:ss.ffff} - UpdateRolePermissions Ver 1.9 - add default session timeout - no changes necessary");
                }
                else
                {
                    // The VALUES list names no columns, so this depends on Config having exactly
                    // two columns with Setting first.
                    cmd.CommandText = @"INSERT INTO Config VALUES ('SessionTimeout', '15')";
                    cmd.ExecuteNonQuery();
                }

                cmd.Dispose();
                //Return and signal that the DB has been updated
                return true;
            }
            catch (Exception ex)
            {
                DBVersionControl.DBManagerErrorHandler("UpdateRoles_19", ex);
                return false;
            }
        }
    }
}
