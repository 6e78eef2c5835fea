// Stand-in for the CAD host's plot device configuration: its name, file extension and plot-to-file ability.
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.PlottingServices
{
    public class PlotConfig : DisposableWrapper
    {
        internal PlotConfig(PlotDevices.Device device)
        {
            DeviceName = device.Name;
            DefaultFileExtension = device.Extension;
            PlotToFileCapability = device.PlotToFile;
        }

        public string DeviceName { get; }

        public string DefaultFileExtension { get; }

        public PlotToFileCapability PlotToFileCapability { get; }
    }
}
