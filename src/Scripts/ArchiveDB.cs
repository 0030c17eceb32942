/*
 * Brings an archive database schema, and the yearly binary-data databases beside it, up to newer
 * layouts on either MySQL or SQL Server. Each public method is one upgrade step. It probes the
 * catalog with a template from GetQuery, and it creates, alters, renames or refills only when the
 * probe shows the change is still missing; otherwise it prints "no change necessary". Every step
 * creates one IDbCommand and reuses it for all of its statements, clearing parameters between
 * them. A failure goes to DBVersionControl.DBManagerErrorHandler and the step returns false. The
 * steps depend on one another's results: some expect tables or columns that earlier steps rename
 * or add, and the table rebuilds copy rows with SELECT *, which needs an exact column set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using DatabaseManager.Handler;
using ManagementLib;
using Newtonsoft.Json;
using System.Globalization;
using ManagementService;
using ManagementLib.Models;

namespace DatabaseManager.Scripts
{
    /// <summary>
    /// Holds no fields. Each method receives an open connection and builds its own command, so
    /// nothing is shared between calls except the database schema those calls change.
    /// </summary>
    public class ArchiveDB
    {
        /// <summary>
        /// DATABASE PATCH 1.7: 
        /// 
        /// Metadata table renamed to DocumentBinaryMetadata
        /// AttributeValue tables: 
        /// - DocID column renamed to DocumentID
        /// - DocID data type changed from guid to char(36)
        /// Adding archived column to Document Table
        /// Adding Filename column to BinaryData Table
        /// Archiving Date can be NULL
        /// </summary>
        public bool UpdateArchiveDatabaseStructure(IDbConnection con, ArchiveDatabaseManager _archiveManager)
        {
            //temp vars
            string Type = _archiveManager.Type;
            // Type selects the SQL dialect throughout: only the exact string "MySQL" gets MySQL
            // text, and any other value gets the SQL Server variant.
            string DBName = _archiveManager.Name;

            string tblExists = GetQuery("tblExists", Type);
            string colExists = GetQuery("colExists", Type);
            string renametbl = GetQuery("renametbl", Type);
            string renamecol = GetQuery("renamecol", Type);
            string altercol = GetQuery("altercol", Type);
            // Unlike the GetQuery templates, this drop text is completed purely by string
            // replacement, so the database, table and column names end up literally in the
            // statement on both backends.
            string dropcol = "USE @DB; ALTER TABLE @Table DROP COLUMN @col";

            // This one command object is reused by every section below. That is why each execution
            // is followed by Parameters.Clear(): otherwise a leftover @Table or @column would
            // travel with the next statement text.
            IDbCommand cmd = con.CreateCommand();

            try
            {
                // @DB is substituted into the text because the database named in USE cannot be a
                // bound parameter. @Table stays a parameter for the existence probe.
                cmd.CommandText = tblExists.Replace("@DB", DBName);
                Globals.AddParam(cmd, "@Table", "Metadata");

                // The probe's raw scalar goes through DBVersionControl.ScalarHelper, and only a
                // result of exactly 1 counts as present.
                bool tblExist = DBVersionControl.ScalarHelper(cmd.ExecuteScalar()) == 1;
                cmd.Parameters.Clear();

                // The rename happens only while a table called Metadata still exists, so a rerun
                // after a successful rename falls into the else branch.
                if(tblExist)
                {
                    cmd.CommandText = renametbl.Replace("@DB", DBName);
                    // MySQL's RENAME TABLE needs the identifiers in the statement text, so they
                    // are substituted. SQL Server's sp_rename takes the names as string arguments,
                    // so they are bound as parameters.
                    if (Type == "MySQL")
                    {
                        cmd.CommandText = cmd.CommandText.Replace("@oldName", "Metadata").Replace("@newName", "DocumentBinaryMetadata");
                    }
                    else
                    {
                        Globals.AddParam(cmd, "@oldName", "Metadata");
                        Globals.AddParam(cmd, "@newName", "DocumentBinaryMetadata");
                    }

                    cmd.ExecuteNonQuery();
                    cmd.Parameters.Clear();
                }
                else
                {
                    Console.WriteLine("UpdateArchiveDatabaseStructure - step: Metadata - no change necessary");
                }
            }
            catch (Exception Ex)
            {
                // Each section has its own catch, which reports a step label and returns false at
                // once. Sections that already ran stay applied, and because each is guarded by an
                // existence check a later rerun skips them.
                DBVersionControl.DBManagerErrorHandler("UpdateArchiveDatabaseStructure", Ex, "Rename Table");
                return false;
            }

            //ATTRIBUTE VALUE TABLES
            try
            {
                // Only AttributeValue_Bool is probed. Its DocID column stands for all attribute
                // value tables, so when Bool still has DocID the loop renames the column in every
                // table.
                cmd.CommandText = colExists.Replace("@DB", DBName).Replace("@Table", "AttributeValue_Bool");
                Globals.AddParam(cmd, "@column", "DocID");

                bool colExist = DBVersionControl.ScalarHelper(cmd.ExecuteScalar()) == 1;
                cmd.Parameters.Clear();

                if (colExist)
                {
                    // i runs from 0 through 7 inclusive, covering the first eight entries of
                    // Globals.AttTypes, each naming one AttributeValue_<type> table.
                    for (int i = 0; i <= 7; i++)
                    {
                        cmd.CommandText = renamecol.Replace("@DB", DBName).Replace("@Table", "AttributeValue_" + Globals.AttTypes[i]);

                        if (Type == "MySQL")
                        {
                            // MySQL CHANGE needs the complete new column definition. Substituting
                            // the new name together with char(36) renames and retypes the column
                            // in one statement.
                            cmd.CommandText = cmd.CommandText.Replace("@oldName", "DocID").Replace("@newName", "DocumentID").Replace("@Datatype", "char(36)");
                        }
                        else
                        {
                            // sp_rename receives "AttributeValue_<type>.DocID" as one argument and
                            // the new name as another, with 'COLUMN' supplied by the template.
                            // This branch only renames; it sets no data type.
                            Globals.AddParam(cmd, "@TableANDColumn", "AttributeValue_" + Globals.AttTypes[i] + ".DocID");
                            Globals.AddParam(cmd, "@newName", "DocumentID");
                        }
                        cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();
                    }
                }
                else
                {
                    Console.WriteLine("UpdateArchiveDatabaseStructure - step: AttributeValues - no change necessary");
                }
            }
            catch (Exception Ex)
            {
                DBVersionControl.DBManagerErrorHandler("UpdateArchiveDatabaseStructure", Ex, "Update AttributeValue");
                return false;
            }

            //DOCUMENTDATE REMOVAL
            try
            {
                // DocumentDate is dropped from Document only if the probe finds it, which keeps
                // the section repeatable.
                cmd.CommandText = colExists.Replace("@DB", DBName).Replace("@Table", "Document");
                Globals.AddParam(cmd, "@column", "DocumentDate");

                bool colExist = DBVersionControl.ScalarHelper(cmd.ExecuteScalar()) == 1;
                cmd.Parameters.Clear();

                if (colExist)
                { 
                    cmd.CommandText = dropcol.Replace("@DB", DBName).Replace("@Table", "Document").Replace("@col", "DocumentDate");

                    cmd.ExecuteNonQuery();
                    cmd.Parameters.Clear();
                }
                else
                {
                    Console.WriteLine("UpdateArchiveDatabaseStructure - step: Remove col DocumentDate - no change necessary");
                }

                // The probe targets DocumentBinaryMetadata, the name the first section gives to
                // Metadata, so this drop depends on that rename having run first.
                cmd.CommandText = colExists.Replace("@DB", DBName).Replace("@Table", "DocumentBinaryMetadata");
                Globals.AddParam(cmd, "@column", "MetaIDInt");

                colExist = DBVersionControl.ScalarHelper(cmd.ExecuteScalar()) == 1;
                cmd.Parameters.Clear();

                if (colExist)
                {
                    cmd.CommandText = dropcol.Replace("@DB", DBName).Replace("@Table", "DocumentBinaryMetadata").Replace("@col", "MetaIDInt");

                    cmd.ExecuteNonQuery();
                    cmd.Parameters.Clear();
                }
                else
                {
                    Console.WriteLine("UpdateArchiveDatabaseStructure - step: Remove col MetaIDInt - no change necessary");
                }
            }
            catch (Exception Ex)
            {
                DBVersionControl.DBManagerErrorHandler("UpdateArchiveDatabaseStructure", Ex, "Remove Columns");
                return false;
            }

            //BINARYDATA
            try
            {
                // Walks the yearly binary databases named <DBName>_BinaryData_<year>, from the
                // fixed start year up to DateTime.Now.Year inclusive. A year for which
                // BinaryDBExists returns false is skipped.
                int DBYear = 2022;
                string binDBFull;
                while (DBYear <= DateTime.Now.Year)
                {
                    binDBFull = $"{DBName}_BinaryData_{DBYear}";
                    if (_archiveManager.BinaryDBExists(con, DBYear))
                    {

                        // The probe switches into the binary database itself, so it must use the
                        // bare database name. The schema suffix is appended only after this text
                        // has been built.
                        cmd.CommandText = colExists.Replace("@DB", binDBFull).Replace("@Table", "DocumentBinaryData");
                        Globals.AddParam(cmd, "@column", "FileName");

                        // On SQL Server the name gains its schema, so a database named
                        // Archive_BinaryData_N becomes "Archive_BinaryData_N.dbo" and the ALTER
                        // below addresses Archive_BinaryData_N.dbo.DocumentBinaryData. MySQL has
                        // no schema level and keeps the plain name.
                        binDBFull += Type == "MySQL" ? "" : ".dbo";
                        bool colExist = DBVersionControl.ScalarHelper(cmd.ExecuteScalar()) == 1;
                        cmd.Parameters.Clear();

                        if (!colExist)
                        {
                            // NOT NULL with DEFAULT 'ERR' gives every existing binary row a value.
                            // The statement switches to the main database first, so the following
                            // UPDATE can name Document without qualification.
                            cmd.CommandText = $"USE {DBName}; ALTER TABLE {binDBFull}.DocumentBinaryData ADD FileName varchar(255) NOT NULL DEFAULT 'ERR'";
                            cmd.ExecuteNonQuery();

                            // This is a correlated subquery against Document in the main database,
                            // matched on BinaryDataID. A binary row with no matching document keeps
                            // 'ERR'.
                            cmd.CommandText = $"USE {DBName}; UPDATE {binDBFull}.DocumentBinaryData SET FileName = COALESCE((" +
                                $"SELECT DocumentName FROM Document WHERE Document.BinaryDataID = {binDBFull}.DocumentBinaryData.BinaryDataID), FileName);";
                            cmd.ExecuteNonQuery();
                        }
                        else
                        {
                            Console.WriteLine($"UpdateArchiveDatabaseStructure - step: Add FileName {DBName}_BinaryData_{DBYear} - no change necessary");
                        }
                    }
                    DBYear++;
                }
            }
            catch (Exception Ex)
            {
                DBVersionControl.DBManagerErrorHandler("UpdateArchiveDatabaseStructure", Ex, "Update BinaryData");
                return false;
            }

            //ARCHIVED IN DOCUMENT
            try
            {
                // The probe lower-cases the table name as "document", while the ALTER below writes
                // Document.
                cmd.CommandText = colExists.Replace("@DB", DBName).Replace("@Table", "document");
                Globals.AddParam(cmd, "@column", "archived");

                bool colExist = DBVersionControl.ScalarHelper(cmd.ExecuteScalar()) == 1;
                cmd.Parameters.Clear();

                if (!colExist)
                {
                    // The statement names no database and runs in the connection's current
                    // database. NOT NULL DEFAULT 0 gives every existing document Archived = 0.
                    cmd.CommandText = $"ALTER TABLE Document ADD Archived bit NOT NULL DEFAULT 0";
                    cmd.ExecuteNonQuery();
                }
                else
                {
                    Console.WriteLine("UpdateArchiveDatabaseStructure - step: Add Archived column - no change necessary");
                }
            }
            catch (Exception Ex)
            {
                DBVersionControl.DBManagerErrorHandler("UpdateArchiveDatabaseStructure", Ex, "Add Archived to Document");
                return false;
            }

            //ARCHIVING DATE
            try
            {
                // Runs without a probe: setting ArchivingDate to a nullable datetime has the same
                // outcome on every run. MODIFY and ALTER COLUMN change an existing column, so
                // Document must already have ArchivingDate.
                cmd.CommandText = altercol.Replace("@DB", DBName).Replace("@Table", "Document").Replace("@col", "ArchivingDate").Replace("@type", "datetime").Replace("@nullable", "NULL");

                cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();
            }
            catch (Exception Ex)
            {
                DBVersionControl.DBManagerErrorHandler("UpdateArchiveDatabaseStructure", Ex, "Alter Document Table");
                return false;
            }

            // Reached only when every section succeeded; the method then reports true.
            cmd.Dispose();
            return true;
        }

        /// <summary>
        /// Preview Table in Binary DB 
        /// add Filenames
        /// </summary>
        public bool UpdatePreview(IDbConnection con, ArchiveDatabaseManager _archiveManager)
        {
            //temp vars
            string Type = _archiveManager.Type;
            string DBName = _archiveManager.Name;

            // Only the table probe is needed here, because the preview table is created whole or
            // not at all.
            string tblExists = GetQuery("tblExists", Type);

            IDbCommand cmd = con.CreateCommand();

            int DBYear = 2022;
            string binDBFull;
            bool tblExist;
            // The try sits inside the loop, so a failure in one year's database ends the method
            // with false. Preview tables already created for earlier years remain.
            while (DBYear <= DateTime.Now.Year)
            {
                binDBFull = $"{DBName}_BinaryData_{DBYear}";
                try
                {

                    if (_archiveManager.BinaryDBExists(con, DBYear))
                    {

                        cmd.CommandText = tblExists.Replace("@DB", binDBFull);
                        Globals.AddParam(cmd, "@Table", "DocumentPreviewData");

                        tblExist = false;
                        tblExist = DBVersionControl.ScalarHelper(cmd.ExecuteScalar()) == 1;
                        cmd.Parameters.Clear();

                        if (!tblExist)
                        {
                            // The suffix matters only for the CREATE below; the probe above
                            // already ran with the bare name.
                            binDBFull += Type == "MySQL" ? "" : ".dbo";

                            // The layouts differ only in the blob type: LONGBLOB on MySQL,
                            // varbinary(max) on SQL Server. BinaryDataID is the primary key, so
                            // each binary id can hold one preview.
                            if (Type == "MySQL")
                            {
                                cmd.CommandText = "CREATE Table " + binDBFull + @".DocumentPreviewData (
                                                        BinaryDataID char(36) NOT NULL PRIMARY KEY,
                                                        BinaryData LONGBLOB NOT NULL
                                                    );";
                            }
                            else
                            {
                                cmd.CommandText = "CREATE Table " + binDBFull + @".DocumentPreviewData(
                                                        BinaryDataID char(36) NOT NULL PRIMARY KEY,
                                                        BinaryData varbinary(max) NOT NULL
                                                    );";
                            }

                            cmd.ExecuteNonQuery();
                        }
                        else
                        {
                            Console.WriteLine($"UpdatePreview - step: Add DocumentPreviewData {DBName}_BinaryData_{DBYear} - no change necessary");
                        }
                    }
                }
                catch (Exception Ex)
                {
                    // Failures are reported under the label "UpdateBinaryDatabase" with an empty
                    // step description.
                    DBVersionControl.DBManagerErrorHandler("UpdateBinaryDatabase", Ex, "");
                    return false;
                }
                DBYear++;
            }

            cmd.Dispose();
            return true;
        }

        /// <summary>
        /// Table DocumentVersion
        /// </summary>
        public bool UpdateDocumentVersion(IDbConnection con, string Type, string DBName)
        {
            // Both templates are needed: one to find DocumentBinaryVersion, one to test it for
            // CreationUser.
            string tblExists = GetQuery("tblExists", Type);
            string colExists = GetQuery("colExists", Type);
            IDbCommand cmd = con.CreateCommand();
            try
            {
                cmd.CommandText = tblExists.Replace("@DB", DBName);
                Globals.AddParam(cmd, "@Table", "DocumentBinaryVersion");

                bool tblExist = DBVersionControl.ScalarHelper(cmd.ExecuteScalar()) == 1;
                cmd.Parameters.Clear();

                // If DocumentBinaryVersion does not exist at all, nothing is created and the
                // method still returns true. Only an existing table is examined further.
                if (tblExist)
                {
                    cmd.CommandText = colExists.Replace("@DB", DBName).Replace("@Table", "DocumentBinaryVersion");
                    Globals.AddParam(cmd, "@column", "CreationUser");

                    bool colExist = DBVersionControl.ScalarHelper(cmd.ExecuteScalar()) == 1;
                    cmd.Parameters.Clear();

                    // A table without CreationUser is dropped and rebuilt. Its existing rows are
                    // not copied; the new table is filled solely from Document.
                    if (!colExist)
                    {
                        cmd.CommandText = $@"DROP TABLE DocumentBinaryVersion";
                        cmd.ExecuteNonQuery();

                        cmd.CommandText = $@"CREATE TABLE DocumentBinaryVersion(
                                   DocumentID char(36) NOT NULL,
                                   BinaryDataID char(36) NOT NULL,
                                   DocumentVersion smallint NOT NULL,
                                   CreationTime datetime NOT NULL,
                                   CreationUser char(36) NOT NULL
                                   );";
                        cmd.ExecuteNonQuery();

                        // The INSERT has no column list, so the SELECT order must match the five
                        // columns just created. Each document gets exactly one row with version 1,
                        // its CreationDate as CreationTime and its CreationUser.
                        cmd.CommandText = $@"INSERT INTO DocumentBinaryVersion SELECT DocumentID, BinaryDataID, 1, CreationDate, CreationUser FROM Document;";
                        cmd.ExecuteNonQuery();
                    }
                    else
                    {
                        Console.WriteLine("UpdateDocumentVersion - no change necessary");
                    }
                }
                cmd.Dispose();
                return true;
            }
            catch (Exception Ex)
            {
                DBVersionControl.DBManagerErrorHandler("DocumentVersionUpdate", Ex, "");
                // Besides the handler, the full exception text is written to the console.
                Console.WriteLine(Ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Table Memo, List
        /// </summary>
        public bool UpdateAttributetbl(IDbConnection con, string Type, string DBName)
        {
            string tblExists = GetQuery("tblExists", Type);
            IDbCommand cmd = con.CreateCommand();
            try
            {
                // Memo and List are probed and created independently with the same layout, so
                // either may be added while the other already exists. DocumentID and
                // AttributeValue allow NULL.
                cmd.CommandText = tblExists.Replace("@DB", DBName);
                Globals.AddParam(cmd, "@Table", "AttributeValue_Memo");

                bool tblExist = DBVersionControl.ScalarHelper(cmd.ExecuteScalar()) == 1;
                cmd.Parameters.Clear();

                if (!tblExist)
                {
                    cmd.CommandText = $@"CREATE TABLE AttributeValue_Memo(
                                    AttributeID char(36) NOT NULL,
                                    DocumentID char(36),
                                    AttributeValue varchar(255));";
                    cmd.ExecuteNonQuery();
                }
                else
                {
                    Console.WriteLine("UpdateAttributetbl - step: Memo table - no change necessary");
                }

                // The command text is rebuilt because the template still contains @DB; tblExist is
                // reused for the second probe.
                cmd.CommandText = tblExists.Replace("@DB", DBName);
                Globals.AddParam(cmd, "@Table", "AttributeValue_List");

                tblExist = DBVersionControl.ScalarHelper(cmd.ExecuteScalar()) == 1;
                cmd.Parameters.Clear();

                if (!tblExist)
                {
                    cmd.CommandText = $@"CREATE TABLE AttributeValue_List(
                                    AttributeID char(36) NOT NULL,
                                    DocumentID char(36),
                                    AttributeValue varchar(255));";
                    cmd.ExecuteNonQuery();
                }
                else
                {
                    Console.WriteLine("UpdateAttributetbl - step: List table - no change necessary");
                }
                cmd.Dispose();
                return true;
            }
            catch (Exception Ex)
            {
                DBVersionControl.DBManagerErrorHandler("UpdateAttribute", Ex, "");
                return false;
            }
        }

        public bool UpdateCategoryGroups(IDbConnection con, string Type, string DBName)
        {
            string tblExists = GetQuery("tblExists", Type);

            IDbCommand cmd = con.CreateCommand();

            try
            {
                cmd.CommandText = tblExists.Replace("@DB", DBName);
                Globals.AddParam(cmd, "@Table", "CategoryGroup");

                bool tblExist = DBVersionControl.ScalarHelper(cmd.ExecuteScalar()) == 1;
                cmd.Parameters.Clear();

                // The presence of CategoryGroup alone decides. When it exists,
                // CategoryGroup_Category is not probed and no category assignment runs.
                if (tblExist)
                {
                    Console.WriteLine("UpdateCategoryGroups - no change necessary");
                    cmd.Dispose();
                    return true;
                }

                // One batch creates both tables and inserts the default group row, so the group
                // exists before the next statement links categories to its id.
                cmd.CommandText = @"CREATE TABLE CategoryGroup(
                                        CGroupID char(36) NOT NULL PRIMARY KEY,
                                        CGroupName varchar(255) NOT NULL,
                                        CGroupOrder smallint
                                   );

                                   INSERT INTO CategoryGroup VALUES ('00000000-0000-0000-0000-000000000001', 'Default', 0);

                                   CREATE TABLE CategoryGroup_Category(
                                        CGroupID char(36) NOT NULL,
                                        CategoryID char(36) NOT NULL,
                                        CGOrder smallint
                                   );";
                cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();

                // This template uses the placeholder @DBName instead of @DB. It adds one
                // CategoryGroup_Category row per Category row, all pointing at the default group
                // inserted above.
                cmd.CommandText = GetQuery("insertCGroupDefaults", Type).Replace("@DBName", DBName);
                cmd.ExecuteNonQuery();
                
                cmd.Dispose();
                return true;
            }
            catch (Exception Ex)
            {
                DBVersionControl.DBManagerErrorHandler("UpdateCategoryGroups", Ex, "");
                return false;
            }
        }

        public bool UpdateCategoryAutomaticDelete(IDbConnection con, string Type, string DBName)
        {
            string colExists = GetQuery("colExists", Type);

            IDbCommand cmd = con.CreateCommand();

            try
            {
                cmd.CommandText = colExists.Replace("@DB", DBName).Replace("@Table", "Category");
                Globals.AddParam(cmd, "@column", "DelDocFinal");

                bool colExist = DBVersionControl.ScalarHelper(cmd.ExecuteScalar()) == 1;
                cmd.Parameters.Clear();

                // Only DelDocFinal is probed; DelDocRecBin is added in the same statement, so the
                // two columns are treated as a pair.
                if (colExist)
                {
                    Console.WriteLine("UpdateCategoryAutomaticDelete - no change necessary");
                    cmd.Dispose();
                    return true;
                }

                // Same columns with different syntax: MySQL repeats ADD for each column, while SQL
                // Server lists both after a single ADD.
                if (Type == "MySQL")
                {
                    cmd.CommandText = @"ALTER TABLE Category 
                                        ADD DelDocFinal bit DEFAULT 0,
                                        ADD DelDocRecBin bit DEFAULT 0;";
                }
                else
                {
                    cmd.CommandText = @"ALTER TABLE Category 
                                        ADD DelDocFinal bit DEFAULT 0,
                                        DelDocRecBin bit DEFAULT 0;";
                }
                cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();

                cmd.Dispose();
                return true;

            }
            catch (Exception Ex)
            {
                DBVersionControl.DBManagerErrorHandler("UpdateCategoryAutomaticDelete", Ex, "");
                return false;
            }
        }

        public bool UpdateAnnotations(IDbConnection con, string Type, string DBName)
        {
            string tblExists = GetQuery("tblExists", Type);

            IDbCommand cmd = con.CreateCommand();

            try
            {
                cmd.CommandText = tblExists.Replace("@DB", DBName);
                Globals.AddParam(cmd, "@Table", "DocumentAnnotation");

                bool tblExist = DBVersionControl.ScalarHelper(cmd.ExecuteScalar()) == 1;
                cmd.Parameters.Clear();

                if (tblExist)
                {
                    Console.WriteLine("UpdateAnnotations - no change necessary");
                    cmd.Dispose();
                    return true;
                }
                // Both layouts match except Content: varchar(65500) on MySQL, varchar(max) on SQL
                // Server. The DECIMAL(20,8) coordinates keep 8 fractional and 12 integer digits.
                if (Type == "MySQL")
                {
                    cmd.CommandText = @"CREATE Table DocumentAnnotation(
                                    AnnotationID char(36) NOT NULL PRIMARY KEY,
                                    DocumentID char(36) NOT NULL,
	                                DocumentVersion smallint NOT NULL,
                                    StampID char(36),
	                                Author varchar(55),
	                                Content varchar(65500),
	                                PageIndex smallint NOT NULL,
	                                AnnotationDate DateTime,
	                                LastScale smallint,
	                                zIndex int,
	                                AnnotationType varchar(55) NOT NULL,
	                                PDFPoint0 DECIMAL(20,8),
	                                PDFPoint1 DECIMAL(20,8),
	                                PDFPoint2 DECIMAL(20,8),
	                                PDFPoint3 DECIMAL(20,8),
	                                HTMLCoord0 DECIMAL(20,8),
	                                HTMLCoord1 DECIMAL(20,8),
	                                HTMLCoord2 DECIMAL(20,8),
	                                HTMLCoord3 DECIMAL(20,8)
                                );";
                }
                else
                {
                    cmd.CommandText = @"CREATE Table DocumentAnnotation(
                                    AnnotationID char(36) NOT NULL PRIMARY KEY,
                                    DocumentID char(36) NOT NULL,
	                                DocumentVersion smallint NOT NULL,
                                    StampID char(36),
	                                Author varchar(55),
	                                Content varchar(max),
	                                PageIndex smallint NOT NULL,
	                                AnnotationDate DateTime,
	                                LastScale smallint,
	                                zIndex int,
	                                AnnotationType varchar(55) NOT NULL,
	                                PDFPoint0 DECIMAL(20,8),
	                                PDFPoint1 DECIMAL(20,8),
	                                PDFPoint2 DECIMAL(20,8),
	                                PDFPoint3 DECIMAL(20,8),
	                                HTMLCoord0 DECIMAL(20,8),
	                                HTMLCoord1 DECIMAL(20,8),
	                                HTMLCoord2 DECIMAL(20,8),
	                                HTMLCoord3 DECIMAL(20,8)
                                );";
                }
                cmd.ExecuteNonQuery();

                cmd.Dispose();
                return true;
            }
            catch (Exception Ex)
            {
                DBVersionControl.DBManagerErrorHandler("UpdateAnnotations", Ex, "");
                return false;
            }

        }

        public bool UpdateSearchConfig(IDbConnection con, string Type, string DBName)
        {
            string tblExists = GetQuery("tblExists", Type);

            IDbCommand cmd = con.CreateCommand();

            try
            {
                cmd.CommandText = tblExists.Replace("@DB", DBName);
                Globals.AddParam(cmd, "@Table", "SearchConfig");

                bool tblExist = DBVersionControl.ScalarHelper(cmd.ExecuteScalar()) == 1;
                cmd.Parameters.Clear();

                if (tblExist)
                {
                    Console.WriteLine("UpdateSearchConfig - no change necessary");
                    cmd.Dispose();
                    return true;
                }

                // SearchConfig has no key on UserID, so one user can have several rows.
                // UpdateArchive_110 keeps only the first row it reads per user when it moves the
                // data.
                if (Type == "MySQL")
                {
                    cmd.CommandText = @"CREATE TABLE SearchConfig (
                                    UserID char(36) NOT NULL,
                                    Data LONGBLOB NOT NULL
                                );";
                }
                else
                {
                    cmd.CommandText = @"CREATE TABLE SearchConfig (
                                    UserID char(36) NOT NULL,
                                    Data varbinary(max) NOT NULL
                                );";
                }
                cmd.ExecuteNonQuery();

                cmd.Dispose();
                return true;
            }
            catch (Exception Ex)
            {
                DBVersionControl.DBManagerErrorHandler("UpdateSearchConfig", Ex, "");
                return false;
            }

        }

        public bool CreateSearchTemplateTable(IDbConnection con, string Type, string DBName)
        {
            string tblExists = GetQuery("tblExists", Type);

            IDbCommand cmd = con.CreateCommand();

            try
            {
                cmd.CommandText = tblExists.Replace("@DB", DBName);
                Globals.AddParam(cmd, "@Table", "SearchTemplate");

                bool tblExist = DBVersionControl.ScalarHelper(cmd.ExecuteScalar()) == 1;
                cmd.Parameters.Clear();

                if (tblExist)
                {
                    Console.WriteLine("CreateSearchTemplateTable - no change necessary");
                    cmd.Dispose();
                    return true;
                }

                // UserID allows NULL here, so a template row need not belong to a user.
                if (Type == "MySQL")
                {
                    cmd.CommandText = @"CREATE TABLE SearchTemplate (
                                    TemplateID char(36) NOT NULL,
                                    Name varchar(55) NOT NULL,
                                    UserID char(36),
                                    Data LONGBLOB NOT NULL
                                );";
                }
                else
                {
                    cmd.CommandText = @"CREATE TABLE SearchTemplate (
                                    TemplateID char(36) NOT NULL,
                                    Name varchar(55) NOT NULL,
                                    UserID char(36),
                                    Data varbinary(max) NOT NULL
                                );";
                }
                cmd.ExecuteNonQuery();

                cmd.Dispose();
                return true;
            }
            catch (Exception Ex)
            {
                DBVersionControl.DBManagerErrorHandler("CreateSearchTemplateTable", Ex, "");
                return false;
            }

        }

        public bool UpdateAttributeRequiredField(IDbConnection con, string Type, string DBName)
        {
            string colExists = GetQuery("colExists", Type);

            IDbCommand cmd = con.CreateCommand();

            try
            {
                cmd.CommandText = colExists.Replace("@DB", DBName).Replace("@Table", "Attribute");
                Globals.AddParam(cmd, "@column", "Required");

                bool colExist = DBVersionControl.ScalarHelper(cmd.ExecuteScalar()) == 1;
                cmd.Parameters.Clear();

                if (colExist)
                {
                    Console.WriteLine("UpdateAttributeRequiredField - no change necessary");
                    cmd.Dispose();
                    return true;
                }

                // NOT NULL DEFAULT 0 makes every existing attribute start with Required = 0.
                cmd.CommandText = @"ALTER TABLE Attribute
                                       ADD Required bit NOT NULL DEFAULT 0;";
                cmd.ExecuteNonQuery();

                cmd.Dispose();
                return true;
            }
            catch (Exception Ex)
            {
                DBVersionControl.DBManagerErrorHandler("UpdateAttributeRequired", Ex, "");
                return false;
            }
        }

        /// <summary>
        /// 16.12.2022
        /// Create DocumentCategoryHistory in Archive
        /// Multiple Categories // New Permissions
        /// </summary>
        public bool UpdateArchive_16(IDbConnection con, string Type, string DBName)
        {
            string tblExists = GetQuery("tblExists", Type);
            IDbCommand cmd = con.CreateCommand();
            try
            {
                cmd.CommandText = tblExists.Replace("@DB", DBName);
                Globals.AddParam(cmd, "@Table", "DocumentCategoryHistory");

                bool tblExist = DBVersionControl.ScalarHelper(cmd.ExecuteScalar()) == 1;
                cmd.Parameters.Clear();

                if (tblExist)
                {
                    Console.WriteLine("UpdateArchive_16 - no change necessary");
                    return true;
                }
                // All three columns are NOT NULL char(36) ids; the table has no key.
                cmd.CommandText = @"CREATE TABLE DocumentCategoryHistory (
                                    ActionID char(36) NOT NULL,
                                    OldCategoryID char(36) NOT NULL,
                                    NewCategoryID char(36) NOT NULL
                                );";
                cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();

                cmd.Dispose();
                return true;
            }
            catch (Exception Ex)
            {
                DBVersionControl.DBManagerErrorHandler("UpdateArchive_16", Ex, "");
                return false;
            }
        }

        /// <summary>
        /// 23.12.2022
        /// Dynamic Permissions Templates
        /// </summary>
        public bool UpdateArchive_18(IDbConnection con, string Type, string DBName)
        {
            string tblExists = GetQuery("tblExists", Type);
            IDbCommand cmd = con.CreateCommand();
            try
            {
                cmd.CommandText = tblExists.Replace("@DB", DBName);
                Globals.AddParam(cmd, "@Table", "DynPermTemplate");

                bool tblExist = DBVersionControl.ScalarHelper(cmd.ExecuteScalar()) == 1;
                cmd.Parameters.Clear();

                if (tblExist)
                {
                    Console.WriteLine("UpdateArchive_18 - DynPermTemplate - no change necessary");
                }
                else
                {
                    // Data is the binary payload column: LONGBLOB on MySQL, varbinary(max) on SQL
                    // Server.
                    if (Type == "MySQL")
                    {
                        cmd.CommandText = @"CREATE TABLE DynPermTemplate (
                                    TemplateID char(36) NOT NULL,
                                    Name varchar(55) NOT NULL,
                                    Data LONGBLOB NOT NULL
                                );";
                    }
                    else
                    {
                        cmd.CommandText = @"CREATE TABLE DynPermTemplate (
                                    TemplateID char(36) NOT NULL,
                                    Name varchar(55) NOT NULL,
                                    Data varbinary(max) NOT NULL
                                );";
                    }
                    cmd.ExecuteNonQuery();
                    cmd.Parameters.Clear();
                }
                
                cmd.Dispose();
                return true;
            }
            catch (Exception Ex)
            {
                DBVersionControl.DBManagerErrorHandler("UpdateArchive_18", Ex, "");
                return false;
            }
        }

        /// <summary>
        /// 20.02.2023
        /// Retention Date added to Document
        /// RetentionBase added to Category
        /// Filetext Status added to DocumentBinaryData (Binary DB)
        /// oldID column added to DocumentAttributeHistory
        /// AttributeValue_MultiValue table added
        /// </summary>
        public bool UpdateArchive_19(IDbConnection con, ArchiveDatabaseManager _archiveManager)
        {
            string Type = _archiveManager.Type;
            string DBName = _archiveManager.Name;

            bool colExist;
            bool tblExist;

            string colExists = GetQuery("colExists", Type);
            string tblExists = GetQuery("tblExists", Type);

            IDbCommand cmd = con.CreateCommand();

            try
            {
                // datetime(3) keeps milliseconds on MySQL; SQL Server's datetime is used
                // unchanged.
                string date = Type == "MySQL" ? "datetime(3)" : "datetime";
                // altercol changes an existing column, so Document must already contain
                // RetentionDate. This statement only sets its type and makes it nullable.
                cmd.CommandText = GetQuery("altercol", Type).Replace("@DB", DBName).Replace("@Table", "Document")
                                                .Replace("@col", "RetentionDate").Replace("@type", date).Replace("@nullable", "NULL");
                cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();

                cmd.CommandText = colExists.Replace("@DB", DBName).Replace("@Table", "Category");
                Globals.AddParam(cmd, "@column", "RetentionBase");

                colExist = DBVersionControl.ScalarHelper(cmd.ExecuteScalar()) == 1;
                cmd.Parameters.Clear();

                if (colExist)
                {
                    Console.WriteLine("UpdateArchive_19 - step: Add RetentionBase column - no change necessary");
                }
                else
                {
                    // NOT NULL with DEFAULT 'CreationDate' gives every existing category that text
                    // as its RetentionBase.
                    cmd.CommandText = @"ALTER TABLE Category ADD RetentionBase char(36) NOT NULL DEFAULT 'CreationDate';";
                    cmd.ExecuteNonQuery();
                    cmd.Parameters.Clear();
                }
            }
            catch (Exception Ex)
            {
                DBVersionControl.DBManagerErrorHandler("UpdateArchive_19", Ex, "");
                return false;
            }


            //BINARYDATA
            try
            {
                // Same yearly walk as in UpdateArchiveDatabaseStructure: the probe uses the bare
                // database name, and ".dbo" is added on SQL Server before the ALTER.
                int DBYear = 2022;
                string binDBFull;
                while (DBYear <= DateTime.Now.Year)
                {
                    binDBFull = $"{DBName}_BinaryData_{DBYear}";
                    if (_archiveManager.BinaryDBExists(con, DBYear))
                    {

                        cmd.CommandText = colExists.Replace("@DB", binDBFull).Replace("@Table", "DocumentBinaryData");
                        Globals.AddParam(cmd, "@column", "FileTextStatus");

                        binDBFull += Type == "MySQL" ? "" : ".dbo";
                        colExist = DBVersionControl.ScalarHelper(cmd.ExecuteScalar()) == 1;
                        cmd.Parameters.Clear();

                        if (!colExist)
                        {
                            // The new column is nullable with DEFAULT 0. On SQL Server, adding a
                            // nullable column with a default leaves existing rows NULL, so the
                            // UPDATE that follows sets every row to 0 and both backends end with
                            // the same data.
                            cmd.CommandText = $"ALTER TABLE {binDBFull}.DocumentBinaryData ADD FileTextStatus int DEFAULT 0";
                            cmd.ExecuteNonQuery();
                            
                            cmd.CommandText = $"UPDATE {binDBFull}.DocumentBinaryData SET FileTextStatus = 0;";
                            cmd.ExecuteNonQuery();
                        }
                        else
                        {
                            Console.WriteLine($"UpdateArchive_19 - step: Add FileTextStatus column {DBName}_BinaryData_{DBYear} - no change necessary");
                        }
                    }
                    DBYear++;
                }
            }
            catch (Exception Ex)
            {
                DBVersionControl.DBManagerErrorHandler("UpdateArchive_19", Ex, "");
                return false;
            }

            try
            {
                cmd.CommandText = colExists.Replace("@DB", DBName).Replace("@Table", "DocumentAttributeHistory");
                Globals.AddParam(cmd, "@column", "oldID");

                colExist = DBVersionControl.ScalarHelper(cmd.ExecuteScalar()) == 1;
                cmd.Parameters.Clear();

                if (!colExist)
                {
                    // The main database is selected explicitly before DocumentAttributeHistory
                    // gains the nullable oldID column.
                    cmd.CommandText = $"USE {DBName}; ALTER TABLE DocumentAttributeHistory ADD oldID char(36)";
                    cmd.ExecuteNonQuery();
                }
                else
                {
                    Console.WriteLine("UpdateArchive_19 - step: Add oldID column - no change necessary");
                }

                cmd.CommandText = tblExists.Replace("@DB", DBName);
                Globals.AddParam(cmd, "@Table", "AttributeValue_MultiValue");

                tblExist = DBVersionControl.ScalarHelper(cmd.ExecuteScalar()) == 1;
                cmd.Parameters.Clear();

                if (!tblExist)
                {
                    // Same three-column layout as the Memo and List tables, so multi-value
                    // attributes are stored like the other attribute values.
                    cmd.CommandText = $@"CREATE TABLE AttributeValue_MultiValue(
                                    AttributeID char(36) NOT NULL,
                                    DocumentID char(36),
                                    AttributeValue varchar(255));";
                    cmd.ExecuteNonQuery();
                }
                else
                {
                    Console.WriteLine("UpdateArchive_19 - step: MultiValue table - no change necessary");
                }

                cmd.Dispose();
                return true;
            }
            catch (Exception Ex)
            {
                DBVersionControl.DBManagerErrorHandler("UpdateArchive_19", Ex, "");
                return false;
            }
        }


        /// <summary>
        /// 03.03.2023
        /// Visible in Attribute: 000 = not visible 111 = visible. 
        /// Create Indices AttributeValue and document_binarydata
        /// Create UserConfig table in Archive and move SearchConfig data into it
        /// </summary>
        public bool UpdateArchive_110(IDbConnection con, ArchiveDatabaseManager _archiveManager)
        {
            string Type = _archiveManager.Type;
            string DBName = _archiveManager.Name;

            // indexExist is set by any row the index probes return. It is reset for each binary
            // year so that one year's result does not carry into the next.
            bool indexExist = false;
            bool typeIsCharType = false;

            string colType = GetQuery("colType", Type);
            // Despite the variable name, this holds the indexExists template. Its table and index
            // name are substituted into the text, so those probes bind no parameters.
            string colExists = GetQuery("indexExists", Type);
            string tblExists = GetQuery("tblExists", Type);

            IDbCommand cmd = con.CreateCommand();

            try
            {
                // colType is a reader query returning DATA_TYPE. If several rows come back the
                // last one decides; if none come back typeIsCharType stays false and the
                // conversion runs.
                cmd.CommandText = colType.Replace("@DB", DBName).Replace("@Table", "Attribute").Replace("@col", "Visible");

                IDataReader rdr = cmd.ExecuteReader();
                while (rdr.Read())
                {
                    typeIsCharType = rdr.GetValue(0).ToString() == "char";
                }
                rdr.Close();

                cmd.Parameters.Clear();

                if (!typeIsCharType)
                {
                    string type = "char(3)";
                    // Visible becomes char(3) NOT NULL. The two updates below then rewrite the
                    // single-character values.
                    cmd.CommandText = GetQuery("altercol", Type).Replace("@DB", DBName).Replace("@Table", "Attribute").Replace("@col", "Visible").Replace("@type", type).Replace("@nullable", "NOT NULL");
                    cmd.ExecuteNonQuery();
                    cmd.Parameters.Clear();

                    // Maps '0' to '000' and '1' to '111'. Rows holding any other value keep what
                    // the type change produced.
                    cmd.CommandText = "UPDATE Attribute SET Visible = '000' WHERE Visible = '0'";
                    cmd.ExecuteNonQuery();

                    cmd.CommandText = "UPDATE Attribute SET Visible = '111' WHERE Visible = '1'";
                    cmd.ExecuteNonQuery();
                }
                else
                {
                    Console.WriteLine("UpdateArchive_110 - step: change Attribute column type - no change necessary");
                }
                cmd.Parameters.Clear();
                
                //INDICES
                cmd.CommandText = colExists.Replace("@DB", DBName).Replace("@Table", "AttributeValue_Bool").Replace("@IndexName", "IDX_avB");
                // Only IDX_avB on AttributeValue_Bool is probed. Its presence stands for the whole
                // main index script having run, and when it exists the binary index loop is
                // skipped as well.
                rdr = cmd.ExecuteReader();
                while (rdr.Read())
                {
                    indexExist = true;
                }
                rdr.Close();
                cmd.Parameters.Clear();

                if (!indexExist)
                {
                    // The main-database index script comes from Queries, chosen by backend, and is
                    // run as a single command.
                    cmd.CommandText = Type == "MySQL" ? Queries.MySQLMainIndices : Queries.MSSQLMainIndices;
                    cmd.ExecuteNonQuery();

                    
                    //binary indices
                    int DBYear = 2022;
                    string binDBFull;
                    while (DBYear <= DateTime.Now.Year)
                    {
                        binDBFull = $"{DBName}_BinaryData_{DBYear}";
                        indexExist = false;

                        if (_archiveManager.BinaryDBExists(con, DBYear))
                        {

                            // Each binary database is probed for IDX_docbindata separately, so
                            // only years that lack it get the binary index script.
                            cmd.CommandText = colExists.Replace("@DB", binDBFull).Replace("@Table", "documentbinarydata").Replace("@IndexName", "IDX_docbindata");
                            rdr = cmd.ExecuteReader();
                            while (rdr.Read())
                            {
                                indexExist = true;
                            }
                            rdr.Close();
                            cmd.Parameters.Clear();

                            if (!indexExist)
                            {
                                // The index script receives the bare binary database name; on SQL
                                // Server the script itself adds the ".dbo" schema.
                                cmd.CommandText = Type == "MySQL" ? Queries.MySQLUpdateBinIndices.Replace("@DBName", binDBFull) : Queries.MSSQLUpdateBinIndices.Replace("@DBName", binDBFull);
                                cmd.ExecuteNonQuery();
                            }
                            else
                            {
                                Console.WriteLine("UpdateArchive_110 - step: create indices " + binDBFull + " - no change necessary");
                            }
                        }
                        DBYear++;
                    }
                }
                else
                {
                    Console.WriteLine("UpdateArchive_110 - step: create indices - no change necessary");
                }

                // UserConfig is created if missing. Its three blob columns allow NULL, so a row
                // can carry just SearchConfig.
                cmd.CommandText = tblExists.Replace("@DB", DBName);
                Globals.AddParam(cmd, "@Table", "UserConfig");
                bool tblExist = DBVersionControl.ScalarHelper(cmd.ExecuteScalar()) == 1;
                cmd.Parameters.Clear();

                if (!tblExist)
                {
                    if (Type == "MySQL")
                    {
                        cmd.CommandText = @"CREATE TABLE UserConfig (
                                    UserID char(36) NOT NULL,
                                    ColumnConfig LONGBLOB NULL,
                                    CGVisibility LONGBLOB NULL,
                                    SearchConfig LONGBLOB NULL
                                );";
                    }
                    else
                    {
                        cmd.CommandText = @"CREATE TABLE UserConfig (
                                    UserID char(36) NOT NULL,
                                    ColumnConfig varbinary(max) NULL,
                                    CGVisibility varbinary(max) NULL,
                                    SearchConfig varbinary(max) NULL
                                );";
                    }
                    cmd.ExecuteNonQuery();
                }
                else
                {
                    Console.WriteLine("UpdateArchive_110 - step: UserConfig table - no change necessary");
                }

                List<SearchConfigModel> searchConfigs = new List<SearchConfigModel>();
                if (Type == "MySQL")
                {
                    // The EXPLAIN runs through ExecuteNonQuery, so anything it returns is
                    // discarded and nothing below uses it.
                    cmd.CommandText = "EXPLAIN SELECT Data, UserID FROM SearchConfig;";
                    cmd.ExecuteNonQuery();
                    cmd.Parameters.Clear();
                }
                // SearchConfig must exist when this runs. Because the table is dropped at the end,
                // a repeat run fails here and the catch returns false.
                cmd.CommandText = "SELECT Data, UserID FROM SearchConfig;";
                rdr = cmd.ExecuteReader();
                while (rdr.Read())
                {
                    string userID = rdr.GetValue(1).ToString();
                    // Only the first row read for each UserID is kept; later rows for the same
                    // user are ignored.
                    if(searchConfigs.Find(x => x.UserID == userID) == null)
                    {
                        searchConfigs.Add(new SearchConfigModel(rdr, userID));
                    }
                }
                rdr.Close();
                
                if(searchConfigs.Any())
                {
                    foreach (SearchConfigModel searchConfig in searchConfigs)
                    {
                        cmd.CommandText = "SELECT COUNT(UserID) FROM UserConfig WHERE UserID = @UserID;";
                        Globals.AddParam(cmd, "@UserID", searchConfig.UserID);
                        // Exactly one matching UserConfig row means update; zero, or two or more,
                        // takes the insert branch.
                        if(Convert.ToInt32(cmd.ExecuteScalar()) == 1)
                        {
                            cmd.CommandText = "UPDATE UserConfig SET SearchConfig = @SearchConfig WHERE UserID = @UserID;";
                        }
                        else
                        {
                            cmd.CommandText = "INSERT INTO UserConfig (UserID, SearchConfig) VALUES (@UserID, @SearchConfig);";
                        }
                        // Parameters are cleared and re-added because the command text changed and
                        // @SearchConfig must join @UserID. Keeping the earlier @UserID would put
                        // the same name on the command twice.
                        cmd.Parameters.Clear();
                        Globals.AddParam(cmd, "@UserID", searchConfig.UserID);
                        // searchConfig.Data is a string and is stored as its UTF-8 bytes in the
                        // blob column.
                        Globals.AddParam(cmd, "@SearchConfig", Encoding.UTF8.GetBytes(searchConfig.Data));
                        cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();
                    }
                }

                // SearchConfig is dropped only after every collected user has been written to
                // UserConfig.
                cmd.CommandText = "DROP TABLE SearchConfig;";
                cmd.ExecuteNonQuery();
                
                cmd.Dispose();
                return true;
            }
            catch (Exception Ex)
            {
                DBVersionControl.DBManagerErrorHandler("UpdateArchive_110", Ex, "");
                return false;
            }
        }

        /// <summary>
        /// Database Restructure
        /// new proper Column InternalID
        /// => faster sql communication
        /// => proper physical order of heavily used rows
        /// </summary>
        public bool UpdateArchive_1_11(IDbConnection con, ArchiveDatabaseManager _archiveManager)
        {
            string Type = _archiveManager.Type;
            string DBName = _archiveManager.Name;

            string colExists = GetQuery("colExists", Type);
            string tblExists = GetQuery("tblExists", Type);
            IDbCommand cmd = con.CreateCommand();

            try
            {
                cmd.CommandText = colExists.Replace("@DB", DBName).Replace("@Table", "Attribute");
                Globals.AddParam(cmd, "@column", "InternalID");

                bool colExist = DBVersionControl.ScalarHelper(cmd.ExecuteScalar()) == 1;
                cmd.Parameters.Clear();

                if (colExist)
                {
                    Console.WriteLine("UpdateArchive_1_11 - step: Adjust attribute table - no change necessary");
                }
                else
                {
                    //CREATE NEW COPY
                    cmd.CommandText = Type == "MySQL" ? @"CREATE TABLE Attribute_New(
	                                            InternalID INT NOT NULL AUTO_INCREMENT,
                                                ID char(36) NOT NULL,
                                                Name varchar(255) NOT NULL,
                                                Description varchar(255),
                                                Type varchar(255) NOT NULL,
                                                DefaultValue varchar(255),
                                                Visible char(3) NOT NULL,
                                                Deleted bit NOT NULL,
                                                CreationDate datetime(3) NOT NULL,
                                                CreationUser char(36) NOT NULL,
                                                ModifyDate datetime(3),
                                                ModifyUser char(36),
                                                Required bit NOT NULL,
                                                PRIMARY KEY(InternalID)
                                            );" :
                                            @"CREATE TABLE Attribute_New(
	                                            InternalID INT IDENTITY(1,1),
	                                            ID char(36) NOT NULL,
	                                            Name varchar(255) NOT NULL,
	                                            Description varchar(255),
	                                            Type varchar(255) NOT NULL,
	                                            DefaultValue varchar(255),
	                                            Visible char(3) NOT NULL,
	                                            Deleted bit NOT NULL,
	                                            CreationDate datetime NOT NULL,
	                                            CreationUser char(36) NOT NULL,
	                                            ModifyDate datetime,
	                                            ModifyUser char(36),
	                                            Required bit NOT NULL,
	                                            PRIMARY KEY (InternalID)
                                            );";
                    // The new copy adds InternalID as an auto-numbered primary key (AUTO_INCREMENT
                    // on MySQL, IDENTITY(1,1) on SQL Server). ID stays an ordinary char(36)
                    // column.
                    cmd.ExecuteNonQuery();

                    //COPY DATA
                    cmd.CommandText = "INSERT INTO Attribute_New (ID, Name, Description, Type, DefaultValue, Visible, Deleted, CreationDate, CreationUser, ModifyDate, ModifyUser, Required) SELECT * FROM Attribute;";
                    // SELECT * must return exactly the twelve listed columns in this order.
                    // InternalID is left out, so the database numbers the copied rows 1, 2, 3 and
                    // so on as they are inserted.
                    cmd.ExecuteNonQuery();

                    //RENAME
                    if (Type == "MySQL")
                    {
                        cmd.CommandText = @"ALTER TABLE Attribute RENAME Attribute_Old; ALTER TABLE Attribute_New RENAME Attribute;";
                    }
                    else
                    {
                        cmd.CommandText = @"exec sp_rename 'Attribute', 'Attribute_Old'; exec sp_rename 'Attribute_New', 'Attribute';";

                    }
                    // The original table is renamed to Attribute_Old before the copy takes its
                    // name. The _Old table lives on until the drop section at the end.
                    cmd.ExecuteNonQuery();
                }
                
                //CATEGORY
                cmd.CommandText = colExists.Replace("@DB", DBName).Replace("@Table", "Category");
                Globals.AddParam(cmd, "@column", "InternalID");

                colExist = DBVersionControl.ScalarHelper(cmd.ExecuteScalar()) == 1;
                cmd.Parameters.Clear();

                if (colExist)
                {
                    Console.WriteLine("UpdateArchive_1_11 - step: Adjust category table - no change necessary");
                }
                else
                {
                    cmd.CommandText = Type == "MySQL" ? @"CREATE TABLE Category_New(
                                                InternalID INT NOT NULL AUTO_INCREMENT,
                                                ID char(36) NOT NULL,
                                                Name varchar(255) NOT NULL,
                                                Description varchar(255),
                                                Deleted bit NOT NULL,
                                                CreationDate datetime(3) NOT NULL,
                                                CreationUser char(36) NOT NULL,
                                                ModifyDate datetime(3),
                                                ModifyUser char(36),
                                                RetentionYears int,
                                                DocDisplayName varchar(255),
                                                DelDocFinal bit,
                                                DelDocRecBin bit,
                                                RetentionBase char(36) NOT NULL DEFAULT 'CreationDate',
                                                PRIMARY KEY(InternalID)
                                            );" :
                                            @"CREATE TABLE Category_New(
                                                InternalID INT IDENTITY(1,1),
                                                ID char(36) NOT NULL,
                                                Name varchar(255) NOT NULL,
                                                Description varchar(255),
                                                Deleted bit NOT NULL,
                                                CreationDate datetime NOT NULL,
                                                CreationUser char(36) NOT NULL,
                                                ModifyDate datetime,
                                                ModifyUser char(36),
                                                RetentionYears int,
                                                DocDisplayName varchar(255),
                                                DelDocfinal bit,
                                                DelDocRecBin bit,
                                                RetentionBase char(36) NOT NULL DEFAULT 'CreationDate',
                                                PRIMARY KEY (InternalID)
                                            );";
                    cmd.ExecuteNonQuery();

                    // SELECT * from Category must yield these thirteen columns in this order, so
                    // Category has to have RetentionBase and the two delete flags and nothing
                    // more.
                    cmd.CommandText = "INSERT INTO Category_New (ID, Name, Description, Deleted, CreationDate, CreationUser, ModifyDate, ModifyUser, RetentionYears, DocDisplayName, DelDocfinal, DelDocRecBin, RetentionBase) SELECT * FROM Category;";
                    cmd.ExecuteNonQuery();

                    if (Type == "MySQL")
                    {
                        cmd.CommandText = @"ALTER TABLE Category RENAME Category_Old; ALTER TABLE Category_New RENAME Category;";

                    }
                    else
                    {
                        cmd.CommandText = @"exec sp_rename 'Category', 'Category_Old'; exec sp_rename 'Category_New', 'Category';";

                    }
                    cmd.ExecuteNonQuery();
                }

                //DOCUMENT
                cmd.CommandText = colExists.Replace("@DB", DBName).Replace("@Table", "Document");
                Globals.AddParam(cmd, "@column", "InternalID");

                colExist = DBVersionControl.ScalarHelper(cmd.ExecuteScalar()) == 1;
                cmd.Parameters.Clear();

                if (colExist)
                {
                    Console.WriteLine("UpdateArchive_1_11 - step: Adjust document table - no change necessary");
                }
                else
                {
                    cmd.CommandText = Type == "MySQL" ? @"CREATE TABLE Document_New(
                                                InternalID INT NOT NULL AUTO_INCREMENT,
                                                ID char(36) NOT NULL,
                                                Name varchar(255) NOT NULL,
                                                CategoryID char(36),
                                                ArchivingDate datetime(3),
                                                RetentionDate datetime(3),
                                                BinaryDataID char(36) NOT NULL,
                                                MetaID char(36) NOT NULL,
                                                Deleted bit NOT NULL,
                                                CreationDate datetime(3) NOT NULL,
                                                CreationUser char(36) NOT NULL,
                                                ModifyDate datetime(3),
                                                ModifyUser char(36),
                                                Archived bit NOT NULL,
                                                PRIMARY KEY(InternalID)
                                            );" :
                                            @"CREATE TABLE Document_New(
                                                InternalID INT IDENTITY(1,1),
                                                ID char(36) NOT NULL,
                                                Name varchar(255) NOT NULL,
                                                CategoryID char(36),
                                                ArchivingDate datetime,
                                                RetentionDate datetime,
                                                BinaryDataID char(36) NOT NULL,
                                                MetaID char(36) NOT NULL,
                                                Deleted bit NOT NULL,
                                                CreationDate datetime NOT NULL,
                                                CreationUser char(36) NOT NULL,
                                                ModifyDate datetime,
                                                ModifyUser char(36),
                                                Archived bit NOT NULL,
                                                PRIMARY KEY (InternalID)
                                            );";
                    cmd.ExecuteNonQuery();

                    // SELECT * from Document must yield these thirteen columns in this order. A
                    // Document that already carries UploadStatus, the column UpdateArchive_1_12
                    // adds, would return fourteen columns.
                    cmd.CommandText = "INSERT INTO Document_New (ID, Name, CategoryID, ArchivingDate, RetentionDate, BinaryDataID, MetaID, Deleted, CreationDate, CreationUser, ModifyDate, ModifyUser, Archived) SELECT * FROM Document;";
                    cmd.ExecuteNonQuery();

                    if (Type == "MySQL")
                    {
                        cmd.CommandText = @"ALTER TABLE Document RENAME Document_Old; ALTER TABLE Document_New RENAME Document;";

                    }
                    else
                    {
                        cmd.CommandText = @"exec sp_rename 'Document', 'Document_Old'; exec sp_rename 'Document_New', 'Document';";

                    }
                    cmd.ExecuteNonQuery();
                }

                //DROP OLD Category tables
                cmd.CommandText = tblExists.Replace("@DB", DBName);
                // The _Old tables are probed and dropped independently of the steps above, so
                // tables left by an earlier run that stopped before reaching this point are
                // removed as well.
                Globals.AddParam(cmd, "@Table", "Category_Old");

                bool tblExist = DBVersionControl.ScalarHelper(cmd.ExecuteScalar()) == 1;
                cmd.Parameters.Clear();

                if (tblExist)
                {
                    cmd.CommandText = "DROP TABLE Category_Old;";
                    cmd.ExecuteNonQuery();
                }

                cmd.CommandText = tblExists.Replace("@DB", DBName);
                Globals.AddParam(cmd, "@Table", "Attribute_Old");

                tblExist = DBVersionControl.ScalarHelper(cmd.ExecuteScalar()) == 1;
                cmd.Parameters.Clear();

                if (tblExist)
                {
                    cmd.CommandText = "DROP TABLE Attribute_Old;";
                    cmd.ExecuteNonQuery();
                }

                cmd.CommandText = tblExists.Replace("@DB", DBName);
                Globals.AddParam(cmd, "@Table", "Document_Old");

                tblExist = DBVersionControl.ScalarHelper(cmd.ExecuteScalar()) == 1;
                cmd.Parameters.Clear();

                if (tblExist)
                {
                    cmd.CommandText = "DROP TABLE Document_Old;";
                    cmd.ExecuteNonQuery();
                }

                cmd.Dispose();
                return true;
            }
            catch (Exception Ex)
            {
                DBVersionControl.DBManagerErrorHandler("UpdateArchive_111", Ex, "");
                return false;
            }
        }

        /// <summary>
        /// 14.03.2023
        /// changed default value to standard dataTime format (ISO 8601)
        /// replaces custom format utilized earlier
        /// </summary>
        public bool UpdateArchive_1_12(IDbConnection con, ArchiveDatabaseManager _archiveManager)
        {
            string Type = _archiveManager.Type;
            string DBName = _archiveManager.Name;
            bool colExist = false;

            string colExists = GetQuery("colExists", Type);
            string colType = GetQuery("colType", Type);
            IDbCommand cmd = con.CreateCommand();

            try
            {
                // Rows with a NULL DefaultValue are also excluded, because NULL != '' does not
                // evaluate to true.
                cmd.CommandText = "USE @DB; SELECT ID, DefaultValue, Type FROM Attribute WHERE Type IN('date', 'datetime') AND DefaultValue != '';".Replace("@DB", DBName);
                IDataReader rdr = cmd.ExecuteReader();
                
                Dictionary<string, string> updateAttributeDefaults = new Dictionary<string, string>();
                string ID;
                DateTime value;
                while(rdr.Read())
                {
                    ID = rdr.GetString(0);
                    // DateTime.Parse uses the current culture. Text it cannot read throws, and the
                    // catch returns false before any default has been rewritten.
                    value = DateTime.Parse(rdr.GetString(1));
                    switch (rdr.GetString(2))
                    {
                        case "date":
                            // A date default is stored as yyyy-MM-dd. In the datetime format the T
                            // is not a format specifier and is written literally between date and
                            // time.
                            updateAttributeDefaults[ID] = value.ToString("yyyy-MM-dd");
                            break;
                        case "datetime":
                            updateAttributeDefaults[ID] = value.ToString("yyyy-MM-ddTHH:mm:ss");
                            break;
                    }
                }
                // The reader is closed before the updates because the same command cannot run
                // another statement while its reader is open.
                rdr.Close();

                foreach(KeyValuePair<string,string> kvp in updateAttributeDefaults)
                {
                    cmd.CommandText = "UPDATE Attribute SET DefaultValue = @DefaultValue WHERE ID = @ID;";
                    Globals.AddParam(cmd, "@DefaultValue", kvp.Value);
                    Globals.AddParam(cmd, "@ID", kvp.Key);
                    cmd.ExecuteNonQuery();
                    cmd.Parameters.Clear();
                }


                Dictionary<string, DynPermFilter> dynPermFilters = new Dictionary<string, DynPermFilter>();
                cmd.CommandText = "USE @DB; SELECT TemplateID, Data FROM DynPermTemplate;".Replace("@DB", DBName);
                rdr = cmd.ExecuteReader();
                string templateID;
                DynPermFilter dynPermFilter;
                DateTime dummyDate;
                bool vs1;
                bool vs2;
                while(rdr.Read())
                {
                    templateID = rdr.GetString(0);
                    // Each template's Data blob is UTF-8 JSON that deserializes into a
                    // DynPermFilter; only date and datetime attributes are touched.
                    dynPermFilter = JsonConvert.DeserializeObject<DynPermFilter>(Encoding.UTF8.GetString((byte[])rdr.GetValue(1)));
                    foreach(DynPermAttribute dynPermAttribute in dynPermFilter.attributes)
                    {
                        if(dynPermAttribute.Type == "date" || dynPermAttribute.Type == "datetime")
                        {
                            foreach(DynPermValPair dynPermValPair in dynPermAttribute.Values)
                            {
                                if(dynPermAttribute.Type == "date")
                                {
                                    // Pairs whose two values are both empty are left alone.
                                    if(!(string.IsNullOrEmpty(dynPermValPair.AttributeValue1) && string.IsNullOrEmpty(dynPermValPair.AttributeValue2)))
                                    {
                                        // vs1 means AttributeValue1 is already in the exact target
                                        // format; vs2 means AttributeValue2 holds text. With vs1
                                        // true and vs2 false nothing needs rewriting, which is why
                                        // the next test skips that case.
                                        vs1 = DateTime.TryParseExact(dynPermValPair.AttributeValue1, "yyyy-MM-dd", null, System.Globalization.DateTimeStyles.None, out dummyDate);
                                        vs2 = !string.IsNullOrEmpty(dynPermValPair.AttributeValue2);
                                        if(!vs1 || vs2)
                                        {
                                            if(!vs1)
                                            {
                                                // AttributeValue1 is rebuilt from
                                                // Globals.DateFactory's result in the target format.
                                                // This branch is also reached when AttributeValue1
                                                // is empty but AttributeValue2 is not.
                                                dynPermValPair.AttributeValue1 = Globals.DateFactory(dynPermValPair.AttributeValue1).ToString("yyyy-MM-dd");
                                            }
                                            // AttributeValue2 is rewritten only when it holds text
                                            // that is not already in the exact format.
                                            if(vs2 && !DateTime.TryParseExact(dynPermValPair.AttributeValue2, "yyyy-MM-dd", null, System.Globalization.DateTimeStyles.None, out dummyDate))
                                            {
                                                dynPermValPair.AttributeValue2 = Globals.DateFactory(dynPermValPair.AttributeValue2).ToString("yyyy-MM-dd");
                                            }
                                        }
                                    }
                                }    
                                else if(dynPermAttribute.Type == "datetime")
                                {
                                    if(!(string.IsNullOrEmpty(dynPermValPair.AttributeValue1) && string.IsNullOrEmpty(dynPermValPair.AttributeValue2)))
                                    {
                                        // Same rules as the date branch, with yyyy-MM-ddTHH:mm:ss
                                        // as the exact format.
                                        vs1 = DateTime.TryParseExact(dynPermValPair.AttributeValue1, "yyyy-MM-ddTHH:mm:ss", null, System.Globalization.DateTimeStyles.None, out dummyDate);
                                        vs2 = !string.IsNullOrEmpty(dynPermValPair.AttributeValue2);
                                        if(!vs1 || vs2)
                                        {
                                            if(!vs1)
                                            {
                                                dynPermValPair.AttributeValue1 = Globals.DateFactory(dynPermValPair.AttributeValue1).ToString("yyyy-MM-ddTHH:mm:ss");
                                            }
                                            if(vs2 && !DateTime.TryParseExact(dynPermValPair.AttributeValue2, "yyyy-MM-ddTHH:mm:ss", null, System.Globalization.DateTimeStyles.None, out dummyDate))
                                            {
                                                dynPermValPair.AttributeValue2 = Globals.DateFactory(dynPermValPair.AttributeValue2).ToString("yyyy-MM-ddTHH:mm:ss");
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Every template is kept here whether or not anything changed, so the loop
                    // below writes all of them back.
                    dynPermFilters[templateID] = dynPermFilter;
                }
                rdr.Close();

                foreach(KeyValuePair<string, DynPermFilter> kvp in dynPermFilters)
                {
                    // The filter is serialized back to JSON and stored as UTF-8 bytes, mirroring
                    // how it was read.
                    byte[] MSGraphData = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(kvp.Value));
                    cmd.CommandText = "UPDATE DynPermTemplate SET Data = @Data WHERE TemplateID = @TemplateID;";
                    Globals.AddParam(cmd, "@Data", MSGraphData);
                    Globals.AddParam(cmd, "@TemplateID", kvp.Key);
                    cmd.ExecuteNonQuery();
                    cmd.Parameters.Clear();
                }


                string AttributeValuePart = "";
                string AttributeValueName = "AttributeValue";
                // i takes 0, 1 and 2, one per attribute value table whose AttributeValue column
                // gets a wide text type.
                for (int i = 0; i < 3; i++)
                {
                    switch (i)
                    {
                        case 0:
                            AttributeValuePart = "AttributeValue_Memo";
                            break;
                        case 1:
                            AttributeValuePart = "AttributeValue_MultiValue";
                            break;
                        case 2:
                            AttributeValuePart = "AttributeValue_String";
                            break;
                    }

                    cmd.CommandText = colType.Replace("@DB", DBName).Replace("@Table", AttributeValuePart).Replace("@col", AttributeValueName);
                    rdr = cmd.ExecuteReader();
                    while (rdr.Read())
                    {
                        // The comparison with "TEXT" is case-sensitive. colExist is not reset for
                        // each table, so a table whose probe returns no row keeps the previous
                        // table's result.
                        colExist = rdr.GetValue(0).ToString() == "TEXT";
                    }
                    rdr.Close();
                    cmd.Parameters.Clear();

                    if (!colExist)
                    {
                        // MySQL gets text and SQL Server varchar(MAX); both stay nullable.
                        string type = Type == "MySQL" ? "text" : "varchar(MAX)";
                        cmd.CommandText = GetQuery("altercol", Type).Replace("@DB", DBName).Replace("@Table", AttributeValuePart).Replace("@col", AttributeValueName).Replace("@type", type).Replace("@nullable", "NULL");
                        cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();
                    }
                    else
                    {
                        Console.WriteLine("UpdateArchive_1_12 - step: change " + AttributeValuePart + " column type - no change necessary");
                    }
                }


                cmd.CommandText = colExists.Replace("@DB", DBName).Replace("@Table", "Document");
                Globals.AddParam(cmd, "@column", "UploadStatus");

                colExist = DBVersionControl.ScalarHelper(cmd.ExecuteScalar()) == 1;
                cmd.Parameters.Clear();

                if (!colExist)
                {
                    // UploadStatus is added as a nullable bit with DEFAULT 0. The UPDATE that
                    // follows marks every document existing at that moment with 1, while later
                    // inserts fall back to 0.
                    cmd.CommandText = $"ALTER TABLE Document ADD UploadStatus bit DEFAULT 0";
                    cmd.ExecuteNonQuery();

                    cmd.CommandText = $"UPDATE Document SET UploadStatus = 1;";
                    cmd.ExecuteNonQuery();
                }
                else
                {
                    Console.WriteLine("UpdateArchive 1.12 - step: Add UploadStatus column - no change necessary");
                }

                // Yearly binary walk again: the bare name is used for the probe, and the ".dbo"
                // form is used for the ALTER and UPDATE on SQL Server.
                int DBYear = 2022;
                string binDBFull;
                while (DBYear <= DateTime.Now.Year)
                {
                    binDBFull = $"{DBName}_BinaryData_{DBYear}";
                    if (_archiveManager.BinaryDBExists(con, DBYear))
                    {

                        cmd.CommandText = colExists.Replace("@DB", binDBFull).Replace("@Table", "DocumentBinaryData");
                        Globals.AddParam(cmd, "@column", "Chunked");

                        binDBFull += Type == "MySQL" ? "" : ".dbo";
                        colExist = DBVersionControl.ScalarHelper(cmd.ExecuteScalar()) == 1;
                        cmd.Parameters.Clear();

                        if (!colExist)
                        {
                            // Chunked is added as a nullable bit with DEFAULT 0 only when the
                            // probe does not find it.
                            cmd.CommandText = "ALTER TABLE @DB.DocumentBinaryData ADD Chunked bit DEFAULT 0".Replace("@DB", binDBFull);
                            cmd.ExecuteNonQuery();
                        }

                        // Runs on every pass, even when Chunked already existed, so any row left
                        // NULL, for example by SQL Server's handling of a new nullable column,
                        // ends up as 0.
                        cmd.CommandText = "UPDATE @DB.DocumentBinaryData SET Chunked = 0 WHERE Chunked IS NULL".Replace("@DB", binDBFull);
                        cmd.ExecuteNonQuery();
                    }
                    DBYear++;
                }

                cmd.Dispose();
                return true;
            }
            catch (Exception Ex)
            {
                DBVersionControl.DBManagerErrorHandler("UpdateArchive_112", Ex, "");
                return false;
            }
        }

        // LOCAL
        /// <summary>
        /// Scalar Query returns int. Either 1 if table or column exists, 0 if not
        /// parameters for backend 
        /// </summary>
        private string GetQuery(string type, string DBType)
        {
            // Maps a template key and a backend to SQL text. Callers replace @DB (or @DBName)
            // themselves, and either bind or substitute the remaining placeholders as each
            // template requires.
            switch (type)
            {
                case "tblExists":
                    // On MySQL, LIKE makes _ a single-character wildcard, so a name such as
                    // AttributeValue_Memo also matches a table differing only at that position. On
                    // SQL Server, OBJECT_ID with 'U' finds only user tables.
                    if (DBType == "MySQL") return "USE @DB; SHOW TABLES LIKE @Table";
                    else return "USE @DB; IF OBJECT_ID(@Table, 'U') IS NOT NULL Select 1 ELSE SELECT 0;";

                case "colExists":
                    // On SQL Server '@Table' sits inside quotes and is replaced in the text while
                    // @column is bound. On MySQL @Table is replaced as an identifier and @column
                    // is bound as the LIKE pattern.
                    if (DBType == "MySQL") return "USE @DB; SHOW COLUMNS FROM @Table LIKE @column;";
                    else return "USE @DB; IF COL_LENGTH('@Table', @column) IS NOT NULL SELECT 1 ELSE SELECT 0";

                case "colType":
                    // INFORMATION_SCHEMA on MySQL spans every database on the server, hence the
                    // extra TABLE_SCHEMA filter. String.Replace fills @DB there and in USE alike,
                    // and all values are substituted, not bound.
                    if (DBType == "MySQL") return "USE @DB; SELECT DATA_TYPE FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = '@Table' AND COLUMN_NAME = '@col' AND TABLE_SCHEMA = '@DB';";
                    else return "USE @DB; SELECT DATA_TYPE FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = '@Table' AND COLUMN_NAME = '@col';";

                case "renametbl":
                    // Table names are bound as parameters and passed to sp_rename on SQL Server.
                    // On MySQL the caller replaces the placeholders in the text.
                    if (DBType == "MySQL") return "USE @DB; RENAME TABLE @oldName TO @newName";
                    else return "USE @DB; exec sp_rename @oldName , @newName";

                // MySQL CHANGE needs old name, new name and type, all substituted. SQL Server
                // takes "Table.Column" and the new name as bound arguments to sp_rename.
                case "renamecol":
                    if (DBType == "MySQL") return "USE @DB; ALTER TABLE @Table Change @oldName @newName @Datatype";
                    else return "USE @DB; EXEC sp_RENAME @TableANDColumn , @newName , 'COLUMN';";

                case "altercol":
                    // @nullable is substituted as NULL or NOT NULL. Both forms restate the whole
                    // column type, so callers always pass the full type text.
                    if (DBType == "MySQL") return "USE @DB; ALTER TABLE @Table MODIFY @col @type @nullable";
                    else return "USE @DB; ALTER TABLE @Table ALTER COLUMN @col @type @nullable";

                case "indexExists":
                    // Both variants return rows instead of a scalar, so callers treat any row read
                    // as "index present". The SQL Server form resolves the table in the dbo
                    // schema.
                    if (DBType == "MySQL") return "USE @DB; SHOW INDEX FROM @Table WHERE Key_Name='@IndexName';";
                    else return "USE @DB; SELECT * FROM sys.indexes WHERE name='@IndexName' AND object_id = OBJECT_ID('dbo.@Table');";

                case "insertCGroupDefaults":
                    if(DBType == "MySQL")
                    {
                        // The counter starts at COUNT(*)-1 of CategoryGroup_Category. On a freshly
                        // created, empty table it starts at -1, so the categories get CGOrder 0,
                        // 1, 2 and so on, in the order MySQL returns Category rows.
                        return @"USE @DBName;
                                    INSERT INTO CategoryGroup_Category (CGroupID, CategoryID, CGOrder)
                                    SELECT 
	                                    '00000000-0000-0000-0000-000000000001' AS CGroupID, 
	                                    C.CategoryID AS CategoryID, 
	                                    (@row_number := @row_number +1) AS CGOrder  
                                    FROM 
                                    (SELECT @row_number := (SELECT COUNT(*)-1 FROM CategoryGroup_Category)) AS OT, 
                                    Category AS C";
                    }
                    else
                    {
                        // ROW_NUMBER starts at 1 and @RowCount is COUNT(*)-1. On an empty
                        // CategoryGroup_Category the first category gets 1 + (-1) = 0, then 1, 2
                        // and so on, in no defined order.
                        return @"USE @DBName;
                                DECLARE @RowCount smallint;
                                SELECT @RowCount = COUNT(*) - 1 FROM CategoryGroup_Category;
                                INSERT INTO CategoryGroup_Category (CGroupID, CategoryID, CGOrder)
                                SELECT 
                                    '00000000-0000-0000-0000-000000000001' AS CGroupID, 
                                    C.CategoryID AS CategoryID, 
                                    ROW_NUMBER() OVER (ORDER BY (SELECT NULL)) + @RowCount AS CGOrder
                                FROM 
                                Category AS C";
                    }

                // An unknown key yields an empty string, which a caller would then execute as its
                // command text.
                default: return "";
            }
        }
    }
}
