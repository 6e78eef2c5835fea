/*
 * Supplies the fixtures for the search control tests. These are a plug-in class for the plug-in
 * entries and a SQLite document database of streets and parcels, plus the position finder table
 * that configures each search. They also include a SearchUser that works the control's widgets and
 * answers the modal dialogs they open, and a helper that reduces a geometry to its bounding box.
 * SearchDatabase.Start makes the framework application and its documents; the tests then build the
 * control on a document's connection and drive it only through SearchUser.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Map.IM.Data;
using static Autodesk.Map.IM.Data.Provider.ConnectionIdentifier;
using Autodesk.Map.IM.FeatureSearch;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.Sys;
using Document = Autodesk.Map.IM.Forms.Document;
using FrameworkApplication = Autodesk.Map.IM.Forms.Application;

namespace Tests.FeatureSearch
{
    /// <summary>The plug-in search of entry "Coordinates": the first two inputs are the point's X and Y.</summary>
    public class CoordinatePlugIn : IPlugIn
    {
        /// <summary>
        /// Entry 3 names this class by assembly, namespace and class. double.Parse reads the first
        /// two inputs with the current culture, so a non-numeric input throws FormatException.
        /// </summary>
        public Geometry GetGeometry(string[] parameters)
        {
            return new Point(double.Parse(parameters[0]), double.Parse(parameters[1]));
        }
    }

    /// <summary>Named by entry "Not a plug-in": a class that does not implement IPlugIn.</summary>
    public class NotAPlugIn
    {
    }

    internal static class SearchDatabase
    {
        private const string Schema = @"
CREATE TABLE STREET (ID INTEGER PRIMARY KEY, NAME TEXT, GEOM GEOMETRY);
INSERT INTO STREET VALUES (1, 'Main', 'LINESTRING (0 0, 40 0)'), (2, 'Hill', 'LINESTRING (100 100, 100 300)');
CREATE TABLE PARCEL (FID INTEGER PRIMARY KEY, STREET TEXT, NUMBER TEXT, GEOM GEOMETRY);
INSERT INTO PARCEL VALUES (1, 'Main', '1', 'POINT (10 20)'), (2, 'Main', '2', 'POLYGON ((0 0, 4 0, 4 2, 0 2, 0 0))'), (3, 'Hill', '7', 'POINT (100 200)');
CREATE TABLE TB_POSITION_FINDER (ID INTEGER PRIMARY KEY, NAME, GUI_TYPE, TABLE_NAME, PRIMARY_KEY_COLUMN, GEOMETRY_COLUMN,
  INPUT_COLUMN1, INPUT_COLUMN2, STATEMENT1, STATEMENT2, GEOMETRY_STATEMENT1, GEOMETRY_STATEMENT2, STATEMENT_TITLE1, STATEMENT_TITLE2,
  INPUT_TYPE1, INPUT_TYPE2, NOT_FOUND_MSG1, ASSEMBLY_NAME, NAMESPACE, CLASS_NAME);
INSERT INTO TB_POSITION_FINDER (ID, NAME, GUI_TYPE, TABLE_NAME, PRIMARY_KEY_COLUMN, GEOMETRY_COLUMN, INPUT_COLUMN1, INPUT_COLUMN2, STATEMENT_TITLE1, STATEMENT_TITLE2)
  VALUES (1, 'Parcel', 'FlatSearch', 'PARCEL', 'FID', 'GEOM', 'STREET', 'NUMBER', 'Street', 'Number'),
         (5, 'No table', 'FlatSearch', 'NO_SUCH_TABLE', 'FID', 'GEOM', 'STREET', NULL, 'Street', NULL),
         (6, 'Wrong key', 'FlatSearch', 'PARCEL', 'NUMBER', 'GEOM', 'STREET', NULL, 'Street', NULL);
INSERT INTO TB_POSITION_FINDER (ID, NAME, GUI_TYPE, STATEMENT1, STATEMENT2, GEOMETRY_STATEMENT1, GEOMETRY_STATEMENT2, STATEMENT_TITLE1, STATEMENT_TITLE2, INPUT_TYPE1, INPUT_TYPE2)
  VALUES (2, 'Address', 'Sequential', 'SELECT ID, NAME FROM STREET ORDER BY NAME',
          'SELECT P.FID, P.NUMBER FROM PARCEL P JOIN STREET S ON S.NAME = P.STREET WHERE S.ID = @P1 ORDER BY P.NUMBER',
          'SELECT GEOM FROM STREET WHERE ID = @P1', 'SELECT GEOM FROM PARCEL WHERE FID = @P2', 'Street', 'Number', 'ComboBox', 'ComboBox'),
         (4, 'Address by name', 'Sequential', 'SELECT ID, NAME FROM STREET WHERE NAME LIKE @P1',
          'SELECT P.FID, P.NUMBER FROM PARCEL P JOIN STREET S ON S.NAME = P.STREET WHERE S.ID = @P1 ORDER BY P.NUMBER',
          'SELECT GEOM FROM STREET WHERE ID = @P1', 'SELECT GEOM FROM PARCEL WHERE FID = @P2', 'Street', 'Number', 'TextBox', 'ComboBox'),
         (11, 'Address typed', 'Sequential', 'SELECT ID, NAME FROM STREET WHERE NAME LIKE @P1', 'SELECT FID, NUMBER FROM PARCEL WHERE NUMBER LIKE @P2',
          'SELECT GEOM FROM STREET WHERE ID = @P1', 'SELECT GEOM FROM PARCEL WHERE FID = @P2', 'Street', 'Number', 'TextBox', 'TextBox'),
         (7, 'Broken', 'Sequential', 'SELECT ID, NAME FROM NO_SUCH_TABLE', NULL, NULL, NULL, 'Street', NULL, 'ComboBox', NULL);
INSERT INTO TB_POSITION_FINDER (ID, NAME, GUI_TYPE, STATEMENT_TITLE1, STATEMENT_TITLE2, ASSEMBLY_NAME, NAMESPACE, CLASS_NAME)
  VALUES (3, 'Coordinates', 'PlugIn', 'X', 'Y', 'Tests.dll', 'Tests.FeatureSearch', 'CoordinatePlugIn'),
         (8, 'No assembly', 'PlugIn', 'X', 'Y', 'Missing.dll', 'Tests.FeatureSearch', 'CoordinatePlugIn'),
         (9, 'No class', 'PlugIn', 'X', 'Y', 'Tests.dll', 'Tests.FeatureSearch', 'MissingPlugIn'),
         (10, 'Not a plug-in', 'PlugIn', 'X', 'Y', 'Tests.dll', 'Tests.FeatureSearch', 'NotAPlugIn');";

        /// <summary>Makes a document database with streets, parcels and the position finder's entries.</summary>
        public static string Create()
        {
            // A GUID in "N" format, 32 hex digits without hyphens, gives each call its own file,
            // so every test gets an untouched database.
            string file = Path.Combine(Path.GetTempPath(), "pf" + Guid.NewGuid().ToString("N") + ".sqlite");
            using (var connection = new TBConnection(new SQLite { FileName = file }))
            {
                connection.Open();
                using (IDbCommand command = connection.CreateCommand())
                {
                    // The whole script runs as one command, so every table and row exists before
                    // the connection is closed and the file name is returned.
                    command.CommandText = Schema;
                    command.ExecuteNonQuery();
                }
            }
            return file;
        }

        /// <summary>Starts an application with no plug-ins and opens one new database per name as its documents; the last one is active.</summary>
        public static FrameworkApplication Start(int documents)
        {
            // An empty assembly array starts the framework with no plug-in assemblies.
            var application = new FrameworkApplication(LocalSysConnectionManager.Instance.LocalSysConnection, new System.Reflection.Assembly[0]);
            for (int i = 0; i < documents; i++)
                Open(application);
            return application;
        }

        public static Document Open(FrameworkApplication application)
        {
            // The file name without its extension becomes the document's name. The database is
            // registered under it, checked in, and then opened by that same name.
            string file = Create();
            string name = Path.GetFileNameWithoutExtension(file);
            application.Connection.Documents.Add(name, new SQLite { FileName = file });
            application.Documents.CheckIn(name);
            return application.Documents.Open(name);
        }
    }

    /// <summary>Drives the search control as a user does: picks an entry, types, clicks, and answers its dialogs.</summary>
    internal class SearchUser
    {
        private readonly Control control;

        public SearchUser(Control control)
        {
            this.control = control;
        }

        /// <summary>The captions of the message boxes answered so far.</summary>
        public List<string> Messages { get; } = new List<string>();

        public T Find<T>(string name) where T : Control
        {
            // Searches all nested children. Single throws when the name is missing or used twice,
            // so a renamed control fails the test at once.
            return (T)control.Controls.Find(name, true).Single();
        }

        public void Choose(string comboBox, string item)
        {
            ComboBox box = Find<ComboBox>(comboBox);
            // Setting SelectedIndex raises the combo box's change event as a user's pick does. An
            // item not in the list gives index -1, which clears the selection.
            box.SelectedIndex = box.Items.Cast<object>().Select(i => i.ToString()).ToList().IndexOf(item);
        }

        public string[] Items(string comboBox)
        {
            // Returns each item's ToString text, which is what the combo box displays.
            return Find<ComboBox>(comboBox).Items.Cast<object>().Select(i => i.ToString()).ToArray();
        }

        public void Type(string textBox, string text)
        {
            Find<TextBox>(textBox).Text = text;
        }

        /// <summary>Clicks the button; a message box it opens is answered with <paramref name="answer"/>, a result list by choosing row <paramref name="row"/>.</summary>
        public void Click(string button, DialogResult answer = DialogResult.OK, int row = 0, Action<Form> look = null)
        {
            Do(() => Find<Button>(button).PerformClick(), answer, row, look);
        }

        /// <summary>Runs the action; the first modal dialog it opens is shown to <paramref name="look"/> and answered.</summary>
        public void Do(Action action, DialogResult answer = DialogResult.OK, int row = 0, Action<Form> look = null)
        {
            // A WinForms timer ticks on the UI thread's message loop. A modal dialog keeps that
            // loop running while the action waits in ShowDialog, so the ticks can answer the
            // dialog from within the action.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // Every 50 ms the timer looks for a modal form; until one opens, the tick does
                // nothing and polling goes on.
                Form dialog = System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                if (dialog == null) return;
                // Stopping here means only the first dialog is answered; any later dialog from the
                // same action is left open.
                timer.Stop();
                look?.Invoke(dialog);
                // A result list is answered by making row the current cell and pressing OK. Any
                // other dialog counts as a message box: its caption is recorded and it is closed
                // with answer.
                if (dialog.GetType().Name == "ResultForm")
                {
                    var grid = (DataGridView)dialog.Controls.Find("dataGridView1", true).Single();
                    // Rows[row] throws when the list has fewer than row + 1 rows.
                    grid.CurrentCell = grid.Rows[row].Cells[0];
                    ((Button)dialog.Controls.Find("btnOK", true).Single()).PerformClick();
                }
                else
                {
                    Messages.Add(dialog.Text);
                    // Setting DialogResult on a modal form closes it and makes ShowDialog return
                    // that value.
                    dialog.DialogResult = answer;
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                // Stopping and disposing in finally keeps the timer from firing into a later
                // action, even when the action throws.
                timer.Stop();
                timer.Dispose();
            }
        }
    }

    internal static class Shapes
    {
        public static double[] Box(Geometry geometry)
        {
            BoundingCube box = geometry.Bounds;
            // Values come in the order MinX, MinY, MaxX, MaxY. A point gives equal minimum and
            // maximum, e.g. POINT (10 20) gives 10,20,10,20. The horizontal street Main gives
            // 0,0,40,0.
            return new[] { box.MinX, box.MinY, box.MaxX, box.MaxY };
        }
    }
}
