-- 012 LorviVio: chart definitions (Graph_*), their procedures, and the group-access check.
-- Re-runnable on its own: source stubs/SqlServer/service.sh; sqlserver_sql PLUS < db/012_LorviVio.sql

DROP TABLE IF EXISTS Graph_TextLine, Graph_TextLines, Graph_Slices, Graph_Pies, Graph_Lines, Graph_Rects,
	Graph_Columns, Graph_Graphs, Graph_Fonts, Graph_SampleData, US_ContactGroups;

CREATE TABLE Graph_Graphs (
	gid INT AUTO_INCREMENT PRIMARY KEY,
	`name` VARCHAR(100) NOT NULL UNIQUE,
	type TINYINT UNSIGNED NOT NULL DEFAULT 1,
	width INT NOT NULL DEFAULT 392,
	height INT NOT NULL DEFAULT 256,
	back_color INT NOT NULL DEFAULT -1,
	sproc VARCHAR(128) NOT NULL DEFAULT '',
	sproc_test_params VARCHAR(1000) NOT NULL DEFAULT '',
	`comment` VARCHAR(1000) NOT NULL DEFAULT ''
);

CREATE TABLE Graph_Columns (
	cid INT AUTO_INCREMENT PRIMARY KEY,
	gid INT NOT NULL REFERENCES Graph_Graphs (gid) ON DELETE CASCADE,
	col_name VARCHAR(128) NOT NULL,
	ident INT NOT NULL,
	test_data VARCHAR(255) NOT NULL DEFAULT ''
);

CREATE TABLE Graph_Rects (
	rid INT AUTO_INCREMENT PRIMARY KEY,
	gid INT NOT NULL REFERENCES Graph_Graphs (gid) ON DELETE CASCADE,
	ordinal INT NOT NULL,
	x0 INT NOT NULL, y0 INT NOT NULL, width INT NOT NULL, height INT NOT NULL,
	align TINYINT UNSIGNED NOT NULL DEFAULT 0, valign TINYINT UNSIGNED NOT NULL DEFAULT 0,
	fill_color INT NOT NULL, border_color INT NOT NULL, border_width INT NOT NULL DEFAULT 1,
	`description` VARCHAR(255) NOT NULL DEFAULT ''
);

CREATE TABLE Graph_Lines (
	lid INT AUTO_INCREMENT PRIMARY KEY,
	gid INT NOT NULL REFERENCES Graph_Graphs (gid) ON DELETE CASCADE,
	x0 INT NOT NULL, y0 INT NOT NULL, x1 INT NOT NULL, y1 INT NOT NULL,
	dx INT NOT NULL DEFAULT 0, dy INT NOT NULL DEFAULT 0, `repeat` INT NOT NULL DEFAULT 1,
	color INT NOT NULL, width INT NOT NULL DEFAULT 1,
	`description` VARCHAR(255) NOT NULL DEFAULT ''
);

CREATE TABLE Graph_Pies (
	gid INT PRIMARY KEY REFERENCES Graph_Graphs (gid) ON DELETE CASCADE,
	x0 INT NOT NULL, y0 INT NOT NULL, x_radius INT NOT NULL, y_radius INT NOT NULL,
	depth INT NOT NULL DEFAULT 0, explode INT NOT NULL DEFAULT 0, empty_color INT NOT NULL
);

-- ordinal = the ident of the slice's Graph_Columns row.
CREATE TABLE Graph_Slices (
	sid INT AUTO_INCREMENT PRIMARY KEY,
	gid INT NOT NULL REFERENCES Graph_Graphs (gid) ON DELETE CASCADE,
	ordinal INT NOT NULL,
	explode INT NOT NULL DEFAULT 0,
	color INT NOT NULL
);

