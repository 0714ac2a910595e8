-- 004 AgentCenter: inventory, reports, unique-system ids and secure sessions of the agents service.
-- Re-run: mariadb -h127.0.0.1 -uplus -pplus PLUS < db/004_AgentCenter.sql
-- The legacy sp_DA_* procedures are also those of 003's agent upload page.

CREATE TABLE IF NOT EXISTS InventoryTypes (
	id INT NOT NULL PRIMARY KEY,
	name VARCHAR(50) NOT NULL
);
INSERT IGNORE INTO InventoryTypes (id, name) VALUES (1, 'Operating System'), (2, 'Software'), (3, 'Hardware'), (4, 'Service');

-- The release of the whole system, answered by PlusVersion and VersionInfo.
INSERT IGNORE INTO SystemConfig (SystemConfig_Name, SystemConfig_Value) VALUES ('PLUS_Version', '6.2.0.35');

-- One row per item an agent reported; Detail is the service name or the device class.
CREATE TABLE IF NOT EXISTS AgentInventory (
	ItemID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	AgentID UUID NOT NULL,
	InventoryTypeId INT NOT NULL,
	Name VARCHAR(1000) NOT NULL,
	Detail VARCHAR(255) NULL,
	State VARCHAR(50) NULL,
	Startup VARCHAR(50) NULL,
	KEY (AgentID)
);

CREATE TABLE IF NOT EXISTS Reports (
	ReportID INT NOT NULL PRIMARY KEY,
	ReportName VARCHAR(100) NOT NULL,
	Mandatory TINYINT NOT NULL DEFAULT 0
);

-- ComponentDef is the definition as written; Definition caches its fixed-up form.
CREATE TABLE IF NOT EXISTS ReportComponents (
	ComponentID INT NOT NULL PRIMARY KEY,
	ReportID INT NOT NULL,
	ComponentName VARCHAR(100) NOT NULL,
	ComponentDef TEXT NOT NULL,
	Definition TEXT NULL
);

-- A report queued for an agent is 'pending' until its results come back.
CREATE TABLE IF NOT EXISTS AgentReports (
	AgentID UUID NOT NULL,
	ReportID INT NOT NULL,
	Status VARCHAR(15) NOT NULL,
	ErrorCodes VARCHAR(2000) NULL,
	ResultDate DATETIME NULL,
	PRIMARY KEY (AgentID, ReportID)
);

