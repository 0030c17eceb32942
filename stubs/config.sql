-- Sample configuration database (SQLite) as it stood before the ConfigDB upgrade steps: roles
-- without the permission columns, License without Version, Config without SessionTimeout, and the
-- list of archive databases with one MySQL archive and one deleted archive.
CREATE TABLE Roles (
    RoleID char(36) NOT NULL PRIMARY KEY,
    Name varchar(255) NOT NULL
);
INSERT INTO Roles VALUES ('11110000-0000-0000-0000-000000000000', 'Administrator');
INSERT INTO Roles VALUES ('22220000-0000-0000-0000-000000000000', 'Clerk');

CREATE TABLE License (
    LicenseID char(36) NOT NULL PRIMARY KEY
);

CREATE TABLE Config (
    Setting varchar(255) NOT NULL,
    Value varchar(255)
);
INSERT INTO Config VALUES ('Language', 'en');

CREATE TABLE Databases (
    ID char(36) NOT NULL PRIMARY KEY,
    Name varchar(255) NOT NULL,
    Type varchar(10) NOT NULL,
    Deleted INT NOT NULL DEFAULT 0
);
INSERT INTO Databases VALUES ('a0000000-0000-0000-0000-000000000001', 'SampleArchive', 'MySQL', 0);
INSERT INTO Databases VALUES ('a0000000-0000-0000-0000-000000000002', 'SampleArchive_Retired', 'MySQL', 1);
