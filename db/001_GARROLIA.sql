-- 001 GARROLIA: agent status for Agents.asmx (GetAgentStatus1/2).
-- Re-run alone: source stubs/SqlServer/service.sh; sqlserver_sql PLUS < db/001_GARROLIA.sql
-- SystemGroup 0 = all groups, otherwise only agents in that group.
DELIMITER //
CREATE OR REPLACE PROCEDURE spAgents_VerifyStatus(IN MACAddress varchar(20), IN SystemGroup tinyint unsigned)
BEGIN
	SELECT a.AgentID, a.AgentName, a.MACAddress, a.IPAddress, a.AgentVersion, a.OS, a.Status,
		a.SystemGroup, a.InstallDate, a.LastContactDate
	FROM UP_Agents a
	WHERE a.MACAddress = MACAddress AND (SystemGroup = 0 OR a.SystemGroup = SystemGroup);
END //
DELIMITER ;
