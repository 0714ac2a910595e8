-- 015 DraroRo.PrivoRio: the deployment wizard, group management and application reporting (used by 003).
-- Re-run: mariadb -h127.0.0.1 -uplus -pplus PLUS < db/015_DraroRoPrivoRio.sql
-- Procedures called through SqlHelper take their values by position: keep the parameter order.

CREATE TABLE IF NOT EXISTS UI_PageInfo (
	Contact_ID VARCHAR(36) NOT NULL,
	WebSite_Page VARCHAR(100) NOT NULL,
	Parameter_ID INT NOT NULL,
	Value VARCHAR(128) NULL,
	PRIMARY KEY (Contact_ID, WebSite_Page, Parameter_ID)
);

CREATE TABLE IF NOT EXISTS UI_Help (
	RefURL VARCHAR(255) NOT NULL PRIMARY KEY,
	Output VARCHAR(1000) NOT NULL
);

CREATE TABLE IF NOT EXISTS UI_Clients (
	ClientID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	Created DATETIME NOT NULL
);

-- The per-client selections: ListType Agent, AgentName, Group, Package, Report or Deployment.
CREATE TABLE IF NOT EXISTS UI_TempList (
	ClientID INT NOT NULL,
	ListType VARCHAR(16) NOT NULL,
	ItemID VARCHAR(255) NOT NULL,
	PRIMARY KEY (ClientID, ListType, ItemID)
);

CREATE TABLE IF NOT EXISTS UI_TempParameter (
	ClientID INT NOT NULL,
	ParameterType VARCHAR(50) NOT NULL,
	ParameterValue VARCHAR(4000) NULL,
	PRIMARY KEY (ClientID, ParameterType)
);

-- Agent policy sets: the notification defaults a group can carry.
CREATE TABLE IF NOT EXISTS UP_APS (
	APS_ID INT NOT NULL PRIMARY KEY,
	DeploymentSnoozeDuration INT NOT NULL, DeploymentNotificationDuration INT NOT NULL, DeploymentSnoozeLimit INT NOT NULL,
	RebootSnoozeDuration INT NOT NULL, RebootNotificationDuration INT NOT NULL, RebootSnoozeLimit INT NOT NULL
);

CREATE TABLE IF NOT EXISTS UP_Groups (
	GroupID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	GroupName VARCHAR(255) NOT NULL UNIQUE,
	GroupType VARCHAR(10) NOT NULL DEFAULT 'Custom',
	Description VARCHAR(4000) NULL,
	APS_ID INT NULL,
	Contact_ID VARCHAR(36) NULL
);

CREATE TABLE IF NOT EXISTS UP_GroupMembers (
	GroupID INT NOT NULL,
	AgentID VARCHAR(36) NOT NULL,
	PRIMARY KEY (GroupID, AgentID)
);

CREATE TABLE IF NOT EXISTS UP_Packages (
	PackageID VARCHAR(36) NOT NULL PRIMARY KEY,
	PackageName VARCHAR(255) NOT NULL,
	PackageDescription VARCHAR(2000) NULL,
	VendorName VARCHAR(100) NOT NULL,
	PackageFlags VARCHAR(128) NOT NULL DEFAULT '',
	ManualInstall TINYINT(1) NOT NULL DEFAULT 0,
	LicenseURL VARCHAR(255) NULL,
	ReportImpact INT NOT NULL DEFAULT 0,
	Cached TINYINT(1) NOT NULL DEFAULT 0
);

-- Patch analysis: whether a package applies to (is missing on) an agent.
CREATE TABLE IF NOT EXISTS UP_PackageResults (
	AgentID VARCHAR(36) NOT NULL,
	PackageID VARCHAR(36) NOT NULL,
	Applicable TINYINT(1) NOT NULL,
	PRIMARY KEY (AgentID, PackageID)
);

CREATE TABLE IF NOT EXISTS UP_DeploymentFlags (
	FlagName VARCHAR(50) NOT NULL PRIMARY KEY,
	SelectFlag VARCHAR(10) NOT NULL,
	DisplayFlag VARCHAR(10) NOT NULL,
	FlagDesc VARCHAR(255) NOT NULL,
	Icon VARCHAR(255) NOT NULL,
	DeploymentMessage VARCHAR(255) NOT NULL,
	WillReboot INT NOT NULL,
	SortOrder INT NOT NULL
);

