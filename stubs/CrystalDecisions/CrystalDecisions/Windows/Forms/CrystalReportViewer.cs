// Stand-in for the report engine's viewer control: shows the report document it is given as text (title, parameter values, tables); the engine's page layout is not rebuilt.
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;

namespace CrystalDecisions.Windows.Forms
{
    public class CrystalReportViewer : UserControl
    {
        private readonly TextBox page = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, Name = "page" };
        private object reportSource;

        public CrystalReportViewer()
        {
            Controls.Add(page);
        }

        public int ActiveViewIndex { get; set; }

        public ToolPanelViewType ToolPanelView { get; set; }

        public bool ShowGroupTreeButton { get; set; }

        public bool ShowRefreshButton { get; set; }

        /// <summary>The report shown; setting it shows the report.</summary>
        public object ReportSource
        {
            get { return reportSource; }
            set
            {
                reportSource = value;
                Refresh();
            }
        }

        /// <summary>Shows the report again as it is now.</summary>
        public override void Refresh()
        {
            page.Text = (reportSource as ReportDocument)?.Render() ?? string.Empty;
            base.Refresh();
        }
    }
}
