-- 013 DalriVan (the update server diagnostic tool): the objects its inline SQL reads (SQL Agent's msdb is
-- stubs/SqlServer/msdb.sql). Load: mariadb ... PLUS < db/013_DalriVan.sql (re-runnable).

-- Settings the tool reads from SystemConfig (table in 000_shared.sql); values set by other parts win.
INSERT IGNORE INTO SystemConfig (SystemConfig_Name, SystemConfig_Value) VALUES
	('SerialNumber', 'PLUS-0013-0000-0001'),
	('PLUSDB_Version', '3.0.0.1'),
	('Secure_Prefix', 'http://'),
	('Local_DNS_Hostname', '127.0.0.1:8013'),
	('InstallPath', 'C:\\Program Files\\DraroRo\\PLUS'),
	('Storage', 'C:\\PLUS\\Storage'),
	('SubHostURL', 'http://127.0.0.1:8013/update/'),
	('PLUS_Agent', 'PLUS_Agent'),
	('PLUS_AgentPass', 'agent-pass'),
	('PLUS_Anon', 'PLUS_Anon'),
	('PLUS_AnonPass', 'anon-pass');

-- The server's own agent (registry Gravitix\Agent\AgentID) and two computers.
INSERT IGNORE INTO UP_Agents (AgentID, AgentName, AgentVersion, OS, Status, InstallDate, LastContactDate) VALUES
	('0d1a7c2e-0013-4000-8000-000000000001', 'PLUSSERVER', '3.0.2.0', 'Windows Server 2003', 1, NOW(), NOW()),
	('0d1a7c2e-0013-4000-8000-000000000002', 'WKS-OLD', '2.5.9.0', 'Windows XP', 1, NOW(), NOW()),
	('0d1a7c2e-0013-4000-8000-000000000003', 'WKS-OFF', '3.0.2.0', 'Windows XP', -2, NOW(), NOW() - INTERVAL 30 DAY);

CREATE OR REPLACE VIEW vAgents_Status AS
	SELECT AgentID, AgentName, AgentVersion, Status, LastContactDate FROM UP_Agents;

DELIMITER //

DROP PROCEDURE IF EXISTS spPLUS_GetSQLType //
CREATE PROCEDURE spPLUS_GetSQLType()
BEGIN
	SELECT VERSION() AS SQLType;
END //

-- Re-creates any of the product's SQL Agent jobs that is missing.
DROP PROCEDURE IF EXISTS spSys_VerifyAllJobsExist //
CREATE PROCEDURE spSys_VerifyAllJobsExist()
BEGIN
	INSERT IGNORE INTO msdb.sysjobs (name, category) SELECT name, 'DraroRo' FROM msdb.plus_jobs;
END //

DELIMITER ;
