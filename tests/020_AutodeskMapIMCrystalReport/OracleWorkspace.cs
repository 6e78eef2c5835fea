using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.Provider;
using Autodesk.Map.IM.Forms.Init;
using Autodesk.Map.IM.Sys;
using static Autodesk.Map.IM.Data.Provider.ConnectionIdentifier;
using Document = Autodesk.Map.IM.Forms.Document;
using FrameworkApplication = Autodesk.Map.IM.Forms.Application;

namespace Tests.CrystalReport
{
    /// <summary>A document on an Oracle schema (standing as an SQLite file in a new folder), with a report folder beside it.</summary>
    internal static class OracleWorkspace
    {
        /// <summary>Points the Oracle and report folders into a new folder and makes the schema with the statements.</summary>
        public static Oracle CreateSchema(string schema, string serviceName = "orcl")
        {
            string folder = Path.Combine(Path.GetTempPath(), "ora" + Guid.NewGuid().ToString("N"));
            StartSettings.OracleDirectory = Path.Combine(folder, "oracle");
            StartSettings.ReportDirectory = Path.Combine(folder, "reports");
            Directory.CreateDirectory(StartSettings.ReportDirectory);
            var identifier = new Oracle { UserName = "NE", Password = "secret", ServiceName = serviceName };
            using (var connection = new TBConnection(identifier))
            {
                connection.Open();
                using (IDbCommand command = connection.CreateCommand())
                {
                    command.CommandText = schema;
                    command.ExecuteNonQuery();
                }
            }
            return identifier;
        }

        /// <summary>Starts an application with the plug-ins of the assemblies and opens the schema as its document.</summary>
        public static Document Open(ConnectionIdentifier identifier, params Assembly[] plugInAssemblies)
        {
            var application = new FrameworkApplication(LocalSysConnectionManager.Instance.LocalSysConnection, plugInAssemblies);
            string name = "doc" + Guid.NewGuid().ToString("N");
            application.Connection.Documents.Add(name, identifier);
            application.Documents.CheckIn(name);
            return application.Documents.Open(name);
        }

        public static void WriteReport(string fileName, string xml)
        {
            File.WriteAllText(Path.Combine(StartSettings.ReportDirectory, fileName), xml);
        }

        public static List<object[]> Rows(Document document, string sql)
        {
            var rows = new List<object[]>();
            using (IDbCommand command = document.Connection.CreateCommand())
            {
                command.CommandText = sql;
                using (IDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                    {
                        var row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        rows.Add(row);
                    }
            }
            return rows;
        }

        /// <summary>
        /// Runs the action; each modal window it shows is handed to <paramref name="handle"/> (which must close
        /// it or end it). Returns the text of each message box shown, the title and the message joined by ": ".
        /// </summary>
        public static List<string> WithDialogs(Action action, Action<Form> handle = null)
        {
            var messages = new List<string>();
            var seen = new HashSet<Form>();
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form dialog = System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible && !seen.Contains(f));
                if (dialog == null) return;
                seen.Add(dialog);
                FieldInfo text = dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (text != null)
                {
                    messages.Add(dialog.Text + ": " + text.GetValue(dialog));
                    dialog.DialogResult = DialogResult.OK;
                }
                else if (handle != null)
                    handle(dialog);
                else
                    dialog.Close();
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
            return messages;
        }

        public static T Control<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }
    }
}