-- A caption belongs to a graph (gid) or to a slice (sid); its text per language is in Graph_TextLine.
CREATE TABLE Graph_TextLines (
	tid INT AUTO_INCREMENT PRIMARY KEY,
	gid INT NULL REFERENCES Graph_Graphs (gid) ON DELETE CASCADE,
	sid INT NULL REFERENCES Graph_Slices (sid) ON DELETE CASCADE,
	`description` VARCHAR(255) NOT NULL DEFAULT ''
);

CREATE TABLE Graph_TextLine (
	tid INT NOT NULL REFERENCES Graph_TextLines (tid) ON DELETE CASCADE,
	Language_ID INT NOT NULL,
	fid INT NOT NULL,
	x0 INT NOT NULL DEFAULT 0, y0 INT NOT NULL DEFAULT 0,
	align TINYINT UNSIGNED NOT NULL DEFAULT 0, valign TINYINT UNSIGNED NOT NULL DEFAULT 0,
	`text` VARCHAR(1000) NOT NULL DEFAULT '',
	PRIMARY KEY (tid, Language_ID)
);

CREATE TABLE Graph_Fonts (
	fid INT AUTO_INCREMENT PRIMARY KEY,
	style_name VARCHAR(100) NOT NULL UNIQUE,
	font_name VARCHAR(100) NOT NULL,
	points FLOAT NOT NULL,
	color INT NOT NULL,
	bold BOOLEAN NOT NULL DEFAULT 0, italic BOOLEAN NOT NULL DEFAULT 0,
	underline BOOLEAN NOT NULL DEFAULT 0, strikeout BOOLEAN NOT NULL DEFAULT 0
);

-- Which computer groups a contact may see (spUS_CheckComputerAccess).
CREATE TABLE US_ContactGroups (
	Contact_ID VARCHAR(36) NOT NULL,
	Group_ID INT NOT NULL,
	PRIMARY KEY (Contact_ID, Group_ID)
);

DELIMITER //

-- Read: used to load and render a chart

CREATE OR REPLACE PROCEDURE spGraph_GetGraphByName(IN `name` VARCHAR(100))
BEGIN
	SELECT g.gid, g.type, g.width, g.height, g.back_color, g.sproc, g.sproc_test_params, g.`comment`
		FROM Graph_Graphs g WHERE g.`name` = `name`;
END //

CREATE OR REPLACE PROCEDURE spGraph_GetColumnsByGraphId(IN id INT)
BEGIN
	SELECT c.cid, c.col_name, c.ident, c.test_data FROM Graph_Columns c WHERE c.gid = id ORDER BY c.ident, c.cid;
END //

CREATE OR REPLACE PROCEDURE spGraph_GetTextLinesByGraphId(IN id INT, IN LCID VARCHAR(50))
BEGIN
	SELECT t.tid, t.`description`, l.Language_ID, l.fid, l.x0, l.y0, l.align, l.valign, l.`text`
		FROM Graph_TextLines t JOIN Graph_TextLine l ON l.tid = t.tid
		WHERE t.gid = id AND l.Language_ID = LCID ORDER BY t.tid;
END //

CREATE OR REPLACE PROCEDURE spGraph_GetTextLinesBySliceId(IN id INT, IN LCID VARCHAR(50))
BEGIN
	SELECT t.tid, t.`description`, l.Language_ID, l.fid, l.x0, l.y0, l.align, l.valign, l.`text`
		FROM Graph_TextLines t JOIN Graph_TextLine l ON l.tid = t.tid
		WHERE t.sid = id AND l.Language_ID = LCID ORDER BY t.tid;
END //

CREATE OR REPLACE PROCEDURE spGraph_GetFontStyleById(IN id INT)
BEGIN
	SELECT f.fid, f.style_name, f.font_name, f.points, f.color, f.bold, f.italic, f.underline, f.strikeout
		FROM Graph_Fonts f WHERE f.fid = id;
END //

