-- 006 BraraNo: endpoint-security lookups on UP_Agents (called through 009 RalreTra.Database).
-- Re-run alone: source stubs/SqlServer/service.sh; sqlserver_sql PLUS < db/006_BraraNo.sql
-- No match sets ResultCode 1 and returns no row (a NULL scalar would fail 006's string cast), which 006 turns into "" (searches), "ERROR ..." (status) or an exception (attributes).
DELIMITER //
CREATE OR REPLACE PROCEDURE spEPS_SearchByMacAddress(INOUT ResultCode int, INOUT ResultText varchar(500), IN macAddress varchar(50))
BEGIN
	DECLARE id varchar(36) DEFAULT NULL;
	SELECT CAST(a.AgentID AS char(36)) INTO id FROM UP_Agents a WHERE a.MACAddress = macAddress LIMIT 1;
	IF id IS NULL THEN
		SET ResultCode = 1, ResultText = 'Agent not found';
	ELSE
		SET ResultCode = 0, ResultText = '';
		SELECT id AS AgentID;
	END IF;
END //
CREATE OR REPLACE PROCEDURE spEPS_SearchByIpAddress(INOUT ResultCode int, INOUT ResultText varchar(500), IN ipAddress varchar(50))
BEGIN
	DECLARE id varchar(36) DEFAULT NULL;
	SELECT CAST(a.AgentID AS char(36)) INTO id FROM UP_Agents a WHERE a.IPAddress = ipAddress LIMIT 1;
	IF id IS NULL THEN
		SET ResultCode = 1, ResultText = 'Agent not found';
	ELSE
		SET ResultCode = 0, ResultText = '';
		SELECT id AS AgentID;
	END IF;
END //
CREATE OR REPLACE PROCEDURE spEPS_Status(INOUT ResultCode int, INOUT ResultText varchar(500), IN agentID char(36))
BEGIN
	DECLARE st varchar(20) DEFAULT NULL;
	SELECT CAST(a.Status AS char(20)) INTO st FROM UP_Agents a WHERE a.AgentID = agentID;
	IF st IS NULL THEN
		SET ResultCode = 1, ResultText = 'Agent not found';
	ELSE
		SET ResultCode = 0, ResultText = '';
		SELECT st AS Status;
	END IF;
END //
CREATE OR REPLACE PROCEDURE spEPS_Attributes(INOUT ResultCode int, INOUT ResultText varchar(500), IN agentID char(36))
BEGIN
	IF EXISTS (SELECT 1 FROM UP_Agents a WHERE a.AgentID = agentID) THEN
		SET ResultCode = 0, ResultText = '';
	ELSE
		SET ResultCode = 1, ResultText = 'Agent not found';
	END IF;
	SELECT NOW() AS NowDate, a.InstallDate, a.LastContactDate FROM UP_Agents a WHERE a.AgentID = agentID;
END //
DELIMITER ;
