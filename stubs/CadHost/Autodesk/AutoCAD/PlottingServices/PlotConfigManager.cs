// Stand-in for the CAD host's plot device manager: makes a configured device the current one.
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.PlottingServices
{
    public static class PlotConfigManager
    {
        public static PlotConfig CurrentConfig { get; private set; }

        /// <summary>Makes the named device current; an unknown device throws.</summary>
        public static PlotConfig SetCurrentConfig(string deviceName)
        {
            PlotDevices.Device device = PlotDevices.Instance.Find(deviceName);
            if (device == null)
                throw new Exception(ErrorStatus.InvalidInput, "Unknown plot device " + deviceName);
            CurrentConfig = new PlotConfig(device);
            return CurrentConfig;
        }
    }
}
