/*
 * Starts the database manager by recording the executing assembly's version and logging
 * timestamped startup messages. It then passes that version to DBVersionControl for the missing
 * tables and columns check. On shutdown it closes each registered service host in turn.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using DatabaseManager.Handler;

namespace DatabaseManager
{
    public static class DBManagerCore
    {
        /// <summary>
        /// Stays an empty 0.0 version until LaunchPortal runs.
        /// </summary>
        public static Version DBManagerVersion = new Version();
        private static readonly List<ServiceHost> HostsToClose = new List<ServiceHost>();

        public static void LaunchPortal()
        {
            var act = new DBVersionControl();
            var assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version;
            DBManagerVersion = new Version(assemblyVersion.Major, assemblyVersion.Minor, assemblyVersion.Build, assemblyVersion.Revision);

            Console.WriteLine($"{DateTime.Now:HH:mm:ss.ffff} - Starting Database Manager Version: {DBManagerVersion}");
            Console.WriteLine($"{DateTime.Now:HH:mm:ss.ffff} - Database Manager started");
            Console.ForegroundColor = ConsoleColor.Yellow;
            Console.WriteLine($"{DateTime.Now:HH:mm:ss.ffff} - Checking Database for missing Tables/Columns");
            Console.ForegroundColor = ConsoleColor.White;
            // Receives the raw assembly version rather than DBManagerVersion; any output written
            // during the check appears in white.
            act.DBVersionHandler(assemblyVersion);
            Console.ForegroundColor = ConsoleColor.Green;
            Console.WriteLine($"{DateTime.Now:HH:mm:ss.ffff} - Done checking Databse");
            Console.ForegroundColor = ConsoleColor.White;
        }

        public static void ShutDown()
        {
            Console.WriteLine($"{DateTime.Now:HH:mm:ss.ffff} - Shutting down Service");
            foreach (var host in HostsToClose)
            {
                // A failing Close is logged and the loop continues, so one faulty host does not
                // stop the rest.
                try
                {
                    host.Close();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.ToString());
                }
                // Pauses two seconds per host, so shutdown takes roughly two seconds times the
                // host count.
                Thread.Sleep(2000);
            }
        }
    }
}
