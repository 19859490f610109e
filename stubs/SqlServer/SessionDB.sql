-- The stand-in's database SessionDB: the table that Mono's session state writes (mode="SQLServer"
-- through Mono.Data.Sqlite), and AspStateTempSessions read from it: the stored items in
-- SessionItemShort when they are at most 7000 bytes, else in SessionItemLong.
CREATE TABLE Sessions (SessionId varchar(80) NOT NULL, ApplicationName varchar(255) NOT NULL,
    Created datetime NOT NULL, Expires datetime NOT NULL, LockDate datetime NOT NULL, LockId int NOT NULL,
    Timeout int NOT NULL, Locked bit NOT NULL, SessionItems text, Flags int NOT NULL,
    PRIMARY KEY (SessionId, ApplicationName));

CREATE VIEW AspStateTempSessions AS SELECT SessionId,
    CAST(CASE WHEN length(SessionItems) <= 7000 THEN SessionItems END AS BLOB) AS SessionItemShort,
    CAST(CASE WHEN length(SessionItems) > 7000 THEN SessionItems END AS BLOB) AS SessionItemLong
FROM Sessions;