CREATE TABLE IF NOT EXISTS UP_Deployments (
	DeploymentID VARCHAR(36) NOT NULL PRIMARY KEY,
	ClientID INT NOT NULL, UseReportResults INT NOT NULL, ScheduleID INT NULL, AccountID VARCHAR(36) NULL,
	Name VARCHAR(255) NOT NULL, Description VARCHAR(2000) NULL, Type INT NOT NULL, TypeID VARCHAR(36) NOT NULL, UserID VARCHAR(36) NULL,
	Sequential INT, `LocalTime` INT, StartDate DATETIME, EndDate DATETIME, Occurrence INT, Frequency INT,
	Mon INT, Tue INT, Wed INT, Thur INT, Fri INT, Sat INT, Sun INT, Day INT, Weekday INT, Weekendday INT,
	DayNumber INT, WeekNumber INT, TimeFrequency INT, TimeType INT, ConcurrentDownload INT, Flags VARCHAR(128),
	DeploymentNotify CHAR(1), DeploymentMessage VARCHAR(1000), DeploymentUseAgentNotify CHAR(1), DeploymentNotificationDuration INT,
	DeploymentAllowSnooze CHAR(1), DeploymentUseAgentSnooze CHAR(1), DeploymentSnoozeDuration INT, DeploymentSnoozeLimit INT,
	RebootNotify CHAR(1), RebootMessage VARCHAR(1000), RebootUseAgentNotify CHAR(1), RebootNotificationDuration INT,
	RebootAllowSnooze CHAR(1), RebootUseAgentSnooze CHAR(1), RebootSnoozeDuration INT, RebootSnoozeLimit INT,
	SuspendOnFail INT, PatchAgain INT, Created DATETIME NOT NULL
);

CREATE TABLE IF NOT EXISTS UP_DeploymentAgents (
	DeploymentID VARCHAR(36) NOT NULL,
	AgentID VARCHAR(36) NOT NULL,
	Status VARCHAR(20) NOT NULL DEFAULT 'Scheduled',
	PRIMARY KEY (DeploymentID, AgentID)
);

CREATE TABLE IF NOT EXISTS RPT_Reports (
	Report_ID INT NOT NULL PRIMARY KEY,
	LanguageID INT NOT NULL DEFAULT 1033,
	Title VARCHAR(255) NOT NULL,
	Description VARCHAR(1000) NULL,
	ProcedureName VARCHAR(128) NOT NULL
);

CREATE TABLE IF NOT EXISTS RPT_ReportParameters (
	Report_ID INT NOT NULL,
	ParameterName VARCHAR(50) NOT NULL,
	AppControlName VARCHAR(50) NOT NULL,
	SortOrder INT NOT NULL,
	PRIMARY KEY (Report_ID, ParameterName)
);

INSERT IGNORE INTO SystemConfig (SystemConfig_Name, SystemConfig_Value) VALUES
	('MaxDeployLimit', '10'), ('DeploymentNotificationEnabled', 'true'), ('DeploymentSnoozeEnabled', 'true'),
	('RebootNotificationEnabled', 'true'), ('RebootSnoozeEnabled', 'true'), ('DeploymentSnoozeDuration', '30'),
	('DeploymentNotificationDuration', '5'), ('DeploymentSnoozeLimit', '3'), ('RebootSnoozeDuration', '30'),
	('RebootNotificationDuration', '5'), ('RebootSnoozeLimit', '3'),
	('ManuallInstallText', 'This package must be installed by hand.'), ('MayRebootText', 'The computer may reboot.'),
	('6.1Checkboxes', 'false'), ('SubAgentStatus', 'Stopped');

INSERT IGNORE INTO UI_Help (RefURL, Output) VALUES
	('DW0', '/help/DeploymentWizard.htm'), ('DW1', '/help/DW_Computers.htm'), ('DW2', '/help/DW_Packages.htm'), ('DW3', '/help/DW_Commands.htm');

INSERT IGNORE INTO UP_DeploymentFlags VALUES
	('Chainable', '-c', '-dc', 'Chain with other packages', '/images/icons/chain.gif', 'The package is chained', 0, 1),
	('ForceReboot', '-1', '-1d', 'Always reboot', '/images/icons/reboot.gif', 'The computer reboots after the install', 1, 2),
	('SuppressReboot', '-z', '-zd', 'Do not reboot', '/images/icons/noreboot.gif', 'The reboot is suppressed', 0, 3),
	('SuppressChainReboot', '-sc', '-scd', 'Suppress the reboot of the chain', '/images/icons/chainnoreboot.gif', 'The chain reboot is suppressed', 0, 4),
	('RepairPermissions', '-r', '-rd', 'Repair file permissions', '/images/icons/repair.gif', 'File permissions are repaired', 0, 5),
	('SuppressRepair', '-sr', '-srd', 'Do not repair file permissions', '/images/icons/norepair.gif', 'File permissions are left as they are', 0, 6),
	('DeployOnly', '-m', '-md', 'Deploy only (manual install)', '/images/icons/deployonly.gif', 'The package is copied for a manual install', 0, 7),
	('RebootIsRequired', '-2', '-2d', 'A reboot is required', '/images/icons/reboot_will_occur.gif', 'A reboot is required', 1, 8),
	('RebootMayOccur', '-3', '-3d', 'A reboot may occur', '/images/icons/reboot_may_occur.gif', 'A reboot may occur', 1, 9);

INSERT IGNORE INTO UP_Groups (GroupID, GroupName, GroupType, Description) VALUES (1, 'All Computers', 'System', 'Every computer with an agent');

