/*
 * Helpers that the integration tests share. LoadSamples fills a temporary folder for each archive
 * name, Run starts the program under mono in that folder with its event log sent to files, and
 * Scalar, ConfigScalar, ColumnExists and DatabaseExists read the MySQL archive and the SQLite
 * configuration back. The MySQL connection string is read from the program's own .config file, so
 * the tests reach the same server the program uses.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Data.Sqlite;
using MySqlConnector;
using Xunit;

namespace DatabaseManager.Tests
{
    /// <summary>
    /// Loads the sample databases under a fresh archive name, runs the built DatabaseManager.exe
    /// on them as the start command does, and reads the results back.
    /// </summary>
    public static class Harness
    {
        /// <summary>
        /// The program is expected beside the test assembly in the same output folder.
        /// </summary>
        public static readonly string BinDir = AppDomain.CurrentDomain.BaseDirectory;
        public static readonly string Exe = Path.Combine(BinDir, "DatabaseManager.exe");

        /// <summary>
        /// Static fields are initialized in the order they are written, so BinDir and Exe are set
        /// before FindRepoRoot and the .config lookup use them.
        /// </summary>
        private static readonly string RepoRoot = FindRepoRoot();
        /// <summary>
        /// Takes the first add element named MySQL; First throws if the file has none.
        /// </summary>
        private static readonly string MySqlSetting = XDocument.Load(Exe + ".config").Descendants("add")
            .First(e => (string)e.Attribute("name") == "MySQL").Attribute("connectionString").Value;

        /// <summary>
        /// "Test" plus ten hex digits of a new GUID, giving each test its own archive name.
        /// </summary>
        public static string NewArchiveName() => "Test" + Guid.NewGuid().ToString("N").Substring(0, 10);

        /// <summary>
        /// Loads the samples for the archive name; returns the working folder that holds
        /// stubs/data/config.db, which lists that archive.
        /// </summary>
        public static string LoadSamples(string name)
        {
            // One folder under the temp path for each archive name; CreateDirectory does nothing
            // if the folder already exists.
            string dir = Path.Combine(Path.GetTempPath(), "dbmanager-tests", name);
            Directory.CreateDirectory(dir);
            // The script path is quoted in case it contains spaces; the name is passed as the
            // script's single argument.
            var info = new ProcessStartInfo("bash", $"\"{Path.Combine(RepoRoot, "stubs", "load-samples.sh")}\" {name}")
            {
                WorkingDirectory = dir,
                UseShellExecute = false
            };
            using (Process process = Process.Start(info))
            {
                process.WaitForExit();
                // A nonzero exit from the loader fails the test here, before the program runs.
                Assert.Equal(0, process.ExitCode);
            }
            return dir;
        }

        public static (int ExitCode, string Output) Run(string dir)
        {
            // Runs in the folder that LoadSamples filled, because that folder holds
            // stubs/data/config.db.
            var info = new ProcessStartInfo("mono", $"\"{Exe}\"")
            {
                WorkingDirectory = dir,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            // With "local:" and a path, Mono's EventLog writes entries as files under that folder,
            // which EventLog(dir) then reads.
            info.EnvironmentVariables["MONO_EVENTLOG_TYPE"] = "local:" + Path.Combine(dir, "eventlog");
            using (Process process = Process.Start(info))
            {
                // Standard input is closed at once, so any read from the console gets end of input
                // instead of waiting.
                process.StandardInput.Close();
                // All output is read before WaitForExit, so a full pipe cannot block the child
                // while the test waits for it.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return (process.ExitCode, output);
            }
        }

        /// <summary>All event log entries that runs in the folder wrote.</summary>
        public static string EventLog(string dir)
        {
            string log = Path.Combine(dir, "eventlog");
            // Returns an empty string when nothing was logged and no folder exists; otherwise it
            // joins the text of every .log file in all subfolders.
            return Directory.Exists(log)
                ? string.Concat(Directory.GetFiles(log, "*.log", SearchOption.AllDirectories).Select(File.ReadAllText))
                : "";
        }

        /// <summary>
        /// Opens a new connection on each call, with the given database as the default schema, and
        /// returns the first column of the first row or null.
        /// </summary>
        public static object Scalar(string database, string sql, params MySqlParameter[] parameters)
        {
            var settings = new MySqlConnectionStringBuilder(MySqlSetting) { Database = database };
            using (var con = new MySqlConnection(settings.ConnectionString))
            using (MySqlCommand cmd = con.CreateCommand())
            {
                con.Open();
                cmd.CommandText = sql;
                cmd.Parameters.AddRange(parameters);
                return cmd.ExecuteScalar();
            }
        }

        public static object ConfigScalar(string dir, string sql)
        {
            using (var con = new SqliteConnection($"Data Source={dir}/stubs/data/config.db"))
            using (SqliteCommand cmd = con.CreateCommand())
            {
                con.Open();
                cmd.CommandText = sql;
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// SHOW COLUMNS returns one row for each matching column, so no row gives a null scalar and
        /// false; the table name is put into the SQL text, while the column name is bound.
        /// </summary>
        public static bool ColumnExists(string database, string table, string column) =>
            Scalar(database, $"SHOW COLUMNS FROM {table} LIKE @Column", new MySqlParameter("@Column", column)) != null;

        /// <summary>
        /// Reads information_schema, so the answer does not depend on the database already
        /// existing.
        /// </summary>
        public static bool DatabaseExists(string database) =>
            Convert.ToInt32(Scalar("information_schema", "SELECT COUNT(*) FROM SCHEMATA WHERE SCHEMA_NAME = @Name", new MySqlParameter("@Name", database))) == 1;

        /// <summary>
        /// Climbs from the output folder through its parents until one holds stubs/load-samples.sh;
        /// TrimEnd drops a trailing separator so that GetDirectoryName returns the parent and not
        /// the same folder.
        /// </summary>
        private static string FindRepoRoot()
        {
            string dir = BinDir;
            while (!File.Exists(Path.Combine(dir, "stubs", "load-samples.sh")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            return dir;
        }
    }
}