CREATE OR REPLACE PROCEDURE spGraph_GetFontStyleByName(IN style_name VARCHAR(100))
BEGIN
	SELECT f.fid, f.style_name, f.font_name, f.points, f.color, f.bold, f.italic, f.underline, f.strikeout
		FROM Graph_Fonts f WHERE f.style_name = style_name;
END //

CREATE OR REPLACE PROCEDURE spGraph_GetRectsByGraphId(IN id INT)
BEGIN
	SELECT r.rid, r.ordinal, r.x0, r.y0, r.width, r.height, r.align, r.valign, r.fill_color, r.border_color,
		r.border_width, r.`description` FROM Graph_Rects r WHERE r.gid = id ORDER BY r.ordinal;
END //

CREATE OR REPLACE PROCEDURE spGraph_GetLinesByGraphId(IN id INT)
BEGIN
	SELECT l.lid, l.x0, l.y0, l.x1, l.y1, l.dx, l.dy, l.`repeat`, l.color, l.width, l.`description`
		FROM Graph_Lines l WHERE l.gid = id ORDER BY l.lid;
END //

CREATE OR REPLACE PROCEDURE spGraph_GetPieChartById(IN id INT)
BEGIN
	SELECT p.depth, p.explode, p.empty_color, p.x0, p.y0, p.x_radius, p.y_radius FROM Graph_Pies p WHERE p.gid = id;
END //

CREATE OR REPLACE PROCEDURE spGraph_GetSlicesByGraphId(IN id INT)
BEGIN
	SELECT s.sid, s.ordinal, s.explode, s.color FROM Graph_Slices s WHERE s.gid = id ORDER BY s.ordinal;
END //

-- Write: id 0 inserts, otherwise the row with that id is updated; result = the row's id (0 = not saved)

CREATE OR REPLACE PROCEDURE spGraph_SaveGraph(IN id INT, IN `name` VARCHAR(100), IN type INT, IN width INT,
	IN height INT, IN back_color INT, IN sproc VARCHAR(128), IN sproc_test_params VARCHAR(1000),
	IN `comment` VARCHAR(1000), OUT result INT)
BEGIN
	IF IFNULL(id, 0) = 0 THEN
		INSERT INTO Graph_Graphs (`name`, type, width, height, back_color, sproc, sproc_test_params, `comment`)
			VALUES (`name`, type, width, height, back_color, IFNULL(sproc, ''), IFNULL(sproc_test_params, ''),
				IFNULL(`comment`, ''));
		SET result = LAST_INSERT_ID();
	ELSE
		UPDATE Graph_Graphs g SET g.`name` = `name`, g.type = type, g.width = width, g.height = height,
			g.back_color = back_color, g.sproc = IFNULL(sproc, ''), g.sproc_test_params = IFNULL(sproc_test_params, ''),
			g.`comment` = IFNULL(`comment`, '') WHERE g.gid = id;
		SET result = IFNULL((SELECT g.gid FROM Graph_Graphs g WHERE g.gid = id), 0);
	END IF;
END //

CREATE OR REPLACE PROCEDURE spGraph_SaveColumn(IN id INT, IN gid INT, IN col_name VARCHAR(128), IN ident INT,
	IN test_data VARCHAR(255), OUT result INT)
BEGIN
	IF IFNULL(id, 0) = 0 THEN
		INSERT INTO Graph_Columns (gid, col_name, ident, test_data) VALUES (gid, col_name, ident, IFNULL(test_data, ''));
		SET result = LAST_INSERT_ID();
	ELSE
		UPDATE Graph_Columns c SET c.gid = gid, c.col_name = col_name, c.ident = ident,
			c.test_data = IFNULL(test_data, '') WHERE c.cid = id;
		SET result = IFNULL((SELECT c.cid FROM Graph_Columns c WHERE c.cid = id), 0);
	END IF;
END //