INSERT IGNORE INTO RPT_Reports (Report_ID, Title, Description, ProcedureName) VALUES
	(1, 'Deployment Status', 'The computers of the chosen deployments and their status', 'spRPT_DeploymentStatus'),
	(2, 'Package Compliance', 'Whether the chosen packages apply to the chosen computers and groups', 'spRPT_PackageCompliance');
INSERT IGNORE INTO RPT_ReportParameters VALUES
	(1, 'Deployments', 'Search+DualSelect', 1), (1, 'Date Range', 'StartEndDateTime', 2),
	(2, 'Packages', 'Search+DualSelect', 1), (2, 'Groups', 'Search+DualSelect', 2), (2, 'Computers', 'Search+DualSelect', 3);

DELIMITER //

CREATE OR REPLACE PROCEDURE sp_Help_GetPage(IN refURL VARCHAR(255))
BEGIN
	SELECT h.Output FROM UI_Help h WHERE h.RefURL = refURL;
END //

CREATE OR REPLACE PROCEDURE spUI_GetPageInfoForUser(IN Contact_ID UUID, IN WebSite_Page VARCHAR(50))
BEGIN
	SELECT p.Parameter_ID, CAST(p.Value AS SIGNED INTEGER) AS Value FROM UI_PageInfo p
		WHERE p.Contact_ID = CAST(Contact_ID AS CHAR(36)) AND p.WebSite_Page = WebSite_Page;
END //

CREATE OR REPLACE PROCEDURE spUI_SavePageInfoForUser(IN Contact_ID UUID, IN WebSite_Page VARCHAR(100), IN Param_Number INT, IN Param_Value VARCHAR(128))
BEGIN
	INSERT INTO UI_PageInfo (Contact_ID, WebSite_Page, Parameter_ID, Value) VALUES (CAST(Contact_ID AS CHAR(36)), WebSite_Page, Param_Number, Param_Value)
		ON DUPLICATE KEY UPDATE Value = VALUES(Value);
END //

CREATE OR REPLACE PROCEDURE spUI_GetClientID(OUT ClientID INT)
BEGIN
	INSERT INTO UI_Clients (Created) VALUES (NOW());
	SET ClientID = LAST_INSERT_ID();
END //

CREATE OR REPLACE PROCEDURE sp_Groups_GetGroupInfo(IN Group_ID INT)
BEGIN
	SELECT g.GroupID, g.GroupName, g.APS_ID FROM UP_Groups g WHERE g.GroupID = Group_ID;
END //

CREATE OR REPLACE PROCEDURE spDeploy_APSGetInfo(IN apsID VARCHAR(36))
BEGIN
	SELECT a.DeploymentSnoozeDuration, a.DeploymentNotificationDuration, a.DeploymentSnoozeLimit,
		a.RebootSnoozeDuration, a.RebootNotificationDuration, a.RebootSnoozeLimit FROM UP_APS a WHERE a.APS_ID = apsID;
END //

-- The temp lists: a CSV of ids is split into one row each.
CREATE OR REPLACE PROCEDURE spUI_LoadTempList(IN ClientID INT, IN ListType VARCHAR(16), IN IDs TEXT)
BEGIN
	DECLARE item VARCHAR(255);
	WHILE IDs IS NOT NULL AND IDs <> '' DO
		SET item = TRIM(SUBSTRING_INDEX(IDs, ',', 1));
		SET IDs = IF(LOCATE(',', IDs) > 0, SUBSTRING(IDs, LOCATE(',', IDs) + 1), '');
		IF item <> '' THEN
			INSERT IGNORE INTO UI_TempList (ClientID, ListType, ItemID) VALUES (ClientID, ListType, item);
		END IF;
	END WHILE;
END //

CREATE OR REPLACE PROCEDURE spUI_LoadTempAgentList(IN ClientID INT, IN AgentIDs VARCHAR(8000))
BEGIN CALL spUI_LoadTempList(ClientID, 'Agent', AgentIDs); END //
CREATE OR REPLACE PROCEDURE spUI_LoadTempGroupList(IN ClientID INT, IN GroupIDs VARCHAR(8000))
BEGIN CALL spUI_LoadTempList(ClientID, 'Group', GroupIDs); END //
CREATE OR REPLACE PROCEDURE spUI_LoadTempPackageList(IN ClientID INT, IN PackageIDs VARCHAR(8000))
BEGIN CALL spUI_LoadTempList(ClientID, 'Package', PackageIDs); END //
CREATE OR REPLACE PROCEDURE spUI_LoadTempReportList(IN ClientID INT, IN ReportIDs VARCHAR(8000))
BEGIN CALL spUI_LoadTempList(ClientID, 'Report', ReportIDs); END //
CREATE OR REPLACE PROCEDURE spUI_LoadTempDeploymentList(IN ClientID INT, IN DeploymentIDs VARCHAR(8000))
BEGIN CALL spUI_LoadTempList(ClientID, 'Deployment', DeploymentIDs); END //

