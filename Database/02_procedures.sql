-- The csp_ procedures the data access providers call. Every result set carries ts_Timestamp for
-- the object factory; a stale timestamp signals error 60000 (optimistic concurrency).

DELIMITER //

CREATE PROCEDURE csp_Portals_SelectByName(p_name VARCHAR(50))
SELECT prt_Name, prt_Title, prt_Copyright, prt_Description, prt_LogoResourceID AS prd_LogoResourceID,
	prt_StylesheetResourceID AS prd_StylesheetResourceID, prt_SecurityToken, ts_Timestamp
FROM Portals WHERE prt_Name = p_name //

CREATE PROCEDURE csp_Portals_SelectByPageID(p_pageID INT)
SELECT prt_Name FROM Portals JOIN Pages ON pag_PrtID = prt_ID WHERE pag_ID = p_pageID //

CREATE PROCEDURE csp_Portals_Insert(p_name VARCHAR(50), p_title VARCHAR(50), p_copyright VARCHAR(50),
	p_description LONGTEXT, p_securityToken CHAR(36), OUT p_timestamp BINARY(8))
BEGIN
	INSERT INTO Portals (prt_Name, prt_Title, prt_Copyright, prt_Description, prt_SecurityToken)
	VALUES (p_name, p_title, p_copyright, p_description, p_securityToken);
	SELECT ts_Timestamp INTO p_timestamp FROM Portals WHERE prt_ID = LAST_INSERT_ID();
END //

-- A NULL or unknown skin name keeps the portal's skin.
CREATE PROCEDURE csp_Portals_Update(p_name VARCHAR(50), p_title VARCHAR(50), p_copyright VARCHAR(50),
	p_description LONGTEXT, p_securityToken CHAR(36), p_skinName VARCHAR(50), p_logoResourceID CHAR(36),
	p_stylesheetResourceID CHAR(36), p_oldTimestamp BINARY(8), OUT p_timestamp BINARY(8))
BEGIN
	UPDATE Portals SET prt_Title = p_title, prt_Copyright = p_copyright, prt_Description = p_description,
		prt_SecurityToken = p_securityToken,
		prt_SkiID = COALESCE((SELECT ski_ID FROM SkinDefinitions WHERE ski_Name = p_skinName), prt_SkiID),
		prt_LogoResourceID = p_logoResourceID, prt_StylesheetResourceID = p_stylesheetResourceID,
		ts_Timestamp = DEFAULT
	WHERE prt_Name = p_name AND ts_Timestamp = p_oldTimestamp;
	IF ROW_COUNT() = 0 THEN
		SIGNAL SQLSTATE '45000' SET MYSQL_ERRNO = 60000, MESSAGE_TEXT = 'The portal was changed or deleted by someone else.';
	END IF;
	SELECT ts_Timestamp INTO p_timestamp FROM Portals WHERE prt_Name = p_name;
END //

CREATE PROCEDURE csp_Portals_Delete(p_name VARCHAR(50), p_timestamp BINARY(8))
BEGIN
	DELETE FROM Portals WHERE prt_Name = p_name AND ts_Timestamp = p_timestamp;
	IF ROW_COUNT() = 0 THEN
		SIGNAL SQLSTATE '45000' SET MYSQL_ERRNO = 60000, MESSAGE_TEXT = 'The portal was changed or deleted by someone else.';
	END IF;
END //

CREATE PROCEDURE csp_Pages_SelectByID(p_id INT)
SELECT pag_ID, pag_ParentID, pag_Title, pag_DisplayInMenus, pag_HideWhenLoggedIn, pag_SecurityToken, ts_Timestamp
FROM Pages WHERE pag_ID = p_id //

CREATE PROCEDURE csp_Pages_SelectByPortalName(p_portalName VARCHAR(50))
SELECT pag_ID, pag_ParentID, pag_Title, pag_DisplayInMenus, pag_HideWhenLoggedIn, pag_SecurityToken, Pages.ts_Timestamp
FROM Pages JOIN Portals ON pag_PrtID = prt_ID WHERE prt_Name = p_portalName ORDER BY pag_ID //

