-- 008 FileIO / LandaTor: scanner accounts, their systems and vulnerability results (the SCAN_ tables),
-- used through 009 RalreTra.Database by LandaTor's AccountManager, SystemRepository and VulnerabilityRepository.
-- Re-run: mariadb -h127.0.0.1 -P3307 -uplus -pplus PLUS < db/008_FileIO.sql
-- A system is found by its MAC address, or by its IP address when it has no MAC address.
-- An unknown account or system sets ResultCode 1. Deleting an account or a system deletes what it holds.
CREATE TABLE IF NOT EXISTS SCAN_Account (
	AccountID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
	UniqueID char(36) NULL,
	accountName varchar(255) NOT NULL UNIQUE,
	status int NOT NULL,
	displayName varchar(255) NOT NULL
);
CREATE TABLE IF NOT EXISTS SCAN_System (
	SystemID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
	AccountID int NOT NULL,
	macAddress varchar(50) NOT NULL,
	IP varchar(50) NOT NULL,
	OS varchar(50) NOT NULL,
	systemName varchar(50) NOT NULL,
	KEY (macAddress),
	KEY (IP),
	FOREIGN KEY (AccountID) REFERENCES SCAN_Account (AccountID) ON DELETE CASCADE
);
CREATE TABLE IF NOT EXISTS SCAN_VulnerabilityResult (
	VulnerabilityResultID int NOT NULL AUTO_INCREMENT PRIMARY KEY,
	SystemID int NOT NULL,
	AgentID char(36) NULL,
	vendorIdentifier varchar(50) NOT NULL,
	vulnerabilityStatus tinyint unsigned NOT NULL,
	vulnerabilityName varchar(255) NOT NULL,
	vulnerabilityCategory varchar(50) NOT NULL,
	vulnerabilityType varchar(50) NOT NULL,
	vulnerabilityRiskIdentifier varchar(50) NOT NULL,
	vulnerabilityInfo varchar(2000) NOT NULL,
	vulnerabilityDescription mediumtext NOT NULL,
	vulnerabilitySolution mediumtext NOT NULL,
	vulnerabilityAdvisory varchar(50) NOT NULL,
	cveID varchar(25) NOT NULL,
	iavaID varchar(25) NOT NULL,
	acertID varchar(25) NOT NULL,
	afcertID varchar(25) NOT NULL,
	navcirtID varchar(25) NOT NULL,
	KEY (SystemID, vendorIdentifier),
	FOREIGN KEY (SystemID) REFERENCES SCAN_System (SystemID) ON DELETE CASCADE
);

DELIMITER //
CREATE OR REPLACE FUNCTION fnScan_AccountID(accountName varchar(255)) RETURNS int READS SQL DATA
BEGIN
	RETURN (SELECT a.AccountID FROM SCAN_Account a WHERE a.accountName = accountName);
END //
CREATE OR REPLACE FUNCTION fnScan_SystemID(accountName varchar(255), macOrIpAddress varchar(50)) RETURNS int READS SQL DATA
BEGIN
	RETURN (SELECT MIN(s.SystemID) FROM SCAN_System s JOIN SCAN_Account a ON a.AccountID = s.AccountID
		WHERE a.accountName = accountName
		AND (s.macAddress = macOrIpAddress AND s.macAddress <> '' OR s.macAddress = '' AND s.IP = macOrIpAddress));
END //

CREATE OR REPLACE PROCEDURE spScan_Account_Enabled(INOUT ResultCode int, INOUT ResultText varchar(500), IN accountName varchar(255))
BEGIN
	SET ResultCode = 0, ResultText = '';
	SELECT a.status FROM SCAN_Account a WHERE a.accountName = accountName;
END //
CREATE OR REPLACE PROCEDURE spScan_Account_Create(INOUT ResultCode int, INOUT ResultText varchar(500), IN accountName varchar(255), IN status int, IN displayName varchar(255), IN UniqueID char(36))
BEGIN
	DECLARE aid int DEFAULT fnScan_AccountID(accountName);
	IF aid IS NOT NULL THEN
		SET ResultCode = 1, ResultText = 'The account already exists';
	ELSE
		INSERT INTO SCAN_Account (UniqueID, accountName, status, displayName) VALUES (UniqueID, accountName, status, displayName);
		SET ResultCode = 0, ResultText = '';
	END IF;