-- Computer names for a group: the names no agent has come back.
CREATE OR REPLACE PROCEDURE spUI_LoadTempAgentNameList(IN ClientID INT, IN AgentNames VARCHAR(4000))
BEGIN
	CALL spUI_LoadTempList(ClientID, 'AgentName', AgentNames);
	SELECT t.ItemID AS InvalidAgentName FROM UI_TempList t
		WHERE t.ClientID = ClientID AND t.ListType = 'AgentName' AND NOT EXISTS (SELECT 1 FROM UP_Agents a WHERE a.AgentName = t.ItemID);
END //

CREATE OR REPLACE PROCEDURE spUI_ClearTempAgentList(IN ClientID INT)
BEGIN DELETE FROM UI_TempList WHERE UI_TempList.ClientID = ClientID AND ListType IN ('Agent', 'AgentName'); END //
CREATE OR REPLACE PROCEDURE spUI_ClearTempGroupList(IN ClientID INT)
BEGIN DELETE FROM UI_TempList WHERE UI_TempList.ClientID = ClientID AND ListType = 'Group'; END //
CREATE OR REPLACE PROCEDURE spUI_ClearTempPackageList(IN ClientID INT)
BEGIN DELETE FROM UI_TempList WHERE UI_TempList.ClientID = ClientID AND ListType = 'Package'; END //
CREATE OR REPLACE PROCEDURE spUI_ClearTempReportList(IN ClientID INT)
BEGIN DELETE FROM UI_TempList WHERE UI_TempList.ClientID = ClientID AND ListType = 'Report'; END //
CREATE OR REPLACE PROCEDURE spUI_ClearTempDeploymentList(IN ClientID INT)
BEGIN DELETE FROM UI_TempList WHERE UI_TempList.ClientID = ClientID AND ListType = 'Deployment'; END //
CREATE OR REPLACE PROCEDURE spUI_ClearTempParameterList(IN ClientID INT)
BEGIN DELETE FROM UI_TempParameter WHERE UI_TempParameter.ClientID = ClientID; END //

CREATE OR REPLACE PROCEDURE spUI_LoadTempParameterList(IN ClientID INT, IN ParameterType VARCHAR(50), IN ParameterValue VARCHAR(4000))
BEGIN
	REPLACE INTO UI_TempParameter (ClientID, ParameterType, ParameterValue) VALUES (ClientID, ParameterType, ParameterValue);
END //

CREATE OR REPLACE PROCEDURE spUI_LoadTempDateParameterList(IN ClientID INT, IN ParameterType VARCHAR(50), IN ParameterValue DATETIME)
BEGIN
	REPLACE INTO UI_TempParameter (ClientID, ParameterType, ParameterValue) VALUES (ClientID, ParameterType, ParameterValue);
END //

-- The computers a deployment of this client reaches: the chosen agents and the members of the chosen groups.
CREATE OR REPLACE PROCEDURE spDeploy_TargetAgents(IN ClientID INT)
BEGIN
	CREATE OR REPLACE TEMPORARY TABLE tmp_Targets (AgentID VARCHAR(36) PRIMARY KEY);
	INSERT IGNORE INTO tmp_Targets SELECT UPPER(t.ItemID) FROM UI_TempList t WHERE t.ClientID = ClientID AND t.ListType = 'Agent';
	INSERT IGNORE INTO tmp_Targets SELECT UPPER(m.AgentID) FROM UI_TempList t JOIN UP_GroupMembers m ON m.GroupID = t.ItemID
		WHERE t.ClientID = ClientID AND t.ListType = 'Group';
	INSERT IGNORE INTO tmp_Targets SELECT UPPER(CAST(a.AgentID AS CHAR(36))) FROM UI_TempList t JOIN UP_Groups g ON g.GroupID = t.ItemID, UP_Agents a
		WHERE t.ClientID = ClientID AND t.ListType = 'Group' AND g.GroupType = 'System';
END //

CREATE OR REPLACE PROCEDURE spDeploy_GetComputerList(IN ClientID INT, IN ContactID VARCHAR(36))
BEGIN
	SELECT UPPER(CAST(a.AgentID AS CHAR(36))) AS AgentID, a.AgentName, a.OS AS OperatingSystem_Name, a.OS AS OperatingSystem_ShortName,
		'' AS ServicePack, IF(a.Status = 0, 'Disabled', 'Enabled') AS Status,
		EXISTS (SELECT 1 FROM UI_TempList t WHERE t.ClientID = ClientID AND t.ListType = 'Agent' AND t.ItemID = CAST(a.AgentID AS CHAR(36))) AS Selected
	FROM UP_Agents a ORDER BY a.AgentName;
END //

CREATE OR REPLACE PROCEDURE spDeploy_GetComputerGroupList(IN ClientID INT, IN ContactID VARCHAR(36))
BEGIN
	SELECT g.GroupID, g.GroupName, g.GroupType, g.Description,
		EXISTS (SELECT 1 FROM UI_TempList t WHERE t.ClientID = ClientID AND t.ListType = 'Group' AND t.ItemID = g.GroupID) AS Selected
	FROM UP_Groups g ORDER BY g.GroupName;
