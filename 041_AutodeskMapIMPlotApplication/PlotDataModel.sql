-- The plot data model in a document's database (SQLite): the plot and map place holder classes, listed in the
-- meta table, which the plot fly-in needs to start (their rows are kept in the plot library in memory).
CREATE TABLE IF NOT EXISTS TB_DICTIONARY (ID INTEGER PRIMARY KEY, NAME TEXT, F_CLASS_TYPE TEXT, TOPIC_NAME TEXT, TOPIC_CAPTION TEXT);
INSERT INTO TB_DICTIONARY (NAME, F_CLASS_TYPE, TOPIC_NAME, TOPIC_CAPTION) VALUES ('PLT_PLOT', 'Area', 'PLOT', 'Plot'), ('PLT_PLOT_MAP', 'Area', 'PLOT', 'Plot');
CREATE TABLE IF NOT EXISTS PLT_PLOT (FID INTEGER PRIMARY KEY, GEOM GEOMETRY);
CREATE TABLE IF NOT EXISTS PLT_PLOT_MAP (FID INTEGER PRIMARY KEY, GEOM GEOMETRY);
