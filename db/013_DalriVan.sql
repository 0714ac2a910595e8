-- 013 DalriVan (the update server diagnostic tool): SQL Agent in msdb, and the objects its inline SQL reads.
-- Load: mariadb ... PLUS < db/013_DalriVan.sql (re-runnable; needs rights on msdb).

-- Settings the tool reads from SystemConfig (table in 000_shared.sql); values set by other parts win.
INSERT IGNORE INTO SystemConfig (SystemConfig_Name, SystemConfig_Value) VALUES
	('SerialNumber', 'PLUS-0013-0000-0001'),
	('PLUSDB_Version', '3.0.0.1'),
	('Secure_Prefix', 'http://'),
	('Local_DNS_Hostname', '127.0.0.1:8013'),
	('InstallPath', 'C:\\Program Files\\DraroRo\\PLUS'),
	('Storage', 'C:\\PLUS\\Storage'),
	('SubHostURL', 'https://www.draroro.com/update/'),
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

-- SQL Agent stand-in: jobs, their runs, and the procedures the tool and the update service call.
CREATE TABLE IF NOT EXISTS msdb.plus_jobs (name VARCHAR(128) NOT NULL PRIMARY KEY);
INSERT IGNORE INTO msdb.plus_jobs (name) VALUES
	('PLUS: Execute Basic License Stuff Event Check'), ('PLUS: Data CleanUp'), ('PLUS: Create Deployment Event Email'),
	('PLUS: Create Failed Subscription Replication Email'), ('PLUS: Execute License Expiration Event Check'),
	('PLUS: Import Licenses'), ('PLUS: Create New Agent Email'), ('PLUS: Create New Report Email'),
	('PLUS: Remove Package Files'), ('PLUS: Package Repl Request'), ('PLUS: Update Proxy Settings'),
	('PLUS: Register Server Agent'), ('PLUS: Import Reports'), ('PLUS: Repl Scheduler'), ('PLUS: Send E-Mail'),
	('PLUS: Execute Storage Disk Space Event Check'), ('PLUS: Execute System Disk Space Event Check'),
	('PLUS: Validate Agent Policies');

CREATE TABLE IF NOT EXISTS msdb.sysjobs (
	name VARCHAR(128) NOT NULL PRIMARY KEY,
	enabled TINYINT NOT NULL DEFAULT 1,
	category VARCHAR(128) NOT NULL DEFAULT '[Uncategorized (Local)]',
	last_run_date INT NOT NULL DEFAULT 0,
	last_run_time INT NOT NULL DEFAULT 0,
	last_run_outcome INT NOT NULL DEFAULT 5
);
INSERT IGNORE INTO msdb.sysjobs (name, category) SELECT name, 'DraroRo' FROM msdb.plus_jobs;

-- One row per run; stop_execution_date stays NULL while the job runs.
CREATE TABLE IF NOT EXISTS msdb.sysjobactivity (
	activity_id INT AUTO_INCREMENT PRIMARY KEY,
	job_name VARCHAR(128) NOT NULL,
	start_execution_date DATETIME NOT NULL,
	stop_execution_date DATETIME NULL
);

DELIMITER //

DROP PROCEDURE IF EXISTS msdb.sp_help_job //
CREATE PROCEDURE msdb.sp_help_job()
BEGIN
	SELECT name, enabled, category, last_run_date, last_run_time, last_run_outcome,
		CASE WHEN EXISTS (SELECT 1 FROM msdb.sysjobactivity a WHERE a.job_name = j.name AND a.stop_execution_date IS NULL) THEN 1 ELSE 4 END AS current_execution_status
		FROM msdb.sysjobs j ORDER BY name;
END //

-- Starts a job. "PLUS: Register Server Agent" runs in the DraroRo Update service, which ends it with
-- sp_stop_job; the other jobs have no step outside the database and finish at once.
DROP PROCEDURE IF EXISTS msdb.sp_start_job //
CREATE PROCEDURE msdb.sp_start_job(IN job_name VARCHAR(128))
BEGIN
	IF NOT EXISTS (SELECT 1 FROM msdb.sysjobs j WHERE j.name = job_name) THEN
		SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'The specified @job_name does not exist.';
	END IF;
	IF EXISTS (SELECT 1 FROM msdb.sysjobactivity a WHERE a.job_name = job_name AND a.stop_execution_date IS NULL) THEN
		SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Request to run job refused because the job is already running.';
	END IF;
	INSERT INTO msdb.sysjobactivity (job_name, start_execution_date) VALUES (job_name, NOW());
	IF job_name <> 'PLUS: Register Server Agent' THEN
		CALL msdb.sp_stop_job(job_name, 1);
	END IF;
END //

DROP PROCEDURE IF EXISTS msdb.sp_help_jobactivity //
CREATE PROCEDURE msdb.sp_help_jobactivity()
BEGIN
	SELECT activity_id, job_name, start_execution_date FROM msdb.sysjobactivity WHERE stop_execution_date IS NULL;
END //

-- Ends a running job and records its outcome (1 succeeded, 0 failed).
DROP PROCEDURE IF EXISTS msdb.sp_stop_job //
CREATE PROCEDURE msdb.sp_stop_job(IN job_name VARCHAR(128), IN outcome INT)
BEGIN
	UPDATE msdb.sysjobactivity a SET a.stop_execution_date = NOW() WHERE a.job_name = job_name AND a.stop_execution_date IS NULL;
	UPDATE msdb.sysjobs j SET j.last_run_date = DATE_FORMAT(NOW(), '%Y%m%d') + 0, j.last_run_time = DATE_FORMAT(NOW(), '%H%i%s') + 0,
		j.last_run_outcome = outcome WHERE j.name = job_name;
END //

DELIMITER ;