END //

-- Types 0/1: one row per operating system; type 2: system ('0') and custom ('1') groups.
CREATE OR REPLACE PROCEDURE spDeploy_GetComputerSummary(IN ClientID INT, IN ContactID VARCHAR(36))
BEGIN
	SELECT 0 AS Type, a.OS AS Sort, a.OS AS Name, COUNT(*) AS Total,
		CAST(SUM(EXISTS (SELECT 1 FROM UI_TempList t WHERE t.ClientID = ClientID AND t.ListType = 'Agent' AND t.ItemID = CAST(a.AgentID AS CHAR(36)))) AS INT) AS Selected
	FROM UP_Agents a GROUP BY a.OS
	UNION ALL
	SELECT 2, IF(g.GroupType = 'System', '0', '1'), CONCAT(g.GroupType, ' Groups'), COUNT(*),
		CAST(SUM(EXISTS (SELECT 1 FROM UI_TempList t WHERE t.ClientID = ClientID AND t.ListType = 'Group' AND t.ItemID = g.GroupID)) AS INT)
	FROM UP_Groups g GROUP BY g.GroupType;
END //

-- UseReportResults 1: only the packages that apply to some computer of the selection.
CREATE OR REPLACE PROCEDURE spDeploy_GetPackageList(IN ClientID INT, IN UseReportResults INT)
BEGIN
	CALL spDeploy_TargetAgents(ClientID);
	SELECT p.PackageID, p.PackageName, p.PackageDescription, p.VendorName, p.ReportImpact, p.PackageFlags, p.ManualInstall, p.LicenseURL,
		IF(p.Cached, 'Cached', 'Not Cached') AS CacheStatus, IF(p.Cached, '/images/icons/cached.gif', '/images/icons/notcached.gif') AS CacheStatus_Icon,
		EXISTS (SELECT 1 FROM UI_TempList t WHERE t.ClientID = ClientID AND t.ListType = 'Package' AND t.ItemID = p.PackageID) AS Selected,
		(SELECT COUNT(*) FROM tmp_Targets x JOIN UP_PackageResults r ON r.AgentID = x.AgentID WHERE r.PackageID = p.PackageID AND r.Applicable = 1) AS TotalApplicable
	FROM UP_Packages p
	WHERE UseReportResults = 0 OR EXISTS (SELECT 1 FROM tmp_Targets x JOIN UP_PackageResults r ON r.AgentID = x.AgentID WHERE r.PackageID = p.PackageID AND r.Applicable = 1)
	ORDER BY p.PackageName;
END //

CREATE OR REPLACE PROCEDURE spDeploy_GetPackageSummary(IN ClientID INT, IN UseReportResults INT)
BEGIN
	CALL spDeploy_TargetAgents(ClientID);
	SELECT p.VendorName, COUNT(*) AS Total,
		CAST(SUM(EXISTS (SELECT 1 FROM UI_TempList t WHERE t.ClientID = ClientID AND t.ListType = 'Package' AND t.ItemID = p.PackageID)) AS INT) AS Selected
	FROM UP_Packages p
	WHERE UseReportResults = 0 OR EXISTS (SELECT 1 FROM tmp_Targets x JOIN UP_PackageResults r ON r.AgentID = x.AgentID WHERE r.PackageID = p.PackageID AND r.Applicable = 1)
	GROUP BY p.VendorName ORDER BY p.VendorName;
END //

CREATE OR REPLACE PROCEDURE spDeploy_DeploymentFlagDetail()
BEGIN
	SELECT f.FlagName, f.SelectFlag, f.DisplayFlag, f.FlagDesc, f.Icon, f.DeploymentMessage, f.WillReboot FROM UP_DeploymentFlags f ORDER BY f.SortOrder;
END //

CREATE OR REPLACE PROCEDURE spDeploy_GetPackageReportResults(IN ClientID INT, IN PackageID VARCHAR(36), IN UseReportResults INT)
BEGIN
	CALL spDeploy_TargetAgents(ClientID);
	SELECT x.AgentID, a.AgentName, a.OS AS OperatingSystem_Name, a.OS AS OperatingSystem_ShortName, '' AS ServicePack,
		CASE r.Applicable WHEN 1 THEN 'Applicable' WHEN 0 THEN 'Not Applicable' ELSE 'Not Analyzed' END AS Status
	FROM tmp_Targets x JOIN UP_Agents a ON CAST(a.AgentID AS CHAR(36)) = x.AgentID
		LEFT JOIN UP_PackageResults r ON r.AgentID = x.AgentID AND r.PackageID = PackageID
	WHERE UseReportResults = 0 OR r.Applicable = 1 ORDER BY a.AgentName;
END //

