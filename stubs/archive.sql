-- Sample MySQL archive as it stood before version 1.7, with its binary database for 2022. The
-- column orders are those that the positional copies of UpdateArchive_1_11 expect once the
-- earlier steps have run; old dates are in the forms that the 1.12 step converts.
CREATE DATABASE SampleArchive;
USE SampleArchive;

CREATE TABLE Metadata (
    MetaID char(36) NOT NULL PRIMARY KEY,
    MetaIDInt int NOT NULL,
    Content text
);
INSERT INTO Metadata VALUES
    ('e0000000-0000-0000-0000-000000000001', 1, 'Pages: 2'),
    ('e0000000-0000-0000-0000-000000000002', 2, 'Pages: 1');

CREATE TABLE Category (
    CategoryID char(36) NOT NULL PRIMARY KEY,
    Name varchar(255) NOT NULL,
    Description varchar(255),
    Deleted bit NOT NULL,
    CreationDate datetime NOT NULL,
    CreationUser char(36) NOT NULL,
    ModifyDate datetime,
    ModifyUser char(36),
    RetentionYears int,
    DocDisplayName varchar(255)
);
INSERT INTO Category VALUES
    ('c0000000-0000-0000-0000-000000000001', 'Invoices', 'Incoming invoices', 0, '2022-02-01 09:00:00', 'b0000000-0000-0000-0000-000000000001', NULL, NULL, 10, 'Invoice'),
    ('c0000000-0000-0000-0000-000000000002', 'Contracts', NULL, 0, '2022-02-01 09:05:00', 'b0000000-0000-0000-0000-000000000001', '2022-06-01 10:00:00', 'b0000000-0000-0000-0000-000000000002', 30, NULL);

CREATE TABLE Attribute (
    AttributeID char(36) NOT NULL PRIMARY KEY,
    Name varchar(255) NOT NULL,
    Description varchar(255),
    Type varchar(255) NOT NULL,
    DefaultValue varchar(255),
    Visible bit NOT NULL,
    Deleted bit NOT NULL,
    CreationDate datetime NOT NULL,
    CreationUser char(36) NOT NULL,
    ModifyDate datetime,
    ModifyUser char(36)
);
INSERT INTO Attribute VALUES
    ('a1000000-0000-0000-0000-000000000001', 'Invoice date', NULL, 'date', '03/14/2023', 1, 0, '2022-02-01 09:10:00', 'b0000000-0000-0000-0000-000000000001', NULL, NULL),
    ('a1000000-0000-0000-0000-000000000002', 'Received', NULL, 'datetime', '03/14/2023 08:30:00', 1, 0, '2022-02-01 09:11:00', 'b0000000-0000-0000-0000-000000000001', NULL, NULL),
    ('a1000000-0000-0000-0000-000000000003', 'Supplier', 'Name of the supplier', 'string', '', 1, 0, '2022-02-01 09:12:00', 'b0000000-0000-0000-0000-000000000001', NULL, NULL),
    ('a1000000-0000-0000-0000-000000000004', 'Paid', NULL, 'bool', NULL, 0, 0, '2022-02-01 09:13:00', 'b0000000-0000-0000-0000-000000000001', NULL, NULL);

CREATE TABLE Document (
    DocumentID char(36) NOT NULL PRIMARY KEY,
    DocumentName varchar(255) NOT NULL,
    CategoryID char(36),
    ArchivingDate datetime NOT NULL,
    RetentionDate datetime,
    BinaryDataID char(36) NOT NULL,
    MetaID char(36) NOT NULL,
    Deleted bit NOT NULL,
    CreationDate datetime NOT NULL,
    CreationUser char(36) NOT NULL,
    ModifyDate datetime,
    ModifyUser char(36),
    DocumentDate datetime
);
INSERT INTO Document VALUES
    ('d0000000-0000-0000-0000-000000000001', 'invoice-0815.pdf', 'c0000000-0000-0000-0000-000000000001', '2022-03-01 12:00:00', '2032-03-01 12:00:00', 'f0000000-0000-0000-0000-000000000001', 'e0000000-0000-0000-0000-000000000001', 0, '2022-03-01 11:59:00', 'b0000000-0000-0000-0000-000000000001', NULL, NULL, '2022-02-27 00:00:00'),
    ('d0000000-0000-0000-0000-000000000002', 'lease.pdf', 'c0000000-0000-0000-0000-000000000002', '2022-04-01 08:00:00', NULL, 'f0000000-0000-0000-0000-000000000002', 'e0000000-0000-0000-0000-000000000002', 0, '2022-04-01 07:58:00', 'b0000000-0000-0000-0000-000000000002', '2022-05-02 09:00:00', 'b0000000-0000-0000-0000-000000000001', NULL);

