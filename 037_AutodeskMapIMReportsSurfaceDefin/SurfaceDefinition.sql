-- Tables of the polygon/line definition in a document's database (SQLite).
-- A configuration names a polygon or line string class (F_CLASS_ID of TB_DICTIONARY) and the point
-- classes whose features mark its vertices (their ids, separated by commas).
CREATE TABLE IF NOT EXISTS TB_SURFACE_CONFIG (NAME TEXT PRIMARY KEY, F_CLASS_ID INTEGER NOT NULL, POINT_F_CLASS_IDS TEXT);
-- The vertex definitions: one row per vertex of a feature, numbered along its geometry, with the
-- point feature found on the vertex.
CREATE TABLE IF NOT EXISTS TB_SURFACE_DEF (ID INTEGER PRIMARY KEY, FID_SURFACE INTEGER NOT NULL, SEQUENCE INTEGER NOT NULL,
  X REAL, Y REAL, FID_POINT INTEGER, F_CLASS_ID_POINT INTEGER);
-- The report the dialog offers, filtered by FID_SURFACE.
CREATE TABLE IF NOT EXISTS TB_RPT_REPORT (ID INTEGER PRIMARY KEY, NAME TEXT UNIQUE, CAPTION TEXT, CATEGORY TEXT, MODULNAME TEXT);
INSERT OR IGNORE INTO TB_RPT_REPORT (NAME, CAPTION, CATEGORY) VALUES ('SurfaceDefinition', 'Polygon/Line Definition', 'SURFACE_DEFINITION');
