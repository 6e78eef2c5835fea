// Stand-in for the CAD host's plot device configuration: its file extension and plot-to-file ability.
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.PlottingServices
{
    public class PlotConfig : DisposableWrapper
    {
        internal PlotConfig(PlotDevices.Device device)
        {
            DefaultFileExtension = device.Extension;
            PlotToFileCapability = device.PlotToFile;
        }

        public string DefaultFileExtension { get; }

        public PlotToFileCapability PlotToFileCapability { get; }
    }
}
