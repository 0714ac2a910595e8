-- Stand-in for SQL Server Agent's part of msdb: the jobs, their runs, and the msdb procedures that 013
-- (DalriVan) and the update service stand-in call. Loaded by service.sh before db/*.sql.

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

-- Ends a running job and records its outcome (1 succeeded, 0 failed). SQL Server's sp_stop_job has no
-- outcome: the update service stand-in passes the result of the job it ran.
DROP PROCEDURE IF EXISTS msdb.sp_stop_job //
CREATE PROCEDURE msdb.sp_stop_job(IN job_name VARCHAR(128), IN outcome INT)
BEGIN
	UPDATE msdb.sysjobactivity a SET a.stop_execution_date = NOW() WHERE a.job_name = job_name AND a.stop_execution_date IS NULL;
	UPDATE msdb.sysjobs j SET j.last_run_date = DATE_FORMAT(NOW(), '%Y%m%d') + 0, j.last_run_time = DATE_FORMAT(NOW(), '%H%i%s') + 0,
		j.last_run_outcome = outcome WHERE j.name = job_name;
END //

DELIMITER ;
