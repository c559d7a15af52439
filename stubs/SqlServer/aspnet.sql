-- Stands in for the ASP.NET membership, role and schema version objects that Mono's
-- SqlMembershipProvider and SqlRoleProvider call on SQL Server, and for the personalization blobs of
-- the Web Parts stand-in, written for MariaDB from the calls those providers make. The providers
-- hash or encrypt passwords themselves; the tables only store them with their format and salt.
-- Parameters take precedence over columns of the same name, so such columns are qualified.

CREATE TABLE aspnet_SchemaVersions (
	Feature VARCHAR(128) NOT NULL,
	CompatibleSchemaVersion VARCHAR(128) NOT NULL,
	PRIMARY KEY (Feature, CompatibleSchemaVersion)
);
INSERT INTO aspnet_SchemaVersions VALUES ('membership', '1'), ('role manager', '1');

CREATE TABLE aspnet_Applications (
	ApplicationId CHAR(36) NOT NULL PRIMARY KEY,
	ApplicationName VARCHAR(256) NOT NULL UNIQUE
);

-- Users with their membership data; dates are UTC.
CREATE TABLE aspnet_Users (
	UserId CHAR(36) NOT NULL PRIMARY KEY,
	ApplicationId CHAR(36) NOT NULL,
	UserName VARCHAR(256) NOT NULL,
	Email VARCHAR(256),
	Password LONGTEXT NOT NULL,
	PasswordFormat INT NOT NULL,
	PasswordSalt VARCHAR(128) NOT NULL,
	PasswordQuestion VARCHAR(256),
	PasswordAnswer LONGTEXT,
	Comment LONGTEXT,
	IsApproved BOOLEAN NOT NULL,
	IsLockedOut BOOLEAN NOT NULL DEFAULT 0,
	CreateDate DATETIME NOT NULL,
	LastLoginDate DATETIME NOT NULL,
	LastActivityDate DATETIME NOT NULL,
	LastPasswordChangedDate DATETIME NOT NULL,
	LastLockoutDate DATETIME NOT NULL DEFAULT '1754-01-01',
	FailedPasswordAttemptCount INT NOT NULL DEFAULT 0,
	FailedPasswordAttemptWindowStart DATETIME NOT NULL DEFAULT '1754-01-01',
	FailedPasswordAnswerAttemptCount INT NOT NULL DEFAULT 0,
	UNIQUE (ApplicationId, UserName)
);

CREATE TABLE aspnet_Roles (
	RoleId CHAR(36) NOT NULL PRIMARY KEY,
	ApplicationId CHAR(36) NOT NULL,
	RoleName VARCHAR(256) NOT NULL,
	UNIQUE (ApplicationId, RoleName)
);

-- Members by name: the role provider keeps one application while membership switches per portal.
CREATE TABLE aspnet_UsersInRoles (
	RoleId CHAR(36) NOT NULL,
	UserName VARCHAR(256) NOT NULL,
	PRIMARY KEY (RoleId, UserName),
	FOREIGN KEY (RoleId) REFERENCES aspnet_Roles (RoleId) ON DELETE CASCADE
);

CREATE TABLE aspnet_PersonalizationAllUsers (
	ApplicationId CHAR(36) NOT NULL,
	Path VARCHAR(256) NOT NULL,
	PageSettings LONGBLOB,
	PRIMARY KEY (ApplicationId, Path)
);

CREATE TABLE aspnet_PersonalizationPerUser (
	ApplicationId CHAR(36) NOT NULL,
	UserName VARCHAR(256) NOT NULL,
	Path VARCHAR(256) NOT NULL,
	PageSettings LONGBLOB,
	PRIMARY KEY (ApplicationId, UserName, Path)
);

DELIMITER //

CREATE FUNCTION aspnet_AppId(a VARCHAR(256)) RETURNS CHAR(36) READS SQL DATA
RETURN (SELECT ApplicationId FROM aspnet_Applications WHERE ApplicationName = a) //

CREATE FUNCTION aspnet_UserId(a VARCHAR(256), n VARCHAR(256)) RETURNS CHAR(36) READS SQL DATA
RETURN (SELECT UserId FROM aspnet_Users WHERE ApplicationId = aspnet_AppId(a) AND UserName = n) //

CREATE FUNCTION aspnet_RoleId(a VARCHAR(256), n VARCHAR(256)) RETURNS CHAR(36) READS SQL DATA
RETURN (SELECT RoleId FROM aspnet_Roles WHERE ApplicationId = aspnet_AppId(a) AND RoleName = n) //

-- 0 when the feature's schema version is there.
CREATE PROCEDURE aspnet_CheckSchemaVersion(Feature VARCHAR(128), CompatibleSchemaVersion VARCHAR(128),
	OUT return_value INT)