CREATE OR REPLACE PROCEDURE spGraph_SaveRect(IN id INT, IN gid INT, IN ordinal INT, IN x0 INT, IN y0 INT,
	IN width INT, IN height INT, IN align INT, IN valign INT, IN fill_color INT, IN border_color INT,
	IN border_width INT, IN `description` VARCHAR(255), OUT result INT)
BEGIN
	IF IFNULL(id, 0) = 0 THEN
		INSERT INTO Graph_Rects (gid, ordinal, x0, y0, width, height, align, valign, fill_color, border_color,
			border_width, `description`) VALUES (gid, ordinal, x0, y0, width, height, align, valign, fill_color,
			border_color, border_width, IFNULL(`description`, ''));
		SET result = LAST_INSERT_ID();
	ELSE
		UPDATE Graph_Rects r SET r.gid = gid, r.ordinal = ordinal, r.x0 = x0, r.y0 = y0, r.width = width,
			r.height = height, r.align = align, r.valign = valign, r.fill_color = fill_color,
			r.border_color = border_color, r.border_width = border_width, r.`description` = IFNULL(`description`, '')
			WHERE r.rid = id;
		SET result = IFNULL((SELECT r.rid FROM Graph_Rects r WHERE r.rid = id), 0);
	END IF;
END //

CREATE OR REPLACE PROCEDURE spGraph_DeleteRectById(IN id INT)
BEGIN
	DELETE FROM Graph_Rects WHERE rid = id;
END //

CREATE OR REPLACE PROCEDURE spGraph_SaveLine(IN id INT, IN gid INT, IN x0 INT, IN y0 INT, IN x1 INT, IN y1 INT,
	IN dx INT, IN dy INT, IN `repeat` INT, IN color INT, IN width INT, IN `description` VARCHAR(255), OUT result INT)
BEGIN
	IF IFNULL(id, 0) = 0 THEN
		INSERT INTO Graph_Lines (gid, x0, y0, x1, y1, dx, dy, `repeat`, color, width, `description`)
			VALUES (gid, x0, y0, x1, y1, dx, dy, `repeat`, color, width, IFNULL(`description`, ''));
		SET result = LAST_INSERT_ID();
	ELSE
		UPDATE Graph_Lines l SET l.gid = gid, l.x0 = x0, l.y0 = y0, l.x1 = x1, l.y1 = y1, l.dx = dx, l.dy = dy,
			l.`repeat` = `repeat`, l.color = color, l.width = width, l.`description` = IFNULL(`description`, '')
			WHERE l.lid = id;
		SET result = IFNULL((SELECT l.lid FROM Graph_Lines l WHERE l.lid = id), 0);
	END IF;
END //

CREATE OR REPLACE PROCEDURE spGraph_DeleteLineById(IN id INT)
BEGIN
	DELETE FROM Graph_Lines WHERE lid = id;
END //

-- id = the graph's gid; one pie per graph.
CREATE OR REPLACE PROCEDURE spGraph_SavePieChart(IN id INT, IN x0 INT, IN y0 INT, IN x_radius INT, IN y_radius INT,
	IN depth INT, IN explode INT, IN empty_color INT)
BEGIN
	INSERT INTO Graph_Pies (gid, x0, y0, x_radius, y_radius, depth, explode, empty_color)
		VALUES (id, x0, y0, x_radius, y_radius, depth, explode, empty_color)
		ON DUPLICATE KEY UPDATE x0 = VALUES(x0), y0 = VALUES(y0), x_radius = VALUES(x_radius),
			y_radius = VALUES(y_radius), depth = VALUES(depth), explode = VALUES(explode),
			empty_color = VALUES(empty_color);
END //

CREATE OR REPLACE PROCEDURE spGraph_SaveSlice(IN id INT, IN gid INT, IN ordinal INT, IN explode INT, IN color INT,
	OUT result INT)