CREATE PROCEDURE csp_Pages_Insert(p_parentID INT, p_portalName VARCHAR(50), p_title VARCHAR(50),
	p_displayInMenus BOOLEAN, p_hideWhenLoggedIn BOOLEAN, p_securityToken CHAR(36), p_skinName VARCHAR(50),
	p_containerName VARCHAR(50), OUT p_ID INT, OUT p_timestamp BINARY(8))
BEGIN
	INSERT INTO Pages (pag_PrtID, pag_ParentID, pag_Title, pag_DisplayInMenus, pag_HideWhenLoggedIn,
		pag_SecurityToken, pag_SkiID, pag_ConID)
	SELECT prt_ID, p_parentID, p_title, p_displayInMenus, p_hideWhenLoggedIn, p_securityToken,
		(SELECT ski_ID FROM SkinDefinitions WHERE ski_Name = p_skinName),
		(SELECT con_ID FROM ContainerDefinitions WHERE con_Name = p_containerName)
	FROM Portals WHERE prt_Name = p_portalName;
	IF ROW_COUNT() = 0 THEN
		SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'No such portal.';
	END IF;
	SET p_ID = LAST_INSERT_ID();
	SELECT ts_Timestamp INTO p_timestamp FROM Pages WHERE pag_ID = p_ID;
END //

CREATE PROCEDURE csp_Pages_Update(p_ID INT, p_parentID INT, p_title VARCHAR(50), p_displayInMenus BOOLEAN,
	p_hideWhenLoggedIn BOOLEAN, p_securityToken CHAR(36), p_skinName VARCHAR(50), p_containerName VARCHAR(50),
	p_oldTimestamp BINARY(8), OUT p_timestamp BINARY(8))
BEGIN
	UPDATE Pages SET pag_ParentID = p_parentID, pag_Title = p_title, pag_DisplayInMenus = p_displayInMenus,
		pag_HideWhenLoggedIn = p_hideWhenLoggedIn, pag_SecurityToken = p_securityToken,
		pag_SkiID = (SELECT ski_ID FROM SkinDefinitions WHERE ski_Name = p_skinName),
		pag_ConID = (SELECT con_ID FROM ContainerDefinitions WHERE con_Name = p_containerName),
		ts_Timestamp = DEFAULT
	WHERE pag_ID = p_ID AND ts_Timestamp = p_oldTimestamp;
	IF ROW_COUNT() = 0 THEN
		SIGNAL SQLSTATE '45000' SET MYSQL_ERRNO = 60000, MESSAGE_TEXT = 'The page was changed or deleted by someone else.';
	END IF;
	SELECT ts_Timestamp INTO p_timestamp FROM Pages WHERE pag_ID = p_ID;
END //

CREATE PROCEDURE csp_Pages_Delete(p_ID INT, p_oldTimestamp BINARY(8))
BEGIN
	DELETE FROM Pages WHERE pag_ID = p_ID AND ts_Timestamp = p_oldTimestamp;
	IF ROW_COUNT() = 0 THEN
		SIGNAL SQLSTATE '45000' SET MYSQL_ERRNO = 60000, MESSAGE_TEXT = 'The page was changed or deleted by someone else.';
	END IF;
END //

CREATE PROCEDURE csp_SkinDefinitions_SelectAllByPortalName(p_portalName VARCHAR(50))
SELECT ski_Name, ski_Title, ski_CreatorInfo, ski_VirtualPath, ski_StylesheetResourceID, ts_Timestamp
FROM SkinDefinitions
WHERE ski_PrtID IS NULL OR ski_PrtID = (SELECT prt_ID FROM Portals WHERE prt_Name = p_portalName)
ORDER BY ski_Name //

