// Stand-in for the plot components' plot editor pane: the output settings of the plot (or template) being edited -- plotter, paper, orientation, scale, plot to file, the file's name and whether it is overwritten; its close button keeps them and hands back to the library.
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Map.IM.Plot.Api;
using Autodesk.Map.IM.Plot.Components.PlotLibrary.Command;
using Autodesk.Map.IM.Plot.Data;

namespace Autodesk.Map.IM.Plot.Components
{
    public class PltEditPlot : UserControl
    {
        private readonly Button closeButton = new Button { Text = "Close", Dock = DockStyle.Bottom };
        private readonly TableLayoutPanel fields = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2 };
        private readonly ComboBox plotterBox = new ComboBox { Name = "plotter", DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
        private readonly ComboBox paperBox = new ComboBox { Name = "paper", DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
        private readonly CheckBox landscapeBox = new CheckBox { Name = "landscape", Text = "Landscape", AutoSize = true };
        private readonly TextBox scaleBox = new TextBox { Name = "scale", Dock = DockStyle.Fill };
        private readonly CheckBox plotToFileBox = new CheckBox { Name = "plotToFile", Text = "Plot to file", AutoSize = true };
        private readonly TextBox fileNameBox = new TextBox { Name = "fileName", Dock = DockStyle.Fill };
        private readonly CheckBox overwriteBox = new CheckBox { Name = "overwrite", Text = "Overwrite the file", AutoSize = true };
        private PlotBase edited;

        public PltEditPlot()
        {
            fields.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            fields.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            AddField("Plotter:", plotterBox);
            AddField("Paper:", paperBox);
            AddField(string.Empty, landscapeBox);
            AddField("Scale 1:", scaleBox);
            AddField(string.Empty, plotToFileBox);
            AddField("File name:", fileNameBox);
            AddField(string.Empty, overwriteBox);
            Controls.Add(fields);
            Controls.Add(closeButton);
            closeButton.Click += (sender, e) => OnClose();
            plotterBox.SelectedIndexChanged += (sender, e) => ListPapers(paperBox.SelectedItem as string);
        }

        /// <summary>The plot connection of the edited plots.</summary>
        public IPlotConnection Connection { get; set; }

        private bool isVisible = true;

        /// <summary>Whether the pane is to be shown (kept while its fly-in itself is hidden); once shown it holds the library's plot being edited.</summary>
        public bool IsVisible
        {
            get { return isVisible; }
            set
            {
                isVisible = value;
                Visible = value;
                if (value)
                    ShowEdited();
            }
        }

        /// <summary>Raised when the pane is closed.</summary>
        public event EventHandler Close;

        public void Initialize()
        {
        }

        /// <summary>Keeps the shown settings in the edited plot (a placed plot's paper cover is sized again at its first corner), ends its editing and closes the pane.</summary>
        public void OnClose()
        {
            if (edited != null)
            {
                var info = (PlotOutputInfo)edited.PlotInfo;
                info.PlotterName = plotterBox.SelectedItem as string;
                info.PaperName = paperBox.SelectedItem as string;
                info.IsLandscape = landscapeBox.Checked;
                info.PlotToFileActive = plotToFileBox.Checked;
                info.PlotToFileName = fileNameBox.Text;
                info.PlotToFileOverwrite = overwriteBox.Checked;
                double denominator;
                if (double.TryParse(scaleBox.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out denominator) && denominator > 0)
                    edited.PlotScale = new Scale(1, denominator);
                if (edited.PaperCover != null)
                    edited.PaperCover = PltTools.PaperCover(edited, edited.PaperCover[0]) ?? edited.PaperCover;
                edited.InUse = false;
                edited = null;
            }
            Close?.Invoke(this, EventArgs.Empty);
        }

        private void AddField(string label, Control control)
        {
            fields.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left }, 0, fields.RowCount);
            fields.Controls.Add(control, 1, fields.RowCount++);
        }

        /// <summary>Shows the settings of the library's plot (or template) that is in use for editing.</summary>
        private void ShowEdited()
        {
            edited = Connection == null || !Connection.Valid ? null
                : PltCommand.ItemsOf<PlotBase>(new IPlotLibraryItem[] { Connection.Library.Root }).FirstOrDefault(p => p.InUse);
            if (edited == null)
                return;
            IPlotInfo info = edited.PlotInfo;
            plotterBox.Items.Clear();
            plotterBox.Items.AddRange(PltAutoCadConnector.GetCurrent(Connection).GetPlotters(false).Select(p => (object)p.PlotterName).ToArray());
            plotterBox.SelectedItem = info.PlotterName;
            ListPapers(info.PaperName);
            landscapeBox.Checked = info.IsLandscape;
            scaleBox.Text = edited.PlotScale == null ? string.Empty : edited.PlotScale.NormalizedDenominator.ToString(CultureInfo.InvariantCulture);
            plotToFileBox.Checked = info.PlotToFileActive;
            fileNameBox.Text = info.PlotToFileName ?? string.Empty;
            overwriteBox.Checked = info.PlotToFileOverwrite;
        }

        /// <summary>Lists the papers of the chosen plotter and chooses the named one where it has it.</summary>
        private void ListPapers(string paperName)
        {
            paperBox.Items.Clear();
            var plotterName = plotterBox.SelectedItem as string;
            if (plotterName != null)
                paperBox.Items.AddRange(PltAutoCadConnector.GetCurrent(Connection).GetPlotter(plotterName, false).Papers.Select(p => (object)p.PaperName).ToArray());
            paperBox.SelectedItem = paperName;
        }
    }
}
