// Stand-in for the framework's report: a report definition of the document, by name and caption, with the parameter values set for its next run; the report's layout and data are not rebuilt.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Autodesk.Map.IM.Forms.Report
{
    public class Report
    {
        private readonly ReportEngine engine;
        private readonly Dictionary<string, string> parameters = new Dictionary<string, string>();

        internal Report(ReportEngine engine, string name, string caption)
        {
            this.engine = engine;
            Name = name;
            Caption = caption;
        }

        public string Name { get; }

        public string Caption { get; }

        public void SetParameter(string name, string value)
        {
            parameters[name] = value;
        }

        /// <summary>Shows the report's preview (kept in the engine's previews) with the parameter values set.</summary>
        public void PreView()
        {
            PreView(true);
        }

        /// <summary>Shows the report's preview (kept in the engine's previews) with the parameter values set.</summary>
        public void PreView(bool modal)
        {
            engine.PreView(Name, parameters.SelectMany(p => new[] { p.Key, p.Value }).ToArray());
        }

        /// <summary>Writes the report as text: its caption, then one line "NAME=VALUE" per parameter.</summary>
        public void SaveAscii(string fileName)
        {
            File.WriteAllLines(fileName, new[] { Caption }.Concat(parameters.Select(p => p.Key + "=" + p.Value)));
        }
    }
}
