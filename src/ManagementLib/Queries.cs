/*
 * Holds index scripts as string constants: one that indexes each typed attribute value table on
 * DocumentID and AttributeID, and one per server type for the DocumentBinaryData table of a binary
 * database. The main script serves both server types, since MSSQLMainIndices is the same text.
 */
namespace ManagementLib
{
    /// <summary>
    /// Index scripts of the archive databases. The main scripts run in the archive database; in the
    /// binary scripts @DBName stands for the binary database's name.
    /// </summary>
    public static class Queries
    {
        /// <summary>
        /// Eight statements, one for each suffix in Globals.AttTypes and in the same order, so a
        /// new attribute type needs a line here as well.
        /// </summary>
        public const string MySQLMainIndices = @"CREATE INDEX IDX_avB ON AttributeValue_Bool (DocumentID, AttributeID);
                                                 CREATE INDEX IDX_avD ON AttributeValue_Date (DocumentID, AttributeID);
                                                 CREATE INDEX IDX_avDT ON AttributeValue_DateTime (DocumentID, AttributeID);
                                                 CREATE INDEX IDX_avDec ON AttributeValue_Decimal (DocumentID, AttributeID);
                                                 CREATE INDEX IDX_avDbl ON AttributeValue_Double (DocumentID, AttributeID);
                                                 CREATE INDEX IDX_avI ON AttributeValue_Int (DocumentID, AttributeID);
                                                 CREATE INDEX IDX_avS ON AttributeValue_String (DocumentID, AttributeID);
                                                 CREATE INDEX IDX_avT ON AttributeValue_Time (DocumentID, AttributeID);";

        public const string MSSQLMainIndices = MySQLMainIndices;

        /// <summary>
        /// The index covers a FileName column, which the table made by
        /// ArchiveDatabaseManager.CreateBinaryDB does not have, so the table must have that column
        /// before this runs.
        /// </summary>
        public const string MySQLUpdateBinIndices = "CREATE INDEX IDX_docbindata ON @DBName.DocumentBinaryData (BinaryDataID, FileName);";

        /// <summary>
        /// Differs from the MySQL script only by the dbo schema, matching the three-part name
        /// CreateBinaryDB uses on SQL Server.
        /// </summary>
        public const string MSSQLUpdateBinIndices = "CREATE INDEX IDX_docbindata ON @DBName.dbo.DocumentBinaryData (BinaryDataID, FileName);";
    }
}