CREATE OR REPLACE PROCEDURE spDeploy_GetConfirmationSummary(IN ClientID INT, IN UseReportResults INT)
BEGIN
	CALL spDeploy_TargetAgents(ClientID);
	SELECT p.PackageID, p.PackageName,
		CAST((SELECT COUNT(*) FROM tmp_Targets x JOIN UP_PackageResults r ON r.AgentID = x.AgentID WHERE r.PackageID = p.PackageID AND r.Applicable = 1) AS INT) AS Applicable,
		CAST((SELECT COUNT(*) FROM tmp_Targets) AS INT) AS Selected
	FROM UP_Packages p JOIN UI_TempList t ON t.ItemID = p.PackageID AND t.ClientID = ClientID AND t.ListType = 'Package';
END //

CREATE OR REPLACE PROCEDURE sp_Packages_RefreshCache(IN packageList VARCHAR(4000), IN deleteFile INT)
BEGIN
	UPDATE UP_Packages p SET p.Cached = IF(deleteFile = 0, 1, 0) WHERE FIND_IN_SET(p.PackageID, REPLACE(TRIM(packageList), ' ', ',')) > 0;
END //

CREATE OR REPLACE PROCEDURE sp_Subscription_GetStatus()
BEGIN
	SELECT c.SystemConfig_Value AS SubAgentStatus FROM SystemConfig c WHERE c.SystemConfig_Name = 'SubAgentStatus';
END //

-- One deployment of one package to the computers of the client's selection; an existing deploymentID is replaced.
CREATE OR REPLACE PROCEDURE spDeploy_DeployPackage(IN deploymentID VARCHAR(36), IN ClientID INT, IN UseReportResults INT, IN scheduleID INT,
	IN accountID VARCHAR(36), IN name VARCHAR(255), IN description VARCHAR(2000), IN type INT, IN typeID VARCHAR(36), IN userID VARCHAR(36),
	IN sequential INT, IN `localTime` INT, IN startDate DATETIME, IN endDate DATETIME, IN occurrence INT, IN frequency INT,
	IN mon INT, IN tue INT, IN wed INT, IN thur INT, IN fri INT, IN sat INT, IN sun INT, IN day INT, IN weekday INT, IN weekendDay INT,
	IN dayNumber INT, IN weekNumber INT, IN timeFrequency INT, IN timeType INT, IN concurrentDownload INT, IN flags VARCHAR(128),
	IN DeploymentNotify VARCHAR(1), IN DeploymentMessage VARCHAR(1000), IN DeploymentUseAgentNotify CHAR(1), IN DeploymentNotificationDuration INT,
	IN DeploymentAllowSnooze CHAR(1), IN DeploymentUseAgentSnooze CHAR(1), IN DeploymentSnoozeDuration INT, IN DeploymentSnoozeLimit INT,
	IN RebootNotify CHAR(1), IN RebootMessage VARCHAR(1000), IN RebootUseAgentNotify CHAR(1), IN RebootNotificationDuration INT,
	IN RebootAllowSnooze CHAR(1), IN RebootUseAgentSnooze CHAR(1), IN RebootSnoozeDuration INT, IN RebootSnoozeLimit INT,
	IN SuspendOnFail INT, IN PatchAgain INT)
BEGIN
	DECLARE id VARCHAR(36) DEFAULT IF(deploymentID IS NULL OR deploymentID = '', UPPER(UUID()), deploymentID);
	DECLARE good, bad INT;
	CALL spDeploy_TargetAgents(ClientID);
	DELETE FROM UP_DeploymentAgents WHERE UP_DeploymentAgents.DeploymentID = id;
	REPLACE INTO UP_Deployments VALUES (id, ClientID, UseReportResults, scheduleID, accountID, name, description, type, typeID, userID,
		sequential, `localTime`, startDate, IF(endDate <= '1900-01-01', NULL, endDate), occurrence, frequency, mon, tue, wed, thur, fri, sat, sun,
		day, weekday, weekendDay, dayNumber, weekNumber, timeFrequency, timeType, concurrentDownload, flags,
		DeploymentNotify, DeploymentMessage, DeploymentUseAgentNotify, DeploymentNotificationDuration, DeploymentAllowSnooze, DeploymentUseAgentSnooze,
		DeploymentSnoozeDuration, DeploymentSnoozeLimit, RebootNotify, RebootMessage, RebootUseAgentNotify, RebootNotificationDuration,
		RebootAllowSnooze, RebootUseAgentSnooze, RebootSnoozeDuration, RebootSnoozeLimit, SuspendOnFail, PatchAgain, NOW());
	INSERT INTO UP_DeploymentAgents (DeploymentID, AgentID) SELECT id, x.AgentID FROM tmp_Targets x
		WHERE UseReportResults = 0 OR EXISTS (SELECT 1 FROM UP_PackageResults r WHERE r.AgentID = x.AgentID AND r.PackageID = typeID AND r.Applicable = 1);
	SET good = (SELECT COUNT(*) FROM UP_DeploymentAgents d WHERE d.DeploymentID = id);
	SET bad = (SELECT COUNT(*) FROM tmp_Targets) - good;
	SELECT good AS Good, bad AS Bad, id AS TaskID;
END //