CREATE TABLE IF NOT EXISTS SystemInstances (
	InstanceID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	AgentID UUID NOT NULL,
	Committed TINYINT NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS InstanceTransactions (
	TransactionID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	InstanceID INT NOT NULL,
	Committed TINYINT NOT NULL DEFAULT 0
);

-- state: 1 open, 2 secure, 3 closed.
CREATE TABLE IF NOT EXISTS SecureSessions (
	SessionId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	extended BIT NOT NULL,
	state INT NOT NULL,
	`release` INT NOT NULL,
	challenge INT NOT NULL,
	expires DATETIME NOT NULL,
	EncryptionType INT NOT NULL,
	ServerKey VARCHAR(1000) NULL,
	ClientKey VARCHAR(1000) NULL,
	HashType INT NOT NULL DEFAULT 3,
	ServerHash VARCHAR(1000) NULL,
	ClientHash VARCHAR(1000) NULL
);

DELIMITER //

CREATE OR REPLACE PROCEDURE spAgentCenterInventoryTypes()
BEGIN
	SELECT id, name FROM InventoryTypes;
END //

-- A profile replaces the agent's inventory; the OS is kept as an item of its own type.
CREATE OR REPLACE PROCEDURE spAgentCenterUpdateAgentInfo(IN AgentID VARCHAR(36), IN SecondaryAgentId VARCHAR(36),
	IN OS VARCHAR(100), IN Version VARCHAR(50), IN SP VARCHAR(100), IN Build VARCHAR(50), IN ComputerName VARCHAR(100),
	IN IpAdr VARCHAR(50), IN DaVersion VARCHAR(50), IN InventoryTypeId INT)
BEGIN
	INSERT INTO UP_Agents (AgentID, AgentName, IPAddress, AgentVersion, OS, Status, SystemGroup, InstallDate, LastContactDate)
		VALUES (AgentID, ComputerName, IpAdr, DaVersion, OS, 1, 1, NOW(), NOW())
		ON DUPLICATE KEY UPDATE AgentName = ComputerName, IPAddress = IpAdr, AgentVersion = DaVersion,
			OS = VALUES(OS), LastContactDate = NOW();
	DELETE FROM AgentInventory WHERE AgentInventory.AgentID = AgentID;
	INSERT INTO AgentInventory (AgentID, InventoryTypeId, Name, Detail)
		VALUES (AgentID, InventoryTypeId, OS, CONCAT_WS(' ', Version, SP, Build));
END //

CREATE OR REPLACE PROCEDURE spAgentCenterAddService(IN AgentID VARCHAR(36), IN Service VARCHAR(1000), IN svcName VARCHAR(255),
	IN State VARCHAR(50), IN Startup VARCHAR(50), IN InventoryTypeId INT)
BEGIN
	INSERT INTO AgentInventory (AgentID, InventoryTypeId, Name, Detail, State, Startup)
		VALUES (AgentID, InventoryTypeId, Service, svcName, State, Startup);
END //

CREATE OR REPLACE PROCEDURE spAgentCenterAddDevice(IN AgentID VARCHAR(36), IN Device VARCHAR(1000), IN svcName VARCHAR(255),
	IN InventoryTypeId INT)
BEGIN
	INSERT INTO AgentInventory (AgentID, InventoryTypeId, Name, Detail) VALUES (AgentID, InventoryTypeId, Device, svcName);
END //

CREATE OR REPLACE PROCEDURE spAgentCenterAddSoftware(IN AgentID VARCHAR(36), IN Software VARCHAR(1000), IN InventoryTypeId INT)
BEGIN
	INSERT INTO AgentInventory (AgentID, InventoryTypeId, Name) VALUES (AgentID, InventoryTypeId, Software);
END //

CREATE OR REPLACE PROCEDURE spAgentCenterInventoryCount(IN AgentID VARCHAR(36))
BEGIN
	DECLARE n INT;
	SELECT COUNT(*) INTO n FROM AgentInventory i WHERE i.AgentID = AgentID;
	SELECT n AS ItemCount;
END //

-- The components of the reports still pending for the agent, report by report.
CREATE OR REPLACE PROCEDURE spAgentCenterReportComponents(IN AgentID VARCHAR(36))
BEGIN
	SELECT c.ReportID AS reportid, c.ComponentID AS componentid, c.ComponentName, c.ComponentDef, c.Definition AS definition
	FROM AgentReports r JOIN ReportComponents c ON c.ReportID = r.ReportID
	WHERE r.AgentID = AgentID AND r.Status = 'pending'
	ORDER BY c.ReportID, c.ComponentID;
END //

-- Test mode: every report of the agent, whatever its state.
CREATE OR REPLACE PROCEDURE spAgentCenterReportComponents_Test(IN AgentID VARCHAR(36))
BEGIN
	SELECT c.ReportID AS reportid, c.ComponentID AS componentid, c.ComponentName, c.ComponentDef, c.Definition AS definition
	FROM AgentReports r JOIN ReportComponents c ON c.ReportID = r.ReportID
	WHERE r.AgentID = AgentID
	ORDER BY c.ReportID, c.ComponentID;
END //

-- Queues the mandatory reports the agent has never had.
CREATE OR REPLACE PROCEDURE spAgentCenterUpdateMandatoryStatus(IN AgentID VARCHAR(36))
BEGIN
	INSERT INTO AgentReports (AgentID, ReportID, Status)
		SELECT AgentID, p.ReportID, 'pending' FROM Reports p
		WHERE p.Mandatory = 1 AND NOT EXISTS (SELECT 1 FROM AgentReports r WHERE r.AgentID = AgentID AND r.ReportID = p.ReportID);
END //

CREATE OR REPLACE PROCEDURE spAgentCenterReportComponentCache(IN rcid INT, IN definition TEXT)
BEGIN
	UPDATE ReportComponents c SET c.Definition = definition WHERE c.ComponentID = rcid;
END //

CREATE OR REPLACE PROCEDURE sp_DA_loadResults(IN AgentID VARCHAR(36), IN ReportID INT, IN Status VARCHAR(15), IN ErrorCodes VARCHAR(2000))
BEGIN
	INSERT INTO AgentReports (AgentID, ReportID, Status, ErrorCodes, ResultDate) VALUES (AgentID, ReportID, Status, ErrorCodes, NOW())
		ON DUPLICATE KEY UPDATE Status = VALUES(Status), ErrorCodes = VALUES(ErrorCodes), ResultDate = NOW();
END //

-- Test mode stores nothing.
CREATE OR REPLACE PROCEDURE spAgentCenterReportResults_Test(IN AgentID VARCHAR(36), IN ReportID INT, IN Status VARCHAR(15), IN ErrorCodes VARCHAR(2000))
BEGIN
	DO 0;
END //

-- An instance id stands when it is the agent's own; otherwise the agent gets a new one. Each call opens a transaction.
CREATE OR REPLACE PROCEDURE spAgentCenterValidate(IN AgentID VARCHAR(36), INOUT InstanceID INT, INOUT TransactionID INT)
BEGIN
	IF NOT EXISTS (SELECT 1 FROM SystemInstances s WHERE s.InstanceID = InstanceID AND s.AgentID = AgentID) THEN
		INSERT INTO SystemInstances (AgentID) VALUES (AgentID);
		SET InstanceID = LAST_INSERT_ID();
	END IF;
	INSERT INTO InstanceTransactions (InstanceID) VALUES (InstanceID);
	SET TransactionID = LAST_INSERT_ID();
END //

-- Commits the transaction that Validate opened; an unknown one answers instance 0.
CREATE OR REPLACE PROCEDURE spAgentCenterCommit(IN AgentID VARCHAR(36), INOUT InstanceID INT, IN TransactionID INT)
BEGIN
	IF EXISTS (SELECT 1 FROM InstanceTransactions t JOIN SystemInstances s ON s.InstanceID = t.InstanceID
		WHERE t.TransactionID = TransactionID AND t.InstanceID = InstanceID AND s.AgentID = AgentID) THEN
		UPDATE SystemInstances s SET s.Committed = 1 WHERE s.InstanceID = InstanceID;
		UPDATE InstanceTransactions t SET t.Committed = 1 WHERE t.TransactionID = TransactionID;
	ELSE
		SET InstanceID = 0;
	END IF;
END //

CREATE OR REPLACE PROCEDURE spSecureSessionCreate(IN extended BIT, IN `release` TINYINT, IN challenge TINYINT, IN expiration INT,
	IN EncryptionType TINYINT, IN ServerKey VARCHAR(1000), IN ClientKey VARCHAR(1000), OUT SessionId INT)
BEGIN
	INSERT INTO SecureSessions (extended, state, `release`, challenge, expires, EncryptionType, ServerKey, ClientKey)
		VALUES (extended, 1, `release`, challenge, NOW() + INTERVAL expiration SECOND, EncryptionType, ServerKey, ClientKey);
	SET SessionId = LAST_INSERT_ID();
END //

CREATE OR REPLACE PROCEDURE spSecureSessionGet(IN SessionId INT)
BEGIN
	SELECT s.SessionId, s.extended, s.state, s.`release`, s.challenge, s.expires, s.EncryptionType,
		COALESCE(s.ServerKey, '') AS ServerKey, COALESCE(s.ClientKey, '') AS ClientKey, s.HashType,
		COALESCE(s.ServerHash, '') AS ServerHash, COALESCE(s.ClientHash, '') AS ClientHash
	FROM SecureSessions s WHERE s.SessionId = SessionId;
END //

CREATE OR REPLACE PROCEDURE spSecureSessionSecure(IN SessionId INT, IN expires DATETIME, IN EncryptionType TINYINT,
	IN ServerKey VARCHAR(1000), IN ClientKey VARCHAR(1000), IN HashType TINYINT, IN ServerHash VARCHAR(1000), IN ClientHash VARCHAR(1000))
BEGIN
	UPDATE SecureSessions s SET s.state = 2, s.expires = expires, s.EncryptionType = EncryptionType, s.ServerKey = ServerKey,
		s.ClientKey = ClientKey, s.HashType = HashType, s.ServerHash = ServerHash, s.ClientHash = ClientHash
	WHERE s.SessionId = SessionId AND s.state <> 3;
END //

CREATE OR REPLACE PROCEDURE spSecureSessionEnd(IN SessionId INT, IN expires DATETIME)
BEGIN
	UPDATE SecureSessions s SET s.state = 3, s.expires = expires WHERE s.SessionId = SessionId;
END //

-- Legacy flat-text upload (SystemConfigs here, 003's uploadsysconfig page): an empty AgentID registers a new agent.
CREATE OR REPLACE PROCEDURE sp_DA_UpdateAgentInfo(IN OS VARCHAR(100), IN Version VARCHAR(50), IN SP VARCHAR(100), IN Build VARCHAR(50),
	IN ComputerName VARCHAR(100), IN IP VARCHAR(50), IN DAVersion VARCHAR(50), IN AgentID VARCHAR(36), IN DAAgentID VARCHAR(36))
BEGIN
	DECLARE id VARCHAR(36) DEFAULT IF(AgentID IS NULL OR AgentID = '', UUID(), AgentID);
	INSERT INTO UP_Agents (AgentID, AgentName, IPAddress, AgentVersion, OS, Status, SystemGroup, InstallDate, LastContactDate)
		VALUES (id, ComputerName, IP, DAVersion, OS, 1, 1, NOW(), NOW())
		ON DUPLICATE KEY UPDATE AgentName = ComputerName, IPAddress = IP, AgentVersion = DAVersion, OS = VALUES(OS), LastContactDate = NOW();
	SELECT UPPER(id) AS AgentID;
END //

CREATE OR REPLACE PROCEDURE sp_DA_RemoveInventoryandReports(IN AgentID VARCHAR(36))
BEGIN
	DELETE FROM AgentInventory WHERE AgentInventory.AgentID = AgentID;
	DELETE FROM AgentReports WHERE AgentReports.AgentID = AgentID;
END //

CREATE OR REPLACE PROCEDURE sp_DA_RemoveReports(IN AgentID VARCHAR(36))
BEGIN
	DELETE FROM AgentReports WHERE AgentReports.AgentID = AgentID;
END //

CREATE OR REPLACE PROCEDURE sp_DA_InsertService(IN AgentID VARCHAR(36), IN Service TEXT, IN svcName TEXT, IN State VARCHAR(50), IN Startup VARCHAR(50))
BEGIN
	INSERT INTO AgentInventory (AgentID, InventoryTypeId, Name, Detail, State, Startup)
		SELECT AgentID, t.id, Service, svcName, State, Startup FROM InventoryTypes t WHERE t.name = 'Service';
END //

CREATE OR REPLACE PROCEDURE sp_DA_InsertDevice(IN AgentID VARCHAR(36), IN Device TEXT, IN DeviceType TEXT)
BEGIN
	INSERT INTO AgentInventory (AgentID, InventoryTypeId, Name, Detail)
		SELECT AgentID, t.id, Device, DeviceType FROM InventoryTypes t WHERE t.name = 'Hardware';
END //

CREATE OR REPLACE PROCEDURE sp_DA_InsertSoftware(IN AgentID VARCHAR(36), IN Software TEXT)
BEGIN
	INSERT INTO AgentInventory (AgentID, InventoryTypeId, Name)
		SELECT AgentID, t.id, Software FROM InventoryTypes t WHERE t.name = 'Software';
END //

CREATE OR REPLACE PROCEDURE sp_DA_InsertOS(IN AgentID VARCHAR(36), IN OS TEXT)
BEGIN
	INSERT INTO AgentInventory (AgentID, InventoryTypeId, Name)
		SELECT AgentID, t.id, OS FROM InventoryTypes t WHERE t.name = 'Operating System';
END //

-- The agent's inventory counted by type.
CREATE OR REPLACE PROCEDURE sp_DA_LoadReportSummary(IN AgentID VARCHAR(36))
BEGIN
	SELECT t.name, COUNT(i.ItemID) AS Items FROM InventoryTypes t
		LEFT JOIN AgentInventory i ON i.InventoryTypeId = t.id AND i.AgentID = AgentID
	GROUP BY t.name;
END //

DELIMITER ;