END //
CREATE OR REPLACE PROCEDURE spScan_Account_Read(INOUT ResultCode int, INOUT ResultText varchar(500), IN accountName varchar(255))
BEGIN
	SET ResultCode = 0, ResultText = '';
	SELECT a.AccountID, a.UniqueID, a.accountName, a.status, a.displayName FROM SCAN_Account a WHERE a.accountName = accountName;
END //
CREATE OR REPLACE PROCEDURE spScan_Account_Update(INOUT ResultCode int, INOUT ResultText varchar(500), IN Old_accountName varchar(255), IN accountName varchar(255), IN status int, IN displayName varchar(255))
BEGIN
	DECLARE aid int DEFAULT fnScan_AccountID(accountName);
	IF fnScan_AccountID(Old_accountName) IS NULL THEN
		SET ResultCode = 1, ResultText = 'The account was not found';
	ELSEIF accountName <> Old_accountName AND aid IS NOT NULL THEN
		SET ResultCode = 1, ResultText = 'The account already exists';
	ELSE
		UPDATE SCAN_Account a SET a.accountName = accountName, a.status = status, a.displayName = displayName WHERE a.accountName = Old_accountName;
		SET ResultCode = 0, ResultText = '';
	END IF;
END //
CREATE OR REPLACE PROCEDURE spScan_Account_Delete(INOUT ResultCode int, INOUT ResultText varchar(500), IN accountName varchar(255))
BEGIN
	DELETE a FROM SCAN_Account a WHERE a.accountName = accountName;
	IF ROW_COUNT() = 0 THEN
		SET ResultCode = 1, ResultText = 'The account was not found';
	ELSE
		SET ResultCode = 0, ResultText = '';
	END IF;
END //
CREATE OR REPLACE PROCEDURE spScan_Account_List(INOUT ResultCode int, INOUT ResultText varchar(500))
BEGIN
	SET ResultCode = 0, ResultText = '';
	SELECT a.AccountID, a.UniqueID, a.accountName, a.status, a.displayName FROM SCAN_Account a ORDER BY a.AccountID;
END //

CREATE OR REPLACE PROCEDURE spScan_System_Exists(INOUT ResultCode int, INOUT ResultText varchar(500), IN accountName varchar(255), IN macOrIpAddress varchar(50))
BEGIN
	DECLARE sid int DEFAULT fnScan_SystemID(accountName, macOrIpAddress);
	SET ResultCode = 0, ResultText = '';
	SELECT COUNT(*) FROM SCAN_System s WHERE s.SystemID = sid;
END //
CREATE OR REPLACE PROCEDURE spScan_System_Read(INOUT ResultCode int, INOUT ResultText varchar(500), IN accountName varchar(255), IN macOrIpAddress varchar(50))
BEGIN
	DECLARE sid int DEFAULT fnScan_SystemID(accountName, macOrIpAddress);
	SET ResultCode = 0, ResultText = '';
	SELECT s.SystemID, s.AccountID, s.macAddress, s.IP, s.OS, s.systemName FROM SCAN_System s WHERE s.SystemID = sid;
END //
CREATE OR REPLACE PROCEDURE spScan_System_Post(INOUT ResultCode int, INOUT ResultText varchar(500), IN accountName varchar(255), IN macAddress varchar(50), IN IP varchar(50), IN OS varchar(50), IN systemName varchar(50))
BEGIN
	DECLARE aid int DEFAULT fnScan_AccountID(accountName);
	DECLARE sid int DEFAULT fnScan_SystemID(accountName, IF(macAddress <> '', macAddress, IP));
	IF aid IS NULL THEN
		SET ResultCode = 1, ResultText = 'The account was not found';
	ELSE
		IF sid IS NULL THEN
			INSERT INTO SCAN_System (AccountID, macAddress, IP, OS, systemName) VALUES (aid, macAddress, IP, OS, systemName);
		ELSE
			UPDATE SCAN_System s SET s.macAddress = macAddress, s.IP = IP, s.OS = OS, s.systemName = systemName WHERE s.SystemID = sid;
		END IF;
		SET ResultCode = 0, ResultText = '';
	END IF;
