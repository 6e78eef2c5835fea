// Stand-in for the framework's report: a report definition of the document, by name and caption.
namespace Autodesk.Map.IM.Forms.Report
{
    public class Report
    {
        internal Report(string name, string caption)
        {
            Name = name;
            Caption = caption;
        }

        public string Name { get; }

        public string Caption { get; }
    }
}
