/*
 * Runs the real program on sample databases after one table has been dropped, and checks that the
 * failure is logged, that the later steps do not run, and that the process exits with 200 instead
 * of 0.
 */
using Xunit;

namespace DatabaseManager.Tests
{
    public class FailureTests
    {
        [Fact]
        public void AnArchiveStepThatFailsIsLoggedSkipsTheLaterStepsAndEndsWith200()
        {
            string name = Harness.NewArchiveName();
            string dir = Harness.LoadSamples(name);
            // Dropping this table makes the archive step the later comment calls 1.9 fail.
            Harness.Scalar(name, "DROP TABLE DocumentAttributeHistory");

            (int exitCode, _) = Harness.Run(dir);

            Assert.Equal(200, exitCode);
            string log = Harness.EventLog(dir);
            // Compared in lower case because the error text may not keep the table name's case.
            Assert.Contains("documentattributehistory", log.ToLowerInvariant());
            Assert.Contains("ERROR while trying to update the Database", log);
            // 1.9 failed: the steps after it, which would succeed, did not run
            Assert.False(Harness.ColumnExists(name, "Attribute", "InternalID"));
        }

        [Fact]
        public void AConfigurationStepThatFailsSkipsTheRestAndEndsWith200()
        {
            string name = Harness.NewArchiveName();
            string dir = Harness.LoadSamples(name);
            // This time the failing step works on the configuration database and not on the
            // archive.
            Harness.ConfigScalar(dir, "DROP TABLE License");

            (int exitCode, _) = Harness.Run(dir);

            Assert.Equal(200, exitCode);
            Assert.Contains("ERROR while trying to update the Database", Harness.EventLog(dir));
            // Upgraded archives lose DocumentDate (see UpgradeJobTests), so its presence shows
            // that no archive step ran after the configuration failure.
            Assert.True(Harness.ColumnExists(name, "Document", "DocumentDate"));
        }
    }
}