-- Editing: the deployment's computers and package become the editing client's selection, and its row comes back as that client's.
CREATE OR REPLACE PROCEDURE spDeploy_EditDeployment(IN TaskID VARCHAR(36), IN ClientID INT)
BEGIN
	INSERT IGNORE INTO UI_TempList (ClientID, ListType, ItemID) SELECT ClientID, 'Agent', x.AgentID FROM UP_DeploymentAgents x WHERE x.DeploymentID = TaskID;
	INSERT IGNORE INTO UI_TempList (ClientID, ListType, ItemID) SELECT ClientID, 'Package', d.TypeID FROM UP_Deployments d WHERE d.DeploymentID = TaskID;
	SELECT ClientID AS ClientID, d.`LocalTime`, d.Sequential, d.Name, d.Description, d.ConcurrentDownload, d.Flags, d.SuspendOnFail, d.PatchAgain,
		d.StartDate, d.EndDate, d.Occurrence, d.Frequency, d.Mon, d.Tue, d.Wed, d.Thur, d.Fri, d.Sat, d.Sun, d.Day, d.Weekday, d.Weekendday,
		d.DayNumber, d.WeekNumber, d.TimeFrequency, d.TimeType, d.DeploymentNotify, d.DeploymentMessage, d.DeploymentUseAgentNotify,
		d.DeploymentNotificationDuration, d.DeploymentAllowSnooze, d.DeploymentUseAgentSnooze, d.DeploymentSnoozeDuration, d.DeploymentSnoozeLimit,
		d.RebootNotify, d.RebootMessage, d.RebootUseAgentNotify, d.RebootNotificationDuration, d.RebootAllowSnooze, d.RebootUseAgentSnooze,
		d.RebootSnoozeDuration, d.RebootSnoozeLimit
	FROM UP_Deployments d WHERE d.DeploymentID = TaskID;
END //

CREATE OR REPLACE PROCEDURE spGroups_GetDesc(IN Group_ID INT)
BEGIN
	SELECT g.Description FROM UP_Groups g WHERE g.GroupID = Group_ID;
END //

CREATE OR REPLACE PROCEDURE spGroups_GetComputerMembers(IN GroupID INT)
BEGIN
	SELECT a.AgentName AS ComputerName FROM UP_Agents a WHERE EXISTS (SELECT 1 FROM UP_GroupMembers m WHERE m.GroupID = GroupID AND m.AgentID = CAST(a.AgentID AS CHAR(36)))
		OR EXISTS (SELECT 1 FROM UP_Groups g WHERE g.GroupID = GroupID AND g.GroupType = 'System') ORDER BY a.AgentName;
END //

CREATE OR REPLACE PROCEDURE spGroups_ManualCreation(IN Contact_ID VARCHAR(36), IN GroupName VARCHAR(255))
BEGIN
	IF EXISTS (SELECT 1 FROM UP_Groups g WHERE g.GroupName = GroupName) THEN
		SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'A group with this name already exists';
	ELSE
		INSERT INTO UP_Groups (GroupName, GroupType, Contact_ID) VALUES (GroupName, 'Custom', Contact_ID);
		SELECT 'Created' AS Status, CAST(LAST_INSERT_ID() AS INT) AS GroupID;
	END IF;
END //

CREATE OR REPLACE PROCEDURE spGroups_SetDesc(IN Group_ID INT, IN `Desc` VARCHAR(4000), IN Contact_ID VARCHAR(36), IN ModCheck INT)
BEGIN
	UPDATE UP_Groups g SET g.Description = `Desc`, g.Contact_ID = Contact_ID WHERE g.GroupID = Group_ID;
END //

-- The group's members become the computers named in the client's temp list.
CREATE OR REPLACE PROCEDURE spGroups_AddComputersFromTempList(IN ClientID INT, IN GroupID INT, IN ContactID VARCHAR(36))
BEGIN
	DELETE m FROM UP_GroupMembers m WHERE m.GroupID = GroupID AND NOT EXISTS (SELECT 1 FROM UI_TempList t JOIN UP_Agents a ON a.AgentName = t.ItemID
		WHERE t.ClientID = ClientID AND t.ListType = 'AgentName' AND CAST(a.AgentID AS CHAR(36)) = m.AgentID);
	SELECT a.AgentName, IF(m.AgentID IS NULL, 'Added', 'Already a member') AS Message FROM UI_TempList t JOIN UP_Agents a ON a.AgentName = t.ItemID
		LEFT JOIN UP_GroupMembers m ON m.GroupID = GroupID AND m.AgentID = CAST(a.AgentID AS CHAR(36))
		WHERE t.ClientID = ClientID AND t.ListType = 'AgentName' ORDER BY a.AgentName;
	INSERT IGNORE INTO UP_GroupMembers (GroupID, AgentID) SELECT GroupID, UPPER(CAST(a.AgentID AS CHAR(36))) FROM UI_TempList t JOIN UP_Agents a ON a.AgentName = t.ItemID
		WHERE t.ClientID = ClientID AND t.ListType = 'AgentName';
END //