BEGIN
	IF IFNULL(id, 0) = 0 THEN
		INSERT INTO Graph_Slices (gid, ordinal, explode, color) VALUES (gid, ordinal, explode, color);
		SET result = LAST_INSERT_ID();
	ELSE
		UPDATE Graph_Slices s SET s.gid = gid, s.ordinal = ordinal, s.explode = explode, s.color = color
			WHERE s.sid = id;
		SET result = IFNULL((SELECT s.sid FROM Graph_Slices s WHERE s.sid = id), 0);
	END IF;
END //

CREATE OR REPLACE PROCEDURE spGraph_SaveGraphText(IN id INT, IN gid INT, IN `description` VARCHAR(255), OUT result INT)
BEGIN
	IF IFNULL(id, 0) = 0 THEN
		INSERT INTO Graph_TextLines (gid, sid, `description`) VALUES (gid, NULL, IFNULL(`description`, ''));
		SET result = LAST_INSERT_ID();
	ELSE
		UPDATE Graph_TextLines t SET t.gid = gid, t.sid = NULL, t.`description` = IFNULL(`description`, '')
			WHERE t.tid = id;
		SET result = IFNULL((SELECT t.tid FROM Graph_TextLines t WHERE t.tid = id), 0);
	END IF;
END //

CREATE OR REPLACE PROCEDURE spGraph_SaveSliceText(IN id INT, IN sid INT, IN `description` VARCHAR(255), OUT result INT)
BEGIN
	IF IFNULL(id, 0) = 0 THEN
		INSERT INTO Graph_TextLines (gid, sid, `description`) VALUES (NULL, sid, IFNULL(`description`, ''));
		SET result = LAST_INSERT_ID();
	ELSE
		UPDATE Graph_TextLines t SET t.gid = NULL, t.sid = sid, t.`description` = IFNULL(`description`, '')
			WHERE t.tid = id;
		SET result = IFNULL((SELECT t.tid FROM Graph_TextLines t WHERE t.tid = id), 0);
	END IF;
END //

CREATE OR REPLACE PROCEDURE spGraph_SaveText(IN tid INT, IN Language_ID INT, IN fid INT, IN x0 INT, IN y0 INT,
	IN align INT, IN valign INT, IN `text` VARCHAR(1000))
BEGIN
	INSERT INTO Graph_TextLine (tid, Language_ID, fid, x0, y0, align, valign, `text`)
		VALUES (tid, Language_ID, fid, x0, y0, align, valign, IFNULL(`text`, ''))
		ON DUPLICATE KEY UPDATE fid = VALUES(fid), x0 = VALUES(x0), y0 = VALUES(y0), align = VALUES(align),
			valign = VALUES(valign), `text` = VALUES(`text`);
END //

CREATE OR REPLACE PROCEDURE spGraph_DeleteTextById(IN id INT)
BEGIN
	DELETE FROM Graph_TextLine WHERE tid = id;
	DELETE FROM Graph_TextLines WHERE tid = id;
END //

CREATE OR REPLACE PROCEDURE spGraph_SaveFont(IN id INT, IN style_name VARCHAR(100), IN font_name VARCHAR(100),
	IN points FLOAT, IN color INT, IN bold BOOLEAN, IN italic BOOLEAN, IN underline BOOLEAN, IN strikeout BOOLEAN,
	OUT result INT)
BEGIN
	IF IFNULL(id, 0) = 0 THEN
		INSERT INTO Graph_Fonts (style_name, font_name, points, color, bold, italic, underline, strikeout)
			VALUES (style_name, font_name, points, color, bold, italic, underline, strikeout);
		SET result = LAST_INSERT_ID();
	ELSE
		UPDATE Graph_Fonts f SET f.style_name = style_name, f.font_name = font_name, f.points = points,
			f.color = color, f.bold = bold, f.italic = italic, f.underline = underline, f.strikeout = strikeout
			WHERE f.fid = id;
		SET result = IFNULL((SELECT f.fid FROM Graph_Fonts f WHERE f.fid = id), 0);
	END IF;
END //