END //
CREATE OR REPLACE PROCEDURE spScan_System_Delete(INOUT ResultCode int, INOUT ResultText varchar(500), IN accountName varchar(255), IN macOrIpAddress varchar(50))
BEGIN
	DECLARE sid int DEFAULT fnScan_SystemID(accountName, macOrIpAddress);
	DELETE s FROM SCAN_System s WHERE s.SystemID = sid;
	IF ROW_COUNT() = 0 THEN
		SET ResultCode = 1, ResultText = 'The system was not found';
	ELSE
		SET ResultCode = 0, ResultText = '';
	END IF;
END //
CREATE OR REPLACE PROCEDURE spScan_System_DeleteAll(INOUT ResultCode int, INOUT ResultText varchar(500), IN accountName varchar(255))
BEGIN
	DECLARE aid int DEFAULT fnScan_AccountID(accountName);
	IF aid IS NULL THEN
		SET ResultCode = 1, ResultText = 'The account was not found';
	ELSE
		DELETE s FROM SCAN_System s WHERE s.AccountID = aid;
		SET ResultCode = 0, ResultText = '';
	END IF;
END //
CREATE OR REPLACE PROCEDURE spScan_System_List(INOUT ResultCode int, INOUT ResultText varchar(500), IN accountName varchar(255))
BEGIN
	DECLARE aid int DEFAULT fnScan_AccountID(accountName);
	SET ResultCode = 0, ResultText = '';
	SELECT s.SystemID, s.AccountID, s.macAddress, s.IP, s.OS, s.systemName FROM SCAN_System s WHERE s.AccountID = aid ORDER BY s.SystemID;
END //
CREATE OR REPLACE PROCEDURE spScan_System_Count(INOUT ResultCode int, INOUT ResultText varchar(500), IN accountName varchar(255))
BEGIN
	DECLARE aid int DEFAULT fnScan_AccountID(accountName);
	SET ResultCode = 0, ResultText = '';
	SELECT COUNT(*) FROM SCAN_System s WHERE s.AccountID = aid;
END //
CREATE OR REPLACE PROCEDURE spScan_System_CountAll(INOUT ResultCode int, INOUT ResultText varchar(500))
BEGIN
	SET ResultCode = 0, ResultText = '';
	SELECT COUNT(*) FROM SCAN_System;
END //

CREATE OR REPLACE PROCEDURE spScan_VulnerabilityResult_Exists(INOUT ResultCode int, INOUT ResultText varchar(500), IN accountName varchar(255), IN macOrIpAddress varchar(50), IN vendorIdentifier varchar(50))
BEGIN
	DECLARE sid int DEFAULT fnScan_SystemID(accountName, macOrIpAddress);
	SET ResultCode = 0, ResultText = '';
	SELECT COUNT(*) FROM SCAN_VulnerabilityResult v WHERE v.SystemID = sid AND v.vendorIdentifier = vendorIdentifier;
END //
CREATE OR REPLACE PROCEDURE spScan_VulnerabilityResult_Read(INOUT ResultCode int, INOUT ResultText varchar(500), IN accountName varchar(255), IN macOrIpAddress varchar(50), IN vendorIdentifier varchar(50))
BEGIN
	DECLARE sid int DEFAULT fnScan_SystemID(accountName, macOrIpAddress);
	SET ResultCode = 0, ResultText = '';
	SELECT v.* FROM SCAN_VulnerabilityResult v WHERE v.SystemID = sid AND v.vendorIdentifier = vendorIdentifier;
END //
CREATE OR REPLACE PROCEDURE spScan_VulnerabilityResult_Post(INOUT ResultCode int, INOUT ResultText varchar(500), IN accountName varchar(255), IN macOrIpAddress varchar(50), IN vendorIdentifier varchar(50),
	IN vulnerabilityStatus int, IN vulnerabilityName varchar(255), IN vulnerabilityCategory varchar(50), IN vulnerabilityType varchar(50), IN vulnerabilityRiskIdentifier varchar(50),
	IN vulnerabilityInfo varchar(2000), IN vulnerabilityDescription mediumtext, IN vulnerabilitySolution mediumtext, IN vulnerabilityAdvisory varchar(50),
	IN cveID varchar(25), IN iavaID varchar(25), IN acertID varchar(25), IN afcertID varchar(25), IN navcirtID varchar(25))