CREATE OR REPLACE PROCEDURE spRPT_GetReportList(IN LanguageID INT, IN Report_ID VARCHAR(20))
BEGIN
	SELECT r.Report_ID, r.Title, r.Description, r.ProcedureName FROM RPT_Reports r
		WHERE (Report_ID IS NULL OR r.Report_ID = Report_ID) ORDER BY r.Title;
END //

CREATE OR REPLACE PROCEDURE spRPT_GetReportParameters(IN Report_ID INT)
BEGIN
	SELECT p.ParameterName, p.AppControlName, p.SortOrder AS ParameterOrder FROM RPT_ReportParameters p WHERE p.Report_ID = Report_ID ORDER BY p.SortOrder;
END //

CREATE OR REPLACE PROCEDURE spRPT_GetPackageList(IN ContactID VARCHAR(36), IN Search VARCHAR(255))
BEGIN
	SELECT p.PackageID AS ID, p.PackageName AS Name, p.VendorName FROM UP_Packages p
		WHERE p.PackageName LIKE CONCAT('%', IFNULL(Search, ''), '%') ORDER BY p.PackageName;
END //

CREATE OR REPLACE PROCEDURE spRPT_GetComputerList(IN ContactID VARCHAR(36), IN Search VARCHAR(255))
BEGIN
	SELECT UPPER(CAST(a.AgentID AS CHAR(36))) AS ID, a.AgentName AS Name, a.OS FROM UP_Agents a
		WHERE a.AgentName LIKE CONCAT('%', IFNULL(Search, ''), '%') ORDER BY a.AgentName;
END //

CREATE OR REPLACE PROCEDURE spRPT_GetGroupList(IN ContactID VARCHAR(36), IN Search VARCHAR(255))
BEGIN
	SELECT g.GroupID AS ID, g.GroupName AS Name, g.GroupType FROM UP_Groups g
		WHERE g.GroupName LIKE CONCAT('%', IFNULL(Search, ''), '%') ORDER BY g.GroupName;
END //

CREATE OR REPLACE PROCEDURE spRPT_GetVulnerabilityList(IN ContactID VARCHAR(36), IN Search VARCHAR(255))
BEGIN
	SELECT r.ReportID AS ID, r.ReportName AS Name FROM Reports r
		WHERE r.ReportName LIKE CONCAT('%', IFNULL(Search, ''), '%') ORDER BY r.ReportName;
END //

CREATE OR REPLACE PROCEDURE spRPT_GetDeploymentList(IN ContactID VARCHAR(36), IN Search VARCHAR(255))
BEGIN
	SELECT d.DeploymentID AS ID, d.Name, d.StartDate FROM UP_Deployments d
		WHERE d.Name LIKE CONCAT('%', IFNULL(Search, ''), '%') ORDER BY d.StartDate DESC;
END //

-- The reports: they read the client's temp lists and parameters.
CREATE OR REPLACE PROCEDURE spRPT_DeploymentStatus(IN ClientID INT, IN ContactID VARCHAR(36))
BEGIN
	SELECT d.Name AS Deployment, a.AgentName AS Computer, x.Status, d.StartDate
	FROM UI_TempList t JOIN UP_Deployments d ON d.DeploymentID = t.ItemID JOIN UP_DeploymentAgents x ON x.DeploymentID = d.DeploymentID
		JOIN UP_Agents a ON CAST(a.AgentID AS CHAR(36)) = x.AgentID
	WHERE t.ClientID = ClientID AND t.ListType = 'Deployment'
		AND d.StartDate >= IFNULL((SELECT CAST(p.ParameterValue AS DATETIME) FROM UI_TempParameter p WHERE p.ClientID = ClientID AND p.ParameterType = 'StartDate'), '1900-01-01')
		AND d.StartDate <= IFNULL((SELECT CAST(p.ParameterValue AS DATETIME) FROM UI_TempParameter p WHERE p.ClientID = ClientID AND p.ParameterType = 'EndDate'), '9999-12-31')
	ORDER BY d.Name, a.AgentName;
END //

CREATE OR REPLACE PROCEDURE spRPT_PackageCompliance(IN ClientID INT, IN ContactID VARCHAR(36))
BEGIN
	CALL spDeploy_TargetAgents(ClientID);
	SELECT p.PackageName AS Package, a.AgentName AS Computer,
		CASE r.Applicable WHEN 1 THEN 'Missing' WHEN 0 THEN 'Installed or not applicable' ELSE 'Not analyzed' END AS Status
	FROM UI_TempList t JOIN UP_Packages p ON p.PackageID = t.ItemID CROSS JOIN tmp_Targets x JOIN UP_Agents a ON CAST(a.AgentID AS CHAR(36)) = x.AgentID
		LEFT JOIN UP_PackageResults r ON r.AgentID = x.AgentID AND r.PackageID = p.PackageID
	WHERE t.ClientID = ClientID AND t.ListType = 'Package' ORDER BY p.PackageName, a.AgentName;
END //

DELIMITER ;