SET return_value = NOT EXISTS (SELECT * FROM aspnet_SchemaVersions v
	WHERE v.Feature = Feature AND v.CompatibleSchemaVersion = CompatibleSchemaVersion) //

-- 0 created, 6 duplicate user name, 7 duplicate email (when UniqueEmail), 10 duplicate user ID.
CREATE PROCEDURE aspnet_Membership_CreateUser(ApplicationName VARCHAR(256), UserName VARCHAR(256),
	Password LONGTEXT, PasswordSalt VARCHAR(128), Email VARCHAR(256), PasswordQuestion VARCHAR(256),
	PasswordAnswer LONGTEXT, IsApproved BOOLEAN, CreateDate DATETIME, UniqueEmail BOOLEAN,
	PasswordFormat INT, INOUT UserId CHAR(36), OUT return_value INT)
BEGIN
	DECLARE a CHAR(36);
	INSERT IGNORE INTO aspnet_Applications VALUES (UUID(), ApplicationName);
	SET a = aspnet_AppId(ApplicationName), UserId = IFNULL(UserId, UUID());
	SET return_value = CASE
		WHEN EXISTS (SELECT * FROM aspnet_Users u WHERE u.ApplicationId = a AND u.UserName = UserName) THEN 6
		WHEN UniqueEmail AND EXISTS (SELECT * FROM aspnet_Users u WHERE u.ApplicationId = a AND u.Email = Email) THEN 7
		WHEN EXISTS (SELECT * FROM aspnet_Users u WHERE u.UserId = UserId) THEN 10
		ELSE 0 END;
	IF return_value = 0 THEN
		INSERT INTO aspnet_Users (UserId, ApplicationId, UserName, Email, Password, PasswordFormat, PasswordSalt,
			PasswordQuestion, PasswordAnswer, IsApproved, CreateDate, LastLoginDate, LastActivityDate,
			LastPasswordChangedDate)
		VALUES (UserId, a, UserName, Email, Password, PasswordFormat, PasswordSalt, PasswordQuestion,
			PasswordAnswer, IsApproved, CreateDate, CreateDate, CreateDate, CreateDate);
	END IF;
END //

CREATE PROCEDURE aspnet_Membership_GetUserByName(ApplicationName VARCHAR(256), UserName VARCHAR(256),
	CurrentTimeUtc DATETIME, UpdateLastActivity BOOLEAN)
BEGIN
	DECLARE id CHAR(36) DEFAULT aspnet_UserId(ApplicationName, UserName);
	UPDATE aspnet_Users SET LastActivityDate = CurrentTimeUtc WHERE UserId = id AND UpdateLastActivity;
	SELECT Email, PasswordQuestion, Comment, IsApproved, CreateDate, LastLoginDate, LastActivityDate,
		LastPasswordChangedDate, UserId, IsLockedOut, LastLockoutDate
	FROM aspnet_Users WHERE UserId = id;
END //

CREATE PROCEDURE aspnet_Membership_GetPasswordWithFormat(ApplicationName VARCHAR(256), UserName VARCHAR(256))
SELECT Password, PasswordFormat, PasswordSalt, FailedPasswordAttemptCount, FailedPasswordAnswerAttemptCount,
	IsApproved, LastLoginDate, LastActivityDate
FROM aspnet_Users WHERE UserId = aspnet_UserId(ApplicationName, UserName) //

-- A wrong password counts within the attempt window and locks the user out at the maximum.
CREATE PROCEDURE aspnet_Membership_UpdateUserInfo(ApplicationName VARCHAR(256), UserName VARCHAR(256),
	IsPasswordCorrect BOOLEAN, UpdateLastLoginActivityDate BOOLEAN, MaxInvalidPasswordAttempts INT,
	PasswordAttemptWindow INT, CurrentTimeUtc DATETIME, OUT return_value INT)
BEGIN
	DECLARE id CHAR(36) DEFAULT aspnet_UserId(ApplicationName, UserName);
	IF IsPasswordCorrect THEN
		UPDATE aspnet_Users SET FailedPasswordAttemptCount = 0,
			LastLoginDate = IF(UpdateLastLoginActivityDate, CurrentTimeUtc, LastLoginDate),
			LastActivityDate = IF(UpdateLastLoginActivityDate, CurrentTimeUtc, LastActivityDate)
		WHERE UserId = id;
	ELSE
		UPDATE aspnet_Users SET FailedPasswordAttemptCount = IF(CurrentTimeUtc >
				FailedPasswordAttemptWindowStart + INTERVAL PasswordAttemptWindow MINUTE, 1, FailedPasswordAttemptCount + 1),
			FailedPasswordAttemptWindowStart = IF(FailedPasswordAttemptCount = 1, CurrentTimeUtc, FailedPasswordAttemptWindowStart),
			IsLockedOut = FailedPasswordAttemptCount >= MaxInvalidPasswordAttempts,
			LastLockoutDate = IF(IsLockedOut, CurrentTimeUtc, LastLockoutDate)
		WHERE UserId = id;
	END IF;
	SET return_value = id IS NULL;
