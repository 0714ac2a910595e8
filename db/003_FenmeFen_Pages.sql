-- 003 FenmeFen, the pages other than the wizard: support tool, deployments list, welcome status page.
-- Re-run: source stubs/SqlServer/service.sh; sqlserver_sql PLUS < db/003_FenmeFen_Pages.sql
-- The agent upload page uses 004's sp_DA_* procedures; groups and reports use 015's; the chart uses 012's.

CREATE TABLE IF NOT EXISTS Support_AgentLog (
	LogID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	LogDate DATETIME NOT NULL,
	AgentName VARCHAR(100) NOT NULL,
	Message VARCHAR(2000) NOT NULL
);

-- Licence, package and report replication from the vendor, as the staging database records it.
CREATE TABLE IF NOT EXISTS Repl_Status (
	ReplicationType VARCHAR(100) NOT NULL PRIMARY KEY,
	Status VARCHAR(100) NOT NULL,
	PercentComplete INT NOT NULL,
	LastRun DATETIME NULL
);

INSERT IGNORE INTO SystemConfig (SystemConfig_Name, SystemConfig_Value) VALUES ('AgentDebug', '0');
INSERT IGNORE INTO Repl_Status VALUES ('License Replication', 'Complete', 100, NULL),
	('Packages Replication', 'Complete', 100, NULL), ('Reports Replication', 'Reports not replicated yet', 0, NULL);
INSERT IGNORE INTO AccessRights (Contact_ID, Page, `Action`, `Control`, Access, Dest_Page) VALUES
	('0B6D5C4A-1E2F-4A3B-9C8D-7E6F5A4B3C2D', 'Global Deployments', 'View', 'Access', 1, 'Global Deployments'),
	('0B6D5C4A-1E2F-4A3B-9C8D-7E6F5A4B3C2D', 'Global Deployments', 'Link', 'Access', 1, 'Packages');

DELIMITER //

CREATE OR REPLACE PROCEDURE spSupport_GetLog_Agent1(IN Sort VARCHAR(20))
BEGIN
	SELECT l.LogDate, l.AgentName, l.Message FROM Support_AgentLog l
	ORDER BY CASE WHEN Sort = 'Agent' THEN l.AgentName END, l.LogDate DESC, l.LogID DESC;
END //

CREATE OR REPLACE PROCEDURE spSupport_GetDebugValue()
BEGIN
	SELECT CAST(IFNULL(c.SystemConfig_Value, 0) AS INT) AS Debug FROM SystemConfig c WHERE c.SystemConfig_Name = 'AgentDebug';
END //

CREATE OR REPLACE PROCEDURE spSupport_ChangeDebug()
BEGIN
	INSERT INTO SystemConfig (SystemConfig_Name, SystemConfig_Value) VALUES ('AgentDebug', '1')
		ON DUPLICATE KEY UPDATE SystemConfig_Value = IF(SystemConfig_Value = '0', '1', '0');
END //

CREATE OR REPLACE PROCEDURE spSUPPORT_ResetLog_Agent1()
BEGIN
	DELETE FROM Support_AgentLog;
END //

-- The deployments of the account; the columns are those of Deployments.dsDeployments.
CREATE OR REPLACE PROCEDURE spTasks_GetList(IN Contact_ID VARCHAR(36), IN Account_ID VARCHAR(36), IN LangID INT)
BEGIN
	SELECT d.DeploymentID AS TaskID, d.Name, p.PackageName AS Package, d.StartDate,
		CAST(COUNT(x.AgentID) AS INT) AS Computers, CAST(IFNULL(SUM(x.Status = 'Completed'), 0) AS INT) AS Completed
	FROM UP_Deployments d LEFT JOIN UP_Packages p ON p.PackageID = d.TypeID LEFT JOIN UP_DeploymentAgents x ON x.DeploymentID = d.DeploymentID
	WHERE d.AccountID IS NULL OR d.AccountID = Account_ID
	GROUP BY d.DeploymentID, d.Name, p.PackageName, d.StartDate ORDER BY d.StartDate DESC;
END //

CREATE OR REPLACE PROCEDURE spTasks_GetListStatus(IN Contact_ID VARCHAR(36))
BEGIN
	SELECT d.DeploymentID AS TaskID, d.Name AS `Deployment Name`, p.PackageName AS Package, d.StartDate AS `Start Date`,
		CAST(COUNT(x.AgentID) AS INT) AS Computers, CAST(IFNULL(SUM(x.Status = 'Completed'), 0) AS INT) AS Completed,
		CAST(IF(COUNT(x.AgentID) = 0, 0, 100 * SUM(x.Status = 'Completed') DIV COUNT(x.AgentID)) AS INT) AS `Percentage Completed`
	FROM UP_Deployments d LEFT JOIN UP_Packages p ON p.PackageID = d.TypeID LEFT JOIN UP_DeploymentAgents x ON x.DeploymentID = d.DeploymentID
	GROUP BY d.DeploymentID, d.Name, p.PackageName, d.StartDate ORDER BY d.StartDate DESC;
END //

-- Discovery: the computers with an agent; analysis: those with patch results.
CREATE OR REPLACE PROCEDURE spTasks_GetDAUStatus(IN Contact_ID VARCHAR(36))
BEGIN
	SELECT 'Discovery' AS `Task`, CAST(COUNT(*) AS INT) AS Computers, MAX(a.LastContactDate) AS `Last Contact` FROM UP_Agents a
	UNION ALL
	SELECT 'Analysis', CAST(COUNT(DISTINCT r.AgentID) AS INT), NULL FROM UP_PackageResults r;
END //

CREATE OR REPLACE PROCEDURE spRepl_GetReplStatus()
BEGIN
	SELECT r.ReplicationType AS `Replication Type`, r.Status, r.PercentComplete AS `Percent Complete`, r.LastRun AS `Last Run`
	FROM Repl_Status r ORDER BY r.ReplicationType;
END //

CREATE OR REPLACE PROCEDURE spPackages_GetRequestStatus()
BEGIN
	SELECT p.PackageName AS Package, p.VendorName AS Vendor, IF(p.Cached, 'Cached', 'Requested') AS Status
	FROM UP_Packages p ORDER BY p.PackageName;
END //

DELIMITER ;
