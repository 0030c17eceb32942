/*
 * Upgrades the configuration database first and then each archive database, and ends the process
 * with an exit code. The ConfigDB steps run in a fixed order on one SqliteConnection, and each
 * runs only if all before it returned true. That connection is closed before any archive is
 * opened. Each archive then gets its own connection from an ArchiveDatabaseManager and runs the
 * ArchiveDB steps under the same shared ok flag. The exit code is 0 when every step succeeded and
 * 200 after an error entry in the event log otherwise.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using DatabaseManager.Scripts;
using ManagementLib;
using ManagementLib.Models;
using ManagementService;
using Microsoft.Data.Sqlite;

namespace DatabaseManager.Handler
{
    public class DBVersionControl
    {
        /// <summary>
        /// These helpers are created once per instance: _databaseManager supplies the archive list
        /// and _databaseConnector the configuration connection.
        /// </summary>
        private readonly ConfigDatabaseManager _databaseManager = new ConfigDatabaseManager();
        private readonly ConfigDatabaseConnector _databaseConnector = new ConfigDatabaseConnector();
        private readonly ConfigDB _configScripts = new ConfigDB();
        private readonly ArchiveDB _archiveScripts = new ArchiveDB();

        /// <summary>
        /// Version is only written to the console; whether a step changes anything is decided by
        /// the checks inside that step. Every path that does not throw ends in Environment.Exit, so
        /// callers never get control back.
        /// </summary>
        public void DBVersionHandler(Version Version)
        {
            //list of databases
            List<Database> databases = (List<Database>)_databaseManager.GetDatabase("", "", false, true).Content;

            SqliteConnection conn = _databaseConnector.EstablishConnection();

            Console.WriteLine($@"{DateTime.Now:HH:mm:ss.ffff} - Version: {Version}");

            bool updated = false;

            // A null archive list ends the process with the success code 0 before any step runs.
            // An empty list still runs the configuration steps.
            if (databases == null) Environment.Exit(0);

            //BEGIN CONFIG
            // 8 set config
            bool ok = _configScripts.UpdateRolePermissions(conn);
            //9
            if (ok) ok = _configScripts.UpdateLicenseVersion(conn);
            //10
            if (ok) ok = _configScripts.UpdateRoleAnnotations(conn);
            //1_6
            if (ok) ok = _configScripts.UpdateRoles_16(conn);
            //1_8
            if (ok) ok = _configScripts.UpdateCFG_18(conn);
            //1_9
            if (ok) ok = _configScripts.UpdateRoles_19(conn);
            //END CONFIG

            conn.Close();

            //BEGIN DATABASES
            //go through databases

            if (databases.Count > 0)
                foreach (Database database in databases)
                {
                    ArchiveDatabaseManager adm = new ArchiveDatabaseManager(database);
                    IDbConnection con = adm.EstablishConnection();
                    // updated is reset for each archive so the loop below can run once per
                    // database. The binary-database check that follows sits outside the ok test,
                    // so it runs for every archive even after an earlier failure.
                    updated = false;

                    //0
                    if (!adm.BinaryDBExists(con, -1))
                        adm.CreateBinaryDB(con);

                    // The loop body runs at most once. A failed configuration step or an earlier
                    // archive's failure keeps ok false, so later archives are skipped. Inside,
                    // the first step that fails skips the steps after it.
                    while (ok && !updated)
                    {
                        //1
                        ok = _archiveScripts.UpdateArchiveDatabaseStructure(con, adm);
                        //2 
                        if (ok) ok = _archiveScripts.UpdatePreview(con, adm);
                        //3
                        if (ok) ok = _archiveScripts.UpdateDocumentVersion(con, database.Type, database.Name);
                        //4
                        if (ok) ok = _archiveScripts.UpdateAttributetbl(con, database.Type, database.Name);
                        //5
                        if (ok) ok = _archiveScripts.UpdateCategoryGroups(con, database.Type, database.Name);
                        //6
                        if (ok) ok = _archiveScripts.UpdateCategoryAutomaticDelete(con, database.Type, database.Name);
                        //7
                        if (ok) ok = _archiveScripts.UpdateAnnotations(con, database.Type, database.Name);
                        //7_5
                        if (ok) ok = _archiveScripts.UpdateSearchConfig(con, database.Type, database.Name);
                        //7_7
                        if (ok) ok = _archiveScripts.CreateSearchTemplateTable(con, database.Type, database.Name);
                        //7_8
                        if (ok) ok = _archiveScripts.UpdateAttributeRequiredField(con, database.Type, database.Name);
                        //1_6
                        if (ok) ok = _archiveScripts.UpdateArchive_16(con, database.Type, database.Name);
                        //1_8
                        if (ok) ok = _archiveScripts.UpdateArchive_18(con, database.Type, database.Name);
                        //1_9
                        if (ok) ok = _archiveScripts.UpdateArchive_19(con, adm);
                        //1_10
                        if (ok) ok = _archiveScripts.UpdateArchive_110(con, adm);
                        //1_11
                        if (ok) ok = _archiveScripts.UpdateArchive_1_11(con, adm);
                        //1_12
                        if (ok) ok = _archiveScripts.UpdateArchive_1_12(con, adm);
                        // This is set whether or not a step failed, so the loop never repeats;
                        // only a false ok carries the failure forward.
                        updated = true;
                    }

                    con.Close();
                }

            //END DATABASES

            //report error if needed
            if (ok)
            {
                Environment.Exit(0);
                return;
            }

            // This is reached when any configuration or archive step returned false. ConfigDB
            // steps have already logged their own exception; this adds one general entry before
            // exit code 200.
            Logger.EventViewLog(Logger.defaultSource,
                "ERROR while trying to update the Database, please contact an Administrator.",
                EventLogEntryType.Error, Logger.DBManager, Logger.Processing);

            Environment.Exit(200);
        }

        /// <summary>
        /// Turns an ExecuteScalar result into a number. A boxed int is returned as is, any string
        /// counts as 1, and everything else gives 0, including null when the query found no row.
        /// For example, the table lookup in UpdateCFG_18 yields "Role_Perm_Rel" and so 1 when the
        /// table exists, and null and so 0 when it does not.
        /// </summary>
        public static int ScalarHelper(object result)
        {
            switch (result)
            {
                case int value:
                    return Convert.ToInt32(value);
                case string _:
                    return 1;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Writes ex.ToString(), which includes the stack trace, as an error event, passing
        /// Logger.DBManager and Logger.Processing.
        /// </summary>
        public static void DBManagerErrorHandler(string Source, Exception ex, string step = "")
        {
            Logger.EventViewLog(Logger.defaultSource, ex.ToString(), EventLogEntryType.Error, Logger.DBManager,
                Logger.Processing);
        }
    }
}