END //

CREATE PROCEDURE aspnet_Membership_SetPassword(ApplicationName VARCHAR(256), UserName VARCHAR(256),
	NewPassword LONGTEXT, PasswordFormat INT, PasswordSalt VARCHAR(128), CurrentTimeUtc DATETIME,
	OUT return_value INT)
BEGIN
	DECLARE id CHAR(36) DEFAULT aspnet_UserId(ApplicationName, UserName);
	UPDATE aspnet_Users u SET u.Password = NewPassword, u.PasswordFormat = PasswordFormat,
		u.PasswordSalt = PasswordSalt, u.LastPasswordChangedDate = CurrentTimeUtc
	WHERE u.UserId = id;
	SET return_value = id IS NULL;
END //

-- One page of users matching the LIKE patterns; return_value is the count of all matches.
CREATE PROCEDURE aspnet_Membership_FindUsers(a VARCHAR(256), n VARCHAR(256), e VARCHAR(256), i INT, s INT,
	OUT return_value INT)
BEGIN
	DECLARE o INT DEFAULT i * s;
	SELECT UserName, Email, PasswordQuestion, Comment, IsApproved, CreateDate, LastLoginDate, LastActivityDate,
		LastPasswordChangedDate, UserId, IsLockedOut, LastLockoutDate
	FROM aspnet_Users WHERE ApplicationId = aspnet_AppId(a) AND UserName LIKE n AND IFNULL(Email, '') LIKE e
	ORDER BY UserName LIMIT o, s;
	SELECT COUNT(*) INTO return_value FROM aspnet_Users
	WHERE ApplicationId = aspnet_AppId(a) AND UserName LIKE n AND IFNULL(Email, '') LIKE e;
END //

CREATE PROCEDURE aspnet_Membership_FindUsersByName(ApplicationName VARCHAR(256), UserNameToMatch VARCHAR(256),
	PageIndex INT, PageSize INT, OUT return_value INT)
CALL aspnet_Membership_FindUsers(ApplicationName, UserNameToMatch, '%', PageIndex, PageSize, return_value) //

CREATE PROCEDURE aspnet_Membership_FindUsersByEmail(ApplicationName VARCHAR(256), EmailToMatch VARCHAR(256),
	PageIndex INT, PageSize INT, OUT return_value INT)
CALL aspnet_Membership_FindUsers(ApplicationName, '%', EmailToMatch, PageIndex, PageSize, return_value) //

-- 1 when the role exists already.
CREATE PROCEDURE aspnet_Roles_CreateRole(ApplicationName VARCHAR(256), RoleName VARCHAR(256), OUT return_value INT)
BEGIN
	INSERT IGNORE INTO aspnet_Applications VALUES (UUID(), ApplicationName);
	INSERT IGNORE INTO aspnet_Roles VALUES (UUID(), aspnet_AppId(ApplicationName), RoleName);
	SET return_value = ROW_COUNT() = 0;
END //

-- 0 deleted, 1 no such role, 2 the role has users and DeleteOnlyIfRoleIsEmpty is set.
CREATE PROCEDURE aspnet_Roles_DeleteRole(ApplicationName VARCHAR(256), RoleName VARCHAR(256),
	DeleteOnlyIfRoleIsEmpty BOOLEAN, OUT return_value INT)
BEGIN
	DECLARE id CHAR(36) DEFAULT aspnet_RoleId(ApplicationName, RoleName);
	SET return_value = IF(id IS NULL, 1,
		IF(DeleteOnlyIfRoleIsEmpty AND EXISTS (SELECT * FROM aspnet_UsersInRoles WHERE RoleId = id), 2, 0));
	DELETE FROM aspnet_Roles WHERE RoleId = id AND return_value = 0;
END //

-- 1 when the role exists.
CREATE PROCEDURE aspnet_Roles_RoleExists(ApplicationName VARCHAR(256), RoleName VARCHAR(256), OUT return_value INT)
SET return_value = aspnet_RoleId(ApplicationName, RoleName) IS NOT NULL //

-- 0 added, 2 a role does not exist, 3 a user is in one of the roles already. The lists are
-- comma-separated (names have no commas).
CREATE PROCEDURE aspnet_UsersInRoles_AddUsersToRoles(ApplicationName VARCHAR(256), RoleNames LONGTEXT,
	UserNames LONGTEXT, OUT return_value INT)
