/*
 * Checks that Globals.DateFactory reads both old forms and hands other text to DateTime.Parse, and
 * that DBManagerCore.ShutDown prints its message and closes each host in its private static
 * HostsToClose list, which the test reaches by reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using ManagementLib;
using Xunit;

namespace DatabaseManager.Tests
{
    public class CoreTests
    {
        [Fact]
        public void DateFactoryReadsTheOldFormWithAndWithoutTimeAndParsesAnyOther()
        {
            Assert.Equal(new DateTime(2023, 3, 14), Globals.DateFactory("14.03.2023"));
            Assert.Equal(new DateTime(2023, 3, 14, 8, 30, 5), Globals.DateFactory("14.03.2023 08:30:05"));
            // This text matches neither exact old form, so it takes the DateTime.Parse branch.
            Assert.Equal(new DateTime(2023, 3, 14, 8, 30, 0), Globals.DateFactory("2023-03-14T08:30:00"));
        }

        [Fact]
        public void ShutDownSaysSoAndClosesTheRegisteredHosts()
        {
            var hosts = (List<ServiceHost>)typeof(DBManagerCore)
                .GetField("HostsToClose", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // The host is never opened; the test only checks that ShutDown moves it to Closed.
            var host = new ServiceHost(typeof(CoreTests));
            hosts.Add(host);
            // Console output is captured, and the finally block restores it and takes the host out
            // of the static list even if ShutDown throws, so no later test sees the host.
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                DBManagerCore.ShutDown();
            }
            finally
            {
                Console.SetOut(console);
                hosts.Remove(host);
            }

            Assert.Contains("Shutting down Service", output.ToString());
            Assert.Equal(CommunicationState.Closed, host.State);
        }
    }
}
