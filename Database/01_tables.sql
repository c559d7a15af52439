-- WelriNo schema for MariaDB. Guids are CHAR(36); ts_Timestamp gets a new 8-byte value on every
-- insert (the column default) and on every update (the procedures set it back to DEFAULT).

CREATE TABLE SECURITYTOKENS (
	tok_SecurityToken CHAR(36) NOT NULL PRIMARY KEY,
	tok_SecuritySettings LONGBLOB NOT NULL
);

CREATE TABLE ContainerDefinitions (
	con_ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	con_Name VARCHAR(50) NOT NULL UNIQUE,
	con_Title VARCHAR(50) NOT NULL,
	con_VirtualPath VARCHAR(255) NOT NULL,
	ts_Timestamp BINARY(8) NOT NULL DEFAULT (UNHEX(LEFT(REPLACE(UUID(), '-', ''), 16)))
);

CREATE TABLE Portals (
	prt_ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	prt_Name VARCHAR(50) NOT NULL UNIQUE,
	prt_Title VARCHAR(50),
	prt_Copyright VARCHAR(50),
	prt_Description LONGTEXT,
	prt_SecurityToken CHAR(36),
	prt_SkiID INT,
	prt_LogoResourceID CHAR(36),
	prt_StylesheetResourceID CHAR(36),
	ts_Timestamp BINARY(8) NOT NULL DEFAULT (UNHEX(LEFT(REPLACE(UUID(), '-', ''), 16)))
);

-- A skin without a portal is offered to every portal.
CREATE TABLE SkinDefinitions (
	ski_ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	ski_Name VARCHAR(50) NOT NULL UNIQUE,
	ski_Title VARCHAR(50) NOT NULL,
	ski_CreatorInfo VARCHAR(255),
	ski_VirtualPath VARCHAR(255) NOT NULL,
	ski_StylesheetResourceID CHAR(36) NOT NULL,
	ski_ConID INT,
	ski_PrtID INT,
	ts_Timestamp BINARY(8) NOT NULL DEFAULT (UNHEX(LEFT(REPLACE(UUID(), '-', ''), 16))),
	FOREIGN KEY (ski_ConID) REFERENCES ContainerDefinitions (con_ID) ON DELETE SET NULL,
	FOREIGN KEY (ski_PrtID) REFERENCES Portals (prt_ID) ON DELETE CASCADE
);

ALTER TABLE Portals ADD FOREIGN KEY (prt_SkiID) REFERENCES SkinDefinitions (ski_ID) ON DELETE SET NULL;

CREATE TABLE Pages (
	pag_ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	pag_PrtID INT NOT NULL,
	pag_ParentID INT,
	pag_Title VARCHAR(50) NOT NULL,
	pag_DisplayInMenus BOOLEAN NOT NULL,
	pag_HideWhenLoggedIn BOOLEAN NOT NULL,
	pag_SecurityToken CHAR(36),
	pag_SkiID INT,
	pag_ConID INT,
	ts_Timestamp BINARY(8) NOT NULL DEFAULT (UNHEX(LEFT(REPLACE(UUID(), '-', ''), 16))),
	FOREIGN KEY (pag_PrtID) REFERENCES Portals (prt_ID) ON DELETE CASCADE,
	FOREIGN KEY (pag_ParentID) REFERENCES Pages (pag_ID) ON DELETE CASCADE,
	FOREIGN KEY (pag_SkiID) REFERENCES SkinDefinitions (ski_ID) ON DELETE SET NULL,
	FOREIGN KEY (pag_ConID) REFERENCES ContainerDefinitions (con_ID) ON DELETE SET NULL
);

CREATE TABLE ModuleDefinitions (
	def_Name VARCHAR(50) NOT NULL PRIMARY KEY,
	def_Title VARCHAR(50) NOT NULL,
	def_Description LONGTEXT NOT NULL,
	def_Typename VARCHAR(255) NOT NULL,
	ts_Timestamp BINARY(8) NOT NULL DEFAULT (UNHEX(LEFT(REPLACE(UUID(), '-', ''), 16)))
);

-- act_Scope holds an ActionScope name: Portal, Page or Module.
CREATE TABLE ActionPanels (
	act_ID CHAR(36) NOT NULL PRIMARY KEY,
	act_FriendlyName VARCHAR(50) NOT NULL,
	act_TypeName VARCHAR(255) NOT NULL,
	act_Tag VARCHAR(50),
	act_Scope VARCHAR(50) NOT NULL,
	ts_Timestamp BINARY(8) NOT NULL DEFAULT (UNHEX(LEFT(REPLACE(UUID(), '-', ''), 16)))
);

-- The portals an action panel is offered in, each with its own security token.
CREATE TABLE ActionPanelSettings (
	aps_ActID CHAR(36) NOT NULL,
	aps_PrtID INT NOT NULL,
	aps_SecurityToken CHAR(36),
	PRIMARY KEY (aps_ActID, aps_PrtID),
	FOREIGN KEY (aps_ActID) REFERENCES ActionPanels (act_ID) ON DELETE CASCADE,
	FOREIGN KEY (aps_PrtID) REFERENCES Portals (prt_ID) ON DELETE CASCADE
);

CREATE TABLE FileFolders (
	fld_ID CHAR(36) NOT NULL PRIMARY KEY,
	fld_PrtID INT NOT NULL,
	fld_Name VARCHAR(50) NOT NULL,
	fld_ParentID CHAR(36),
	ts_Timestamp BINARY(8) NOT NULL DEFAULT (UNHEX(LEFT(REPLACE(UUID(), '-', ''), 16))),
	FOREIGN KEY (fld_PrtID) REFERENCES Portals (prt_ID) ON DELETE CASCADE,
	FOREIGN KEY (fld_ParentID) REFERENCES FileFolders (fld_ID) ON DELETE CASCADE
);

CREATE TABLE FileResources (
	res_ID CHAR(36) NOT NULL PRIMARY KEY,
	res_PrtID INT NOT NULL,
	res_FldID CHAR(36),
	res_Filename VARCHAR(255) NOT NULL,
	res_Mimetype VARCHAR(100) NOT NULL,
	res_SecurityToken CHAR(36),
	res_Bytes LONGBLOB NOT NULL,
	ts_Timestamp BINARY(8) NOT NULL DEFAULT (UNHEX(LEFT(REPLACE(UUID(), '-', ''), 16))),
	FOREIGN KEY (res_PrtID) REFERENCES Portals (prt_ID) ON DELETE CASCADE,
	FOREIGN KEY (res_FldID) REFERENCES FileFolders (fld_ID) ON DELETE SET NULL
);

CREATE TABLE Announcements (
	ann_ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	ann_ModuleID VARCHAR(50) NOT NULL,
	ann_Title VARCHAR(255) NOT NULL,
	ann_Text LONGTEXT NOT NULL,
	ann_PostingDate DATETIME NOT NULL,
	ts_Timestamp BINARY(8) NOT NULL DEFAULT (UNHEX(LEFT(REPLACE(UUID(), '-', ''), 16))),
	INDEX (ann_ModuleID)
);

CREATE TABLE TextModule (
	txt_ModuleID VARCHAR(50) NOT NULL PRIMARY KEY,
	txt_Text LONGTEXT NOT NULL,
	txt_ChangeDate DATETIME NOT NULL,
	ts_Timestamp BINARY(8) NOT NULL DEFAULT (UNHEX(LEFT(REPLACE(UUID(), '-', ''), 16)))
);
