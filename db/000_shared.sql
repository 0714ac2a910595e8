-- PLUS database, objects used by several parts (MariaDB dialect, loaded first into PLUS).

-- System-wide settings: 011 ZaltaRix.SystemConfig, 004 and 015 through the procs; 013 reads the table itself.
CREATE TABLE SystemConfig (
	SystemConfig_Name VARCHAR(100) NOT NULL PRIMARY KEY,
	SystemConfig_Value VARCHAR(4000) NULL
);

-- Agents (computers) that report to the update server: 001, 004, 006/007, 013 and 003.
CREATE TABLE UP_Agents (
	AgentID UUID NOT NULL PRIMARY KEY,
	AgentName VARCHAR(100) NULL,
	MACAddress VARCHAR(50) NULL,
	IPAddress VARCHAR(50) NULL,
	AgentVersion VARCHAR(50) NULL,
	OS VARCHAR(100) NULL,
	Status INT NULL,
	SystemGroup TINYINT UNSIGNED NULL,
	InstallDate DATETIME NULL,
	LastContactDate DATETIME NULL
);

-- Per-contact settings: 011 ZaltaRix.UserConfig (003 Deployments).
CREATE TABLE UserConfig (
	Contact_ID VARCHAR(36) NOT NULL,
	KeyName VARCHAR(100) NOT NULL,
	KeyValue VARCHAR(4000) NULL,
	PRIMARY KEY (Contact_ID, KeyName)
);

DELIMITER //

-- 015 passes a second (null) value by position, so the procedure takes a second, unused parameter.
CREATE PROCEDURE sp_SystemConfig_GetConfigItem(IN configName VARCHAR(100), IN configDefault VARCHAR(4000))
BEGIN
	SELECT SystemConfig_Value AS `Value` FROM SystemConfig WHERE SystemConfig_Name = configName;
END //

CREATE PROCEDURE sp_SystemConfig_SaveConfigItem(IN configName VARCHAR(100), IN value VARCHAR(4000))
BEGIN
	INSERT INTO SystemConfig (SystemConfig_Name, SystemConfig_Value) VALUES (configName, value)
		ON DUPLICATE KEY UPDATE SystemConfig_Value = value;
END //

CREATE PROCEDURE spUserConfig_GetValue(IN Contact_ID VARCHAR(36), IN KeyName VARCHAR(100))
BEGIN
	SELECT u.KeyValue AS `Value` FROM UserConfig u WHERE u.Contact_ID = Contact_ID AND u.KeyName = KeyName;
END //

CREATE PROCEDURE spUserConfig_SetValue(IN Contact_ID VARCHAR(36), IN KeyName VARCHAR(100), IN KeyValue VARCHAR(4000))
BEGIN
	INSERT INTO UserConfig (Contact_ID, KeyName, KeyValue) VALUES (Contact_ID, KeyName, KeyValue)
		ON DUPLICATE KEY UPDATE KeyValue = VALUES(KeyValue);
END //

DELIMITER ;

-- Accounts, their users (contacts) and the users' rights per page: 015 DBHelper/UserProfile and 003 Global.asax, Deployments.
CREATE TABLE IF NOT EXISTS Accounts (
	Account_ID VARCHAR(36) NOT NULL PRIMARY KEY,
	AccountName VARCHAR(100) NOT NULL
);

CREATE TABLE IF NOT EXISTS Contacts (
	ID VARCHAR(36) NOT NULL PRIMARY KEY,
	Account_ID VARCHAR(36) NOT NULL,
	UserName VARCHAR(255) NOT NULL
);

CREATE TABLE IF NOT EXISTS AccessRights (
	Contact_ID VARCHAR(36) NOT NULL,
	Page VARCHAR(50) NOT NULL,
	`Action` VARCHAR(50) NOT NULL,
	`Control` VARCHAR(50) NOT NULL,
	Access SMALLINT NOT NULL,
	Dest_Page VARCHAR(255) NOT NULL DEFAULT '',
	PRIMARY KEY (Contact_ID, Page, `Action`, `Control`)
);

INSERT IGNORE INTO Accounts VALUES ('6F9619FF-8B86-D011-B42D-00C04FC964FF', 'PLUS');
INSERT IGNORE INTO Contacts VALUES ('0B6D5C4A-1E2F-4A3B-9C8D-7E6F5A4B3C2D', '6F9619FF-8B86-D011-B42D-00C04FC964FF', 'admin');
INSERT IGNORE INTO AccessRights (Contact_ID, Page, `Action`, `Control`, Access) SELECT '0B6D5C4A-1E2F-4A3B-9C8D-7E6F5A4B3C2D', p.Page, p.A, p.C, 1 FROM (
	SELECT 'Deployment Wizard' AS Page, 'View' AS A, 'Access' AS C UNION ALL SELECT 'Deployment Wizard', 'Button', 'Cache_Package'
	UNION ALL SELECT 'Reports Configuration Page', 'View', 'Access' UNION ALL SELECT 'Reports List Page', 'View', 'Access'
	UNION ALL SELECT 'Group Creation', 'View', 'Access') p;

DELIMITER //

CREATE OR REPLACE PROCEDURE sp_Accounts_GetAccountInfo()
BEGIN
	SELECT a.Account_ID, a.AccountName FROM Accounts a ORDER BY a.AccountName;
END //

-- A Windows user name (DOMAIN\user) matches its plain user name.
CREATE OR REPLACE PROCEDURE spContacts_GetID(IN user VARCHAR(512), IN accountID VARCHAR(36))
BEGIN
	SELECT c.ID FROM Contacts c WHERE c.Account_ID = accountID AND (c.UserName = user OR c.UserName = SUBSTRING_INDEX(user, '\\', -1));
END //

CREATE OR REPLACE PROCEDURE spUS_GetAccessRights(IN Contact_ID VARCHAR(36), IN Page VARCHAR(50))
BEGIN
	SELECT r.`Action`, r.`Control`, r.Access, r.Dest_Page FROM AccessRights r WHERE r.Contact_ID = Contact_ID AND r.Page = Page;
END //

DELIMITER ;