CREATE PROCEDURE csp_SkinDefinitions_SelectByName(p_name VARCHAR(50))
SELECT ski_Name, ski_Title, ski_CreatorInfo, ski_VirtualPath, ski_StylesheetResourceID, ts_Timestamp
FROM SkinDefinitions WHERE ski_Name = p_name //

CREATE PROCEDURE csp_SkinDefinitions_SelectByPortalName(p_portalName VARCHAR(50))
SELECT ski_Name, ski_Title, ski_CreatorInfo, ski_VirtualPath, ski_StylesheetResourceID, SkinDefinitions.ts_Timestamp
FROM SkinDefinitions JOIN Portals ON prt_SkiID = ski_ID WHERE prt_Name = p_portalName //

CREATE PROCEDURE csp_SkinDefinitions_SelectByPageID(p_pageID INT)
SELECT ski_Name, ski_Title, ski_CreatorInfo, ski_VirtualPath, ski_StylesheetResourceID, SkinDefinitions.ts_Timestamp
FROM SkinDefinitions JOIN Pages ON pag_SkiID = ski_ID WHERE pag_ID = p_pageID //

CREATE PROCEDURE csp_ContainerDefinitions_Select()
SELECT con_Name, con_Title, con_VirtualPath, ts_Timestamp FROM ContainerDefinitions ORDER BY con_Name //

CREATE PROCEDURE csp_ContainerDefinitions_SelectByName(p_name VARCHAR(50))
SELECT con_Name, con_Title, con_VirtualPath, ts_Timestamp FROM ContainerDefinitions WHERE con_Name = p_name //

CREATE PROCEDURE csp_ContainerDefinitions_SelectBySkinName(p_skinName VARCHAR(50))
SELECT con_Name, con_Title, con_VirtualPath, ContainerDefinitions.ts_Timestamp
FROM ContainerDefinitions JOIN SkinDefinitions ON ski_ConID = con_ID WHERE ski_Name = p_skinName //

CREATE PROCEDURE csp_ContainerDefinitions_SelectByPageID(p_pageID INT)
SELECT con_Name, con_Title, con_VirtualPath, ContainerDefinitions.ts_Timestamp
FROM ContainerDefinitions JOIN Pages ON pag_ConID = con_ID WHERE pag_ID = p_pageID //

CREATE PROCEDURE csp_ModuleDefinitions_Select()
SELECT def_Name, def_Title, def_Description, def_Typename, ts_Timestamp FROM ModuleDefinitions ORDER BY def_Title //

CREATE PROCEDURE csp_ActionPanels_SelectByScope(p_scope VARCHAR(50), p_portalName VARCHAR(50))
SELECT act_ID, act_FriendlyName, act_TypeName, act_Tag, aps_SecurityToken, ActionPanels.ts_Timestamp
FROM ActionPanels JOIN ActionPanelSettings ON aps_ActID = act_ID JOIN Portals ON aps_PrtID = prt_ID
WHERE act_Scope = p_scope AND prt_Name = p_portalName ORDER BY act_FriendlyName //

CREATE PROCEDURE csp_ActionPanels_SelectByID(p_ID CHAR(36), p_portalName VARCHAR(50))
SELECT act_ID, act_FriendlyName, act_TypeName, act_Tag, aps_SecurityToken, ActionPanels.ts_Timestamp
FROM ActionPanels JOIN ActionPanelSettings ON aps_ActID = act_ID JOIN Portals ON aps_PrtID = prt_ID
WHERE act_ID = p_ID AND prt_Name = p_portalName //

CREATE PROCEDURE csp_FileFolders_SelectByPortalName(p_portalName VARCHAR(50))
SELECT fld_ID, fld_Name, fld_ParentID, FileFolders.ts_Timestamp
FROM FileFolders JOIN Portals ON fld_PrtID = prt_ID WHERE prt_Name = p_portalName ORDER BY fld_Name //

CREATE PROCEDURE csp_FileResources_SelectBytes(p_id CHAR(36))
SELECT res_Bytes FROM FileResources WHERE res_ID = p_id //

