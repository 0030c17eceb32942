/*
 * UpgradedSample is an xUnit class fixture built once for all UpgradeJobTests: it loads the
 * samples under a new name and under that name with "_Retired", adds a binary row that no document
 * names, and runs the program twice, keeping each exit code and output. The tests only read the
 * results: the databases after both runs, the first run's banner, and the second run's output,
 * which must show that every step found nothing left to do.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Xunit;

namespace DatabaseManager.Tests
{
    /// <summary>
    /// The sample databases, upgraded by two runs of the program; the configuration database also
    /// lists a deleted archive, which is loaded on the server too.
    /// </summary>
    public class UpgradedSample
    {
        /// <summary>
        /// Field initializers run before the constructor body, so Name is set when the constructor
        /// loads the samples.
        /// </summary>
        public readonly string Name = Harness.NewArchiveName();
        public readonly string Dir;
        public readonly (int ExitCode, string Output) First;
        public readonly (int ExitCode, string Output) Second;

        public UpgradedSample()
        {
            Dir = Harness.LoadSamples(Name);
            // Only the server copy matters here; its folder is not kept, since the configuration
            // database in Dir is the one the program reads.
            Harness.LoadSamples(Name + "_Retired");
            // binary data that no document names
            Harness.Scalar($"{Name}_BinaryData_2022", "INSERT INTO DocumentBinaryData VALUES ('f0000000-0000-0000-0000-0000000000ff', 'x')");
            First = Harness.Run(Dir);
            // The second run works on databases the first run has already upgraded.
            Second = Harness.Run(Dir);
        }

        public object Archive(string sql) => Harness.Scalar(Name, sql);

        public object Config(string sql) => Harness.ConfigScalar(Dir, sql);
    }

    /// <summary>
    /// IClassFixture makes xUnit build one UpgradedSample and pass it to each test in this class,
    /// so the tests share the results and must not change them.
    /// </summary>
    public class UpgradeJobTests : IClassFixture<UpgradedSample>
    {
        private readonly UpgradedSample _sample;

        public UpgradeJobTests(UpgradedSample sample) => _sample = sample;

        [Fact]
        public void StartPrintsTheBannerWithTheVersionAndTheCheckAndEndsWithZero()
        {
            // Reads the version from the program's assembly file, so the test follows whatever
            // version was built.
            Version version = AssemblyName.GetAssemblyName(Harness.Exe).Version;

            Assert.Equal(0, _sample.First.ExitCode);
            Assert.Contains($"Starting Database Manager Version: {version}", _sample.First.Output);
            Assert.Contains("Checking Database for missing Tables/Columns", _sample.First.Output);
            Assert.Contains($"- Version: {version}", _sample.First.Output);
        }

        [Fact]
        public void ConfigurationStepsUpgradeTheConfigDatabaseOnceAndThenFindNothingToDo()
        {
            // After two runs there is still a single SessionTimeout row holding 15.
            Assert.Equal("15", _sample.Config("SELECT Value FROM Config WHERE Setting = 'SessionTimeout'"));
            Assert.Equal(1L, _sample.Config("SELECT COUNT(*) FROM Config WHERE Setting = 'SessionTimeout'"));
            Assert.Equal(1L, _sample.Config("SELECT COUNT(*) FROM pragma_table_info('License') WHERE name = 'Version'"));
            Assert.Equal("Role_Perm_Rel", _sample.Config("SELECT name FROM sqlite_master WHERE name = 'Role_Perm_Rel'"));
            // Four permission columns summed for the Administrator role; 4 means each one is 1.
            Assert.Equal(4L, _sample.Config("SELECT ResetIndex + AddAnnotation + MoveDocument + DeleteDocument FROM Roles " +
                                            "WHERE RoleID = '11110000-0000-0000-0000-000000000000'"));

            Assert.DoesNotContain("no changes necessary", _sample.First.Output);
            // Configuration steps print "no changes necessary", unlike the archive steps' "no
            // change necessary", so only configuration steps count toward the 8 here.
            Assert.Equal(8, Regex.Matches(_sample.Second.Output, "no changes necessary").Count);
        }

        [Fact]
        public void OnlyTheArchivesListedAndNotDeletedAreUpgraded()
        {
            // The upgrade removes DocumentDate from the listed archive, while the retired one
            // keeps the column from the samples and gets no binary database for this year.
            Assert.False(Harness.ColumnExists(_sample.Name, "Document", "DocumentDate"));
            Assert.True(Harness.ColumnExists(_sample.Name + "_Retired", "Document", "DocumentDate"));
            Assert.False(Harness.DatabaseExists($"{_sample.Name}_Retired_BinaryData_{DateTime.Now.Year}"));
        }

        [Fact]
        public void ThisYearsBinaryDatabaseIsCreatedWithItsTables()
        {
            // Follows the {Name}_BinaryData_{year} naming of ArchiveDatabaseManager.
            string binDB = $"{_sample.Name}_BinaryData_{DateTime.Now.Year}";

            Assert.True(Harness.DatabaseExists(binDB));
            Assert.True(Harness.ColumnExists(binDB, "DocumentBinaryData", "BinaryData"));
            // Chunked and the DocumentPreviewData table go beyond the two columns that
            // CreateBinaryDB creates, so they show that the later steps also reached this
            // database.
            Assert.True(Harness.ColumnExists(binDB, "DocumentBinaryData", "Chunked"));
            Assert.True(Harness.ColumnExists(binDB, "DocumentPreviewData", "BinaryData"));
        }

        [Fact]
        public void ArchiveStepsCarryTheDataOverAndASecondRunChangesNothing()
        {
            // 1.7: Metadata renamed, DocID renamed, binary data named after its document
            Assert.Equal(2L, _sample.Archive("SELECT COUNT(*) FROM DocumentBinaryMetadata"));
            Assert.False(Harness.ColumnExists(_sample.Name, "DocumentBinaryMetadata", "MetaIDInt"));
            Assert.True(Harness.ColumnExists(_sample.Name, "AttributeValue_Time", "DocumentID"));
            // The binary row of a known document takes that document's file name.
            Assert.Equal("invoice-0815.pdf", Harness.Scalar($"{_sample.Name}_BinaryData_2022",
                "SELECT FileName FROM DocumentBinaryData WHERE BinaryDataID = 'f0000000-0000-0000-0000-000000000001'"));
            Assert.Equal("ERR", Harness.Scalar($"{_sample.Name}_BinaryData_2022",
                "SELECT FileName FROM DocumentBinaryData WHERE BinaryDataID = 'f0000000-0000-0000-0000-0000000000ff'"));
            // versions and category groups, one row a category
            Assert.Equal(2L, _sample.Archive("SELECT COUNT(*) FROM DocumentBinaryVersion WHERE CreationUser IS NOT NULL"));
            Assert.Equal(2L, _sample.Archive("SELECT COUNT(*) FROM CategoryGroup_Category"));
            // 1.10: search configs moved into UserConfig
            Assert.Equal("{\"columns\":[\"Name\"],\"sort\":\"CreationDate\"}", _sample.Archive(
                "SELECT CAST(SearchConfig AS CHAR) FROM UserConfig WHERE UserID = 'b0000000-0000-0000-0000-000000000002'"));
            Assert.Equal("000", _sample.Archive("SELECT Visible FROM Attribute WHERE Name = 'Paid'"));
            // 1.11: rebuilt tables with their rows
            Assert.Equal("lease.pdf", _sample.Archive("SELECT Name FROM Document WHERE InternalID = 2"));
            Assert.Equal("Contracts", _sample.Archive("SELECT Name FROM Category WHERE InternalID = 2"));
            // 1.12: ISO 8601 dates and the upload status
            Assert.Equal("2023-03-14", _sample.Archive("SELECT DefaultValue FROM Attribute WHERE Type = 'date'"));
            Assert.Equal("2023-03-14T08:30:00", _sample.Archive("SELECT DefaultValue FROM Attribute WHERE Type = 'datetime'"));
            string template = (string)_sample.Archive("SELECT CAST(Data AS CHAR) FROM DynPermTemplate");
            Assert.Contains("\"AttributeValue1\":\"2023-01-01\",\"AttributeValue2\":\"2023-12-31\"", template);
            Assert.Contains("\"AttributeValue1\":\"2023-03-14T08:30:00\"", template);
            // MySQL returns SUM over integers as DECIMAL, hence the comparison with 2m.
            Assert.Equal(2m, _sample.Archive("SELECT SUM(UploadStatus) FROM Document"));

            Assert.Equal(0, _sample.Second.ExitCode);
            // Each name must begin a "no change necessary" line and be followed by a space;
            // "UpdateArchive 1.12" has a space in its name, as the program prints it.
            string[] steps =
            {
                "UpdateArchiveDatabaseStructure", "UpdatePreview", "UpdateDocumentVersion", "UpdateAttributetbl",
                "UpdateCategoryGroups", "UpdateCategoryAutomaticDelete", "UpdateAnnotations", "CreateSearchTemplateTable",
                "UpdateAttributeRequiredField", "UpdateArchive_16", "UpdateArchive_18", "UpdateArchive_19",
                "UpdateArchive_110", "UpdateArchive_1_11", "UpdateArchive 1.12"
            };
            string[] noChange = _sample.Second.Output.Split('\n').Where(line => line.Contains("no change necessary")).ToArray();
            Assert.All(steps, step => Assert.Contains(noChange, line => line.StartsWith(step + " ")));
            // The category table is adjusted before the document table in the second run's output.
            Assert.True(_sample.Second.Output.IndexOf("Adjust category table") < _sample.Second.Output.IndexOf("Adjust document table"));
            // Row counts stay at 2 after the second run, so no step copied rows a second time.
            Assert.Equal(2L, _sample.Archive("SELECT COUNT(*) FROM Document"));
            Assert.Equal(2L, _sample.Archive("SELECT COUNT(*) FROM UserConfig"));
        }
    }
}