CREATE TABLE AttributeValue_Bool (AttributeID char(36) NOT NULL, DocID varchar(38), AttributeValue bit);
CREATE TABLE AttributeValue_Date (AttributeID char(36) NOT NULL, DocID varchar(38), AttributeValue date);
CREATE TABLE AttributeValue_DateTime (AttributeID char(36) NOT NULL, DocID varchar(38), AttributeValue datetime);
CREATE TABLE AttributeValue_Decimal (AttributeID char(36) NOT NULL, DocID varchar(38), AttributeValue decimal(20,8));
CREATE TABLE AttributeValue_Double (AttributeID char(36) NOT NULL, DocID varchar(38), AttributeValue double);
CREATE TABLE AttributeValue_Int (AttributeID char(36) NOT NULL, DocID varchar(38), AttributeValue int);
CREATE TABLE AttributeValue_String (AttributeID char(36) NOT NULL, DocID varchar(38), AttributeValue varchar(255));
CREATE TABLE AttributeValue_Time (AttributeID char(36) NOT NULL, DocID varchar(38), AttributeValue time);
INSERT INTO AttributeValue_Date VALUES ('a1000000-0000-0000-0000-000000000001', 'd0000000-0000-0000-0000-000000000001', '2022-02-27');
INSERT INTO AttributeValue_DateTime VALUES ('a1000000-0000-0000-0000-000000000002', 'd0000000-0000-0000-0000-000000000001', '2022-02-28 14:05:00');
INSERT INTO AttributeValue_String VALUES ('a1000000-0000-0000-0000-000000000003', 'd0000000-0000-0000-0000-000000000001', 'Paper & Co.');
INSERT INTO AttributeValue_Bool VALUES ('a1000000-0000-0000-0000-000000000004', 'd0000000-0000-0000-0000-000000000001', 1);

CREATE TABLE DocumentBinaryVersion (
    DocumentID char(36) NOT NULL,
    BinaryDataID char(36) NOT NULL,
    DocumentVersion smallint NOT NULL
);
INSERT INTO DocumentBinaryVersion VALUES
    ('d0000000-0000-0000-0000-000000000001', 'f0000000-0000-0000-0000-000000000001', 1),
    ('d0000000-0000-0000-0000-000000000002', 'f0000000-0000-0000-0000-000000000002', 1);

CREATE TABLE DocumentAttributeHistory (
    ActionID char(36) NOT NULL,
    DocumentID char(36) NOT NULL,
    AttributeID char(36) NOT NULL,
    OldValue varchar(255),
    NewValue varchar(255)
);
INSERT INTO DocumentAttributeHistory VALUES
    ('ac000000-0000-0000-0000-000000000001', 'd0000000-0000-0000-0000-000000000001', 'a1000000-0000-0000-0000-000000000003', 'Paper Co.', 'Paper & Co.');

CREATE TABLE SearchConfig (
    UserID char(36) NOT NULL,
    Data LONGBLOB NOT NULL
);
INSERT INTO SearchConfig VALUES
    ('b0000000-0000-0000-0000-000000000001', '{"columns":["Name","Invoice date"],"sort":"Name"}'),
    ('b0000000-0000-0000-0000-000000000002', '{"columns":["Name"],"sort":"CreationDate"}');

CREATE TABLE DynPermTemplate (
    TemplateID char(36) NOT NULL,
    Name varchar(55) NOT NULL,
    Data LONGBLOB NOT NULL
);
INSERT INTO DynPermTemplate VALUES
    ('ab000000-0000-0000-0000-000000000001', 'Invoices 2023', '{"attributes":[{"Type":"date","Values":[{"AttributeValue1":"01.01.2023","AttributeValue2":"31.12.2023"}]},{"Type":"datetime","Values":[{"AttributeValue1":"14.03.2023 08:30:00","AttributeValue2":null}]},{"Type":"string","Values":[{"AttributeValue1":"Paper & Co.","AttributeValue2":null}]}]}');

CREATE DATABASE SampleArchive_BinaryData_2022;
CREATE TABLE SampleArchive_BinaryData_2022.DocumentBinaryData (
    BinaryDataID char(36) NOT NULL PRIMARY KEY,
    BinaryData LONGBLOB NOT NULL
);
INSERT INTO SampleArchive_BinaryData_2022.DocumentBinaryData VALUES
    ('f0000000-0000-0000-0000-000000000001', '%PDF-1.4 invoice'),
    ('f0000000-0000-0000-0000-000000000002', '%PDF-1.4 lease');
