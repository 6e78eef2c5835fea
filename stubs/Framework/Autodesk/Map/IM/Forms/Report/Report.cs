// Stand-in for the framework's report: a report definition of the document, by name and caption.
namespace Autodesk.Map.IM.Forms.Report
{
    public class Report
    {
        private readonly ReportEngine engine;

        internal Report(string name, string caption, ReportEngine engine = null)
        {
            Name = name;
            Caption = caption;
            this.engine = engine;
        }

        /// <summary>The parameters set for the next preview, by name.</summary>
        public System.Collections.Generic.IDictionary<string, string> Parameters { get; } = new System.Collections.Generic.Dictionary<string, string>();

        public void SetParameter(string name, string value)
        {
            Parameters[name] = value;
        }

        /// <summary>Previews the report with its parameters through its document's report engine.</summary>
        public void PreView()
        {
            var namesAndValues = new System.Collections.Generic.List<string>();
            foreach (var parameter in Parameters)
            {
                namesAndValues.Add(parameter.Key);
                namesAndValues.Add(parameter.Value);
            }

            engine.PreView(Name, namesAndValues.ToArray());
        }

        public string Name { get; }

        public string Caption { get; }
    }
}
