// Stand-in for the report engine's report document: read from a plain report file (XML: <Report Title=".."> with <Table Name=".." Location=".."/> and <Subreport Name=".."> elements holding tables), with the parameter values set on it; the engine's layout and printing are not rebuilt.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportDocument : IDisposable
    {
        private readonly Dictionary<string, object> parameterValues = new Dictionary<string, object>();
        private readonly Dictionary<string, ReportDocument> subreports = new Dictionary<string, ReportDocument>();
        private string title;

        public string FileName { get; private set; }

        public DataSourceConnections DataSourceConnections { get; } = new DataSourceConnections();

        public Database Database { get; } = new Database();

        public ReportDefinition ReportDefinition { get; } = new ReportDefinition();

        /// <summary>Reads the report file; a missing or unreadable file throws.</summary>
        public void Load(string filename)
        {
            FileName = filename;
            Read(XDocument.Load(filename).Root);
        }

        /// <summary>Lets go of the loaded report: its tables, subreports and parameter values.</summary>
        public void Close()
        {
            FileName = null;
            Database.Tables.Clear();
            subreports.Clear();
            parameterValues.Clear();
        }

        public void Dispose()
        {
            Close();
        }

        private void Read(XElement report)
        {
            title = (string)report.Attribute("Title") ?? (string)report.Attribute("Name");
            foreach (XElement table in report.Elements("Table"))
                Database.Tables.Add(new Table((string)table.Attribute("Name"), (string)table.Attribute("Location") ?? (string)table.Attribute("Name")));
            foreach (XElement element in report.Elements("Subreport"))
            {
                var subreport = new ReportDocument();
                subreport.Read(element);
                subreports.Add(subreport.title, subreport);
                ReportDefinition.ReportObjects.Add(new SubreportObject(this, subreport.title));
            }
        }

        public void SetParameterValue(string name, object val)
        {
            parameterValues[name] = val;
        }

        /// <summary>Sets the parameter of the named subreport.</summary>
        public void SetParameterValue(string name, object val, string subreport)
        {
            OpenSubreport(subreport).SetParameterValue(name, val);
        }

        /// <summary>The subreport of the given name; an unknown name throws.</summary>
        public ReportDocument OpenSubreport(string subreportName)
        {
            ReportDocument subreport;
            if (!subreports.TryGetValue(subreportName, out subreport))
                throw new ArgumentException("The report has no subreport named '" + subreportName + "'.", nameof(subreportName));
            return subreport;
        }

        /// <summary>The report as the viewer shows it: title, parameter values, tables with their log-on, then each subreport.</summary>
        internal string Render()
        {
            var text = new StringBuilder();
            Render(text, "");
            return text.ToString();
        }

        private void Render(StringBuilder text, string indent)
        {
            text.Append(indent).Append(title).Append("\r\n");
            foreach (KeyValuePair<string, object> parameter in parameterValues.OrderBy(p => p.Key, StringComparer.Ordinal))
                text.Append(indent).Append("  ").Append(parameter.Key).Append(" = ").Append(Convert.ToString(parameter.Value, CultureInfo.InvariantCulture)).Append("\r\n");
            foreach (Table table in Database.Tables)
            {
                ConnectionInfo info = table.LogOnInfo.ConnectionInfo;
                text.Append(indent).Append("  ").Append(table.Location).Append(" (").Append(info?.UserID).Append('@').Append(info?.ServerName).Append(")\r\n");
            }
            foreach (ReportDocument subreport in subreports.Values)
                subreport.Render(text, indent + "  ");
        }
    }
}