BEGIN
	DECLARE a CHAR(36) DEFAULT aspnet_AppId(ApplicationName);
	SET return_value = CASE
		WHEN (SELECT COUNT(*) FROM aspnet_Roles o WHERE o.ApplicationId = a AND FIND_IN_SET(o.RoleName, RoleNames))
			<= CHAR_LENGTH(RoleNames) - CHAR_LENGTH(REPLACE(RoleNames, ',', '')) THEN 2
		WHEN EXISTS (SELECT * FROM aspnet_Roles o JOIN aspnet_UsersInRoles r USING (RoleId) WHERE o.ApplicationId = a
			AND FIND_IN_SET(o.RoleName, RoleNames) AND FIND_IN_SET(r.UserName, UserNames)) THEN 3
		ELSE 0 END;
	WHILE return_value = 0 AND UserNames <> '' DO
		INSERT INTO aspnet_UsersInRoles SELECT o.RoleId, SUBSTRING_INDEX(UserNames, ',', 1)
		FROM aspnet_Roles o WHERE o.ApplicationId = a AND FIND_IN_SET(o.RoleName, RoleNames);
		SET UserNames = SUBSTRING(UserNames, CHAR_LENGTH(SUBSTRING_INDEX(UserNames, ',', 1)) + 2);
	END WHILE;
END //

-- 1 when the user is in the role.
CREATE PROCEDURE aspnet_UsersInRoles_IsUserInRole(ApplicationName VARCHAR(256), UserName VARCHAR(256),
	RoleName VARCHAR(256), OUT return_value INT)
SET return_value = EXISTS (SELECT * FROM aspnet_UsersInRoles r
	WHERE r.RoleId = aspnet_RoleId(ApplicationName, RoleName) AND r.UserName = UserName) //

CREATE PROCEDURE aspnet_UsersInRoles_GetRolesForUser(ApplicationName VARCHAR(256), UserName VARCHAR(256))
SELECT o.RoleName FROM aspnet_Roles o JOIN aspnet_UsersInRoles r USING (RoleId)
WHERE o.ApplicationId = aspnet_AppId(ApplicationName) AND r.UserName = UserName ORDER BY o.RoleName //

CREATE PROCEDURE aspnet_PersonalizationAllUsers_GetPageSettings(ApplicationName VARCHAR(256), Path VARCHAR(256))
SELECT p.PageSettings FROM aspnet_PersonalizationAllUsers p
WHERE p.ApplicationId = aspnet_AppId(ApplicationName) AND p.Path = Path //

CREATE PROCEDURE aspnet_PersonalizationAllUsers_SetPageSettings(ApplicationName VARCHAR(256), Path VARCHAR(256),
	PageSettings LONGBLOB)
BEGIN
	INSERT IGNORE INTO aspnet_Applications VALUES (UUID(), ApplicationName);
	REPLACE INTO aspnet_PersonalizationAllUsers VALUES (aspnet_AppId(ApplicationName), Path, PageSettings);
END //

CREATE PROCEDURE aspnet_PersonalizationPerUser_GetPageSettings(ApplicationName VARCHAR(256), UserName VARCHAR(256),
	Path VARCHAR(256))
SELECT p.PageSettings FROM aspnet_PersonalizationPerUser p
WHERE p.ApplicationId = aspnet_AppId(ApplicationName) AND p.UserName = UserName AND p.Path = Path //

CREATE PROCEDURE aspnet_PersonalizationPerUser_SetPageSettings(ApplicationName VARCHAR(256), UserName VARCHAR(256),
	Path VARCHAR(256), PageSettings LONGBLOB)
BEGIN
	INSERT IGNORE INTO aspnet_Applications VALUES (UUID(), ApplicationName);
	REPLACE INTO aspnet_PersonalizationPerUser VALUES (aspnet_AppId(ApplicationName), UserName, Path, PageSettings);
END //

-- Deletes the shared blob of Path (of every path when Path is NULL); return_value is the count.
CREATE PROCEDURE aspnet_PersonalizationAdministration_ResetSharedState(ApplicationName VARCHAR(256),
	Path VARCHAR(256), OUT return_value INT)
BEGIN
	DELETE p FROM aspnet_PersonalizationAllUsers p
	WHERE p.ApplicationId = aspnet_AppId(ApplicationName) AND (Path IS NULL OR p.Path = Path);
	SET return_value = ROW_COUNT();
END //

-- Deletes user blobs, of UserName and of Path when they are not NULL; return_value is the count.
CREATE PROCEDURE aspnet_PersonalizationAdministration_ResetUserState(ApplicationName VARCHAR(256),
	UserName VARCHAR(256), Path VARCHAR(256), OUT return_value INT)
BEGIN
	DELETE p FROM aspnet_PersonalizationPerUser p WHERE p.ApplicationId = aspnet_AppId(ApplicationName)
		AND (UserName IS NULL OR p.UserName = UserName) AND (Path IS NULL OR p.Path = Path);
	SET return_value = ROW_COUNT();
END //

DELIMITER ;
