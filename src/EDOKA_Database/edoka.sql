-- The EDOKA document database on MariaDB: templates, documents and their values.
CREATE TABLE IF NOT EXISTS vorlage (
  nr INT AUTO_INCREMENT PRIMARY KEY,
  bezeichnung VARCHAR(255),
  applikationstyp VARCHAR(20) NOT NULL,
  vorlage LONGTEXT NOT NULL
);

CREATE TABLE IF NOT EXISTS dokument (
  dokumentid INT AUTO_INCREMENT PRIMARY KEY,
  vorlagenr INT NOT NULL,
  partnernr VARCHAR(50),
  doktype VARCHAR(10),
  dokument LONGTEXT
);

CREATE TABLE IF NOT EXISTS dokumentwert (
  nr INT AUTO_INCREMENT PRIMARY KEY,
  dokumentid INT NOT NULL,
  beginntextmarke VARCHAR(255) NOT NULL DEFAULT '',
  endetextmarke VARCHAR(255) NOT NULL DEFAULT '',
  feldname VARCHAR(255) NOT NULL DEFAULT '',
  xvalue TEXT
);

-- The values of one document in their order; the library passes 0 as p_fnkt.
CREATE OR REPLACE PROCEDURE sp_dokumentwerte(IN p_dokumentid VARCHAR(50), IN p_fnkt INT)
  SELECT w.beginntextmarke, w.endetextmarke, w.feldname, w.xvalue FROM dokumentwert w
  WHERE w.dokumentid = p_dokumentid ORDER BY w.nr;