-- 1 when the contact may see the computer group, else 0.
CREATE OR REPLACE PROCEDURE spUS_CheckComputerAccess(IN Contact_ID VARCHAR(36), IN Group_ID INT)
BEGIN
	SELECT COUNT(*) AS Access FROM US_ContactGroups c WHERE c.Contact_ID = Contact_ID AND c.Group_ID = Group_ID;
END //

-- Data procedure of the sample chart: one row, one column per Graph_Columns.col_name.
CREATE OR REPLACE PROCEDURE spGraph_SampleData(IN GroupID INT)
BEGIN
	SELECT d.GroupName, d.Done + d.Pending + d.Failed AS Total, d.Done, d.Pending, d.Failed
		FROM Graph_SampleData d WHERE d.GroupID = GroupID;
END //

DELIMITER ;

CREATE TABLE Graph_SampleData (
	GroupID INT PRIMARY KEY,
	GroupName VARCHAR(100) NOT NULL,
	Done INT NOT NULL, Pending INT NOT NULL, Failed INT NOT NULL
);
INSERT INTO Graph_SampleData VALUES (1, 'Servers', 42, 13, 5), (2, 'Empty group', 0, 0, 0);

-- Sample chart 'Deployment Status' (fonts, columns, frame, rule, pie, slices, captions).
INSERT INTO Graph_Fonts (fid, style_name, font_name, points, color, bold) VALUES
	(1, 'Label', 'DejaVu Sans', 8, -16777216, 0),
	(2, 'Title', 'DejaVu Sans', 11, -12156236, 1);
INSERT INTO Graph_Graphs (gid, `name`, type, width, height, back_color, sproc, sproc_test_params, `comment`)
	VALUES (1, 'Deployment Status', 1, 392, 256, -16, 'spGraph_SampleData', '@GroupID=1', 'Sample chart');
INSERT INTO Graph_Columns (gid, col_name, ident, test_data) VALUES
	(1, 'Total', 0, '100'), (1, 'Done', 1, '50'), (1, 'Pending', 2, '30'), (1, 'Failed', 3, '20'),
	(1, 'GroupName', 99, 'Test group');
INSERT INTO Graph_Rects (gid, ordinal, x0, y0, width, height, align, valign, fill_color, border_color, border_width, `description`)
	VALUES (1, 1, 2, 2, 387, 251, 1, 1, 16777215, -8355712, 1, 'Frame');
INSERT INTO Graph_Lines (gid, x0, y0, x1, y1, dx, dy, `repeat`, color, width, `description`)
	VALUES (1, 40, 30, 352, 30, 0, 3, 2, -12156236, 1, 'Rule under the title');
INSERT INTO Graph_Pies (gid, x0, y0, x_radius, y_radius, depth, explode, empty_color)
	VALUES (1, 196, 140, 72, 46, 12, 0, -2894893);
INSERT INTO Graph_Slices (sid, gid, ordinal, explode, color) VALUES
	(1, 1, 1, 0, -13726889), (2, 1, 2, 0, -16091), (3, 1, 3, 10, -5103070);
INSERT INTO Graph_TextLines (tid, gid, sid, `description`) VALUES
	(1, 1, NULL, 'Title'), (2, NULL, 1, 'Done'), (3, NULL, 2, 'Pending'), (4, NULL, 3, 'Failed');
INSERT INTO Graph_TextLine (tid, Language_ID, fid, x0, y0, align, valign, `text`) VALUES
	(1, 1033, 2, 196, 8, 2, 1, '\\^GroupName;: \\fTotal; computers'),
	(2, 1033, 1, 0, 0, 0, 0, 'Done \\1\\n(\\%0%)'),
	(3, 1033, 1, 0, 0, 0, 0, 'Pending \\1\\n(\\%0%)'),
	(4, 1033, 1, 0, 0, 0, 0, 'Failed \\1\\n(\\%0%)');