BEGIN
	DECLARE sid int DEFAULT fnScan_SystemID(accountName, macOrIpAddress);
	IF sid IS NULL THEN
		SET ResultCode = 1, ResultText = 'The system was not found';
	ELSE
		DELETE v FROM SCAN_VulnerabilityResult v WHERE v.SystemID = sid AND v.vendorIdentifier = vendorIdentifier;
		INSERT INTO SCAN_VulnerabilityResult (SystemID, vendorIdentifier, vulnerabilityStatus, vulnerabilityName, vulnerabilityCategory, vulnerabilityType,
			vulnerabilityRiskIdentifier, vulnerabilityInfo, vulnerabilityDescription, vulnerabilitySolution, vulnerabilityAdvisory, cveID, iavaID, acertID, afcertID, navcirtID)
		VALUES (sid, vendorIdentifier, vulnerabilityStatus, vulnerabilityName, vulnerabilityCategory, vulnerabilityType,
			vulnerabilityRiskIdentifier, vulnerabilityInfo, vulnerabilityDescription, vulnerabilitySolution, vulnerabilityAdvisory, cveID, iavaID, acertID, afcertID, navcirtID);
		SET ResultCode = 0, ResultText = '';
	END IF;
END //
CREATE OR REPLACE PROCEDURE spScan_VulnerabilityResult_Delete(INOUT ResultCode int, INOUT ResultText varchar(500), IN accountName varchar(255), IN macOrIpAddress varchar(50), IN vendorIdentifier varchar(50))
BEGIN
	DECLARE sid int DEFAULT fnScan_SystemID(accountName, macOrIpAddress);
	DELETE v FROM SCAN_VulnerabilityResult v WHERE v.SystemID = sid AND v.vendorIdentifier = vendorIdentifier;
	IF ROW_COUNT() = 0 THEN
		SET ResultCode = 1, ResultText = 'The vulnerability was not found';
	ELSE
		SET ResultCode = 0, ResultText = '';
	END IF;
END //
CREATE OR REPLACE PROCEDURE spScan_VulnerabilityResult_DeleteAll(INOUT ResultCode int, INOUT ResultText varchar(500), IN accountName varchar(255), IN macOrIpAddress varchar(50))
BEGIN
	DECLARE sid int DEFAULT fnScan_SystemID(accountName, macOrIpAddress);
	IF sid IS NULL THEN
		SET ResultCode = 1, ResultText = 'The system was not found';
	ELSE
		DELETE v FROM SCAN_VulnerabilityResult v WHERE v.SystemID = sid;
		SET ResultCode = 0, ResultText = '';
	END IF;
END //
CREATE OR REPLACE PROCEDURE spScan_VulnerabilityResult_List(INOUT ResultCode int, INOUT ResultText varchar(500), IN accountName varchar(255), IN macOrIpAddress varchar(50))
BEGIN
	DECLARE sid int DEFAULT fnScan_SystemID(accountName, macOrIpAddress);
	SET ResultCode = 0, ResultText = '';
	SELECT v.* FROM SCAN_VulnerabilityResult v WHERE v.SystemID = sid ORDER BY v.VulnerabilityResultID;
END //
CREATE OR REPLACE PROCEDURE spScan_VulnerabilityResult_Count(INOUT ResultCode int, INOUT ResultText varchar(500), IN accountName varchar(255), IN macOrIpAddress varchar(50))
BEGIN
	DECLARE sid int DEFAULT fnScan_SystemID(accountName, macOrIpAddress);
	SET ResultCode = 0, ResultText = '';
	SELECT COUNT(*) FROM SCAN_VulnerabilityResult v WHERE v.SystemID = sid;
END //
CREATE OR REPLACE PROCEDURE spScan_VulnerabilityResult_CountAll(INOUT ResultCode int, INOUT ResultText varchar(500), IN accountName varchar(255))
BEGIN
	DECLARE aid int DEFAULT fnScan_AccountID(accountName);
	SET ResultCode = 0, ResultText = '';
	SELECT COUNT(*) FROM SCAN_VulnerabilityResult v JOIN SCAN_System s ON s.SystemID = v.SystemID WHERE s.AccountID = aid;
END //
DELIMITER ;
