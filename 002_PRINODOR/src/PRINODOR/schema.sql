-- The music library: the database the program creates when there is none yet (SQLite, read
-- through the OleDb stand-in). Declared types give the values Jet gives: INT -> Int32,
-- MONEY -> Decimal, BIT -> Boolean, DOUBLE -> Double, DATETIME -> DateTime.
-- IDs are set by the program as MAX(ID)+1. Display and sort texts compare without case, as in Jet;
-- paths and file names keep their case.
CREATE TABLE TAB_FOLDERS (
  ID INT PRIMARY KEY,
  FolderPath TEXT NOT NULL,
  FolderSize MONEY NOT NULL DEFAULT 0,
  NumberOfFiles INT NOT NULL DEFAULT 0,
  FolderName TEXT COLLATE NOCASE);

-- columns in the order of the INSERT INTO TAB_FILES Values(...) in cFileSystem.AddDBFolder
CREATE TABLE TAB_FILES (
  FolderID INT NOT NULL,
  FileName TEXT NOT NULL,
  attArtist TEXT COLLATE NOCASE,
  attAuthor TEXT COLLATE NOCASE,
  attTitle TEXT COLLATE NOCASE,
  attDescription TEXT COLLATE NOCASE,
  attYear INT,
  attGenre TEXT COLLATE NOCASE,
  attAbout TEXT,
  attWidth INT,
  attHeight INT,
  attIsVideo BIT,
  attIsStreaming BIT,
  attDataSize INT,
  attDuration DOUBLE,
  attIsLocal BIT,
  attFileType TEXT,
  attMode TEXT,
  attBitRate TEXT,
  attFrequency TEXT,
  attFormattedDuration TEXT,
  attLayer TEXT,
  attAlbum TEXT COLLATE NOCASE,
  attTrackNumber INT,
  dateModified DATETIME);
CREATE INDEX IX_FILES_FOLDER ON TAB_FILES (FolderID, FileName);

-- playlists 1 (the default list) and 2 (the party list) are built in and never deleted
CREATE TABLE TAB_PLAYLISTS (
  ID INT PRIMARY KEY,
  PlaylistName TEXT COLLATE NOCASE);
INSERT INTO TAB_PLAYLISTS VALUES (1, 'Default');
INSERT INTO TAB_PLAYLISTS VALUES (2, 'Party');

-- a playlist entry names its track by folder path and file name
CREATE TABLE TAB_PLAYLIST_DATA (
  ID INT PRIMARY KEY,
  refID INT NOT NULL,
  refFolderPath TEXT,
  refFileID TEXT,
  SortID INT);

-- saved queries: the playlist entries with their tracks, and the genres of each folder
CREATE VIEW QUY_PLAYLIST_DATA AS
  SELECT D.ID, D.refID, D.refFolderPath, D.refFileID, D.SortID, F.*, O.FolderPath
  FROM TAB_PLAYLIST_DATA D
  INNER JOIN TAB_FOLDERS O ON O.FolderPath = D.refFolderPath
  INNER JOIN TAB_FILES F ON F.FolderID = O.ID AND F.FileName = D.refFileID;
CREATE VIEW QUY_FOLDER_GENRES AS SELECT DISTINCT FolderID AS ID, attGenre FROM TAB_FILES;

-- the version cDBMaintenance.DB_VERSION checks
PRAGMA user_version = 1;