-- Takes the portal's name, although the caller names the parameter p_portalID.
CREATE PROCEDURE csp_FileResources_SelectByPortalName(p_portalID VARCHAR(50))
SELECT res_ID, res_Filename, res_Mimetype, res_SecurityToken, FileResources.ts_Timestamp
FROM FileResources JOIN Portals ON res_PrtID = prt_ID WHERE prt_Name = p_portalID ORDER BY res_Filename //

CREATE PROCEDURE csp_FileResources_SelectByID(p_id CHAR(36))
SELECT res_ID, res_Filename, res_Mimetype, res_SecurityToken, ts_Timestamp FROM FileResources WHERE res_ID = p_id //

CREATE PROCEDURE csp_FileResources_SelectByFolderID(p_folderID CHAR(36))
SELECT res_ID, res_Filename, res_Mimetype, res_SecurityToken, ts_Timestamp
FROM FileResources WHERE res_FldID = p_folderID ORDER BY res_Filename //

-- Stores a new file, outside any folder, under a new ID.
CREATE PROCEDURE csp_FileResources_Insert(p_filename VARCHAR(255), p_mimeType VARCHAR(100), p_bytes LONGBLOB,
	p_securityToken CHAR(36), p_portalName VARCHAR(50))
INSERT INTO FileResources (res_ID, res_PrtID, res_Filename, res_Mimetype, res_SecurityToken, res_Bytes)
SELECT UPPER(UUID()), prt_ID, p_filename, p_mimeType, p_securityToken, p_bytes FROM Portals WHERE prt_Name = p_portalName //

CREATE PROCEDURE csp_Announcements_SelectByModuleID(p_moduleID VARCHAR(50))
SELECT ann_ID, ann_Title, ann_Text, ann_PostingDate, ts_Timestamp
FROM Announcements WHERE ann_ModuleID = p_moduleID ORDER BY ann_PostingDate DESC, ann_ID DESC //

CREATE PROCEDURE csp_Announcements_Insert(OUT p_ID INT, OUT p_timestamp BINARY(8), p_moduleID VARCHAR(50),
	p_title VARCHAR(255), p_text LONGTEXT, p_date DATETIME)
BEGIN
	INSERT INTO Announcements (ann_ModuleID, ann_Title, ann_Text, ann_PostingDate) VALUES (p_moduleID, p_title, p_text, p_date);
	SET p_ID = LAST_INSERT_ID();
	SELECT ts_Timestamp INTO p_timestamp FROM Announcements WHERE ann_ID = p_ID;
END //

CREATE PROCEDURE csp_Announcements_DeleteByModuleID(p_moduleID VARCHAR(50))
DELETE FROM Announcements WHERE ann_ModuleID = p_moduleID //

CREATE PROCEDURE csp_TextModule_SelectByModuleID(p_moduleID VARCHAR(50))
SELECT txt_ModuleID, txt_Text, txt_ChangeDate, ts_Timestamp FROM TextModule WHERE txt_ModuleID = p_moduleID //

CREATE PROCEDURE csp_TextModule_Insert(OUT p_timestamp BINARY(8), p_moduleID VARCHAR(50), p_text LONGTEXT, p_date DATETIME)
BEGIN
	INSERT INTO TextModule (txt_ModuleID, txt_Text, txt_ChangeDate) VALUES (p_moduleID, p_text, p_date);
	SELECT ts_Timestamp INTO p_timestamp FROM TextModule WHERE txt_ModuleID = p_moduleID;
END //

CREATE PROCEDURE csp_TextModule_Update(p_moduleID VARCHAR(50), p_text LONGTEXT, p_date DATETIME, OUT p_timestamp BINARY(8))
BEGIN
	UPDATE TextModule SET txt_Text = p_text, txt_ChangeDate = p_date, ts_Timestamp = DEFAULT WHERE txt_ModuleID = p_moduleID;
	SELECT ts_Timestamp INTO p_timestamp FROM TextModule WHERE txt_ModuleID = p_moduleID;
END //

DELIMITER ;
