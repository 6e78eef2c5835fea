// Stand-in for the plot components' plot editor pane: shows the plot being edited; its close button hands back to the library.
using System;
using System.Windows.Forms;
using Autodesk.Map.IM.Plot.Data;

namespace Autodesk.Map.IM.Plot.Components
{
    public class PltEditPlot : UserControl
    {
        private readonly Button closeButton = new Button { Text = "Close", Dock = DockStyle.Bottom };

        public PltEditPlot()
        {
            Controls.Add(closeButton);
            closeButton.Click += (sender, e) => OnClose();
        }

        /// <summary>The plot connection of the edited plots.</summary>
        public IPlotConnection Connection { get; set; }

        private bool isVisible = true;

        /// <summary>Whether the pane is to be shown (kept while its fly-in itself is hidden).</summary>
        public bool IsVisible
        {
            get { return isVisible; }
            set
            {
                isVisible = value;
                Visible = value;
            }
        }

        /// <summary>Raised when the pane is closed.</summary>
        public event EventHandler Close;

        public void Initialize()
        {
        }

        public void OnClose()
        {
            Close?.Invoke(this, EventArgs.Empty);
        }
    }
}
