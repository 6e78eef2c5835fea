// Stand-in for the CAD host's plot settings validator: the configured devices, media and style tables, and checked changes of plot settings.
using System.Collections.Specialized;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.PlottingServices;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class PlotSettingsValidator
    {
        private PlotSettingsValidator()
        {
        }

        public static PlotSettingsValidator Current { get; } = new PlotSettingsValidator();

        /// <summary>Reads the device and media lists again (they are read from the configuration file).</summary>
        public void RefreshLists(PlotSettings plotSettings)
        {
        }

        /// <summary>The device names, the "None" device first.</summary>
        public StringCollection GetPlotDeviceList()
        {
            var names = new StringCollection();
            names.AddRange(PlotDevices.Instance.Devices.Select(d => d.Name).ToArray());
            return names;
        }

        public StringCollection GetPlotStyleSheetList()
        {
            var names = new StringCollection();
            names.AddRange(PlotDevices.Instance.StyleSheets.ToArray());
            return names;
        }

        /// <summary>The canonical names of the media of the settings' device.</summary>
        public StringCollection GetCanonicalMediaNameList(PlotSettings plotSettings)
        {
            var names = new StringCollection();
            names.AddRange(Device(plotSettings.PlotConfigurationName).Media.Select(m => m.Name).ToArray());
            return names;
        }

        /// <summary>The displayed name of a medium of the settings' device; an unknown medium throws.</summary>
        public string GetLocaleMediaName(PlotSettings plotSettings, string canonicalName)
        {
            return Medium(Device(plotSettings.PlotConfigurationName), canonicalName).LocalName;
        }

        /// <summary>
        /// Sets the device and medium (null or empty: the device's first); the paper unit becomes the medium's
        /// own. An unknown device or medium throws with InvalidInput.
        /// </summary>
        public void SetPlotConfigurationName(PlotSettings plotSet, string plotDeviceName, string mediaName)
        {
            PlotDevices.Device device = Device(plotDeviceName);
            PlotDevices.Medium medium = string.IsNullOrEmpty(mediaName) ? device.Media.FirstOrDefault() : Medium(device, mediaName);
            plotSet.PlotConfigurationName = device.Name;
            plotSet.Medium = medium;
            plotSet.CanonicalMediaName = medium == null ? string.Empty : medium.Name;
            if (medium != null)
                plotSet.PlotPaperUnits = medium.Unit;
        }

        public void SetPlotOrigin(PlotSettings plotSet, Point2d origin) => plotSet.PlotOrigin = origin;

        public void SetPlotType(PlotSettings plotSet, PlotType plotType)
        {
        }

        public void SetUseStandardScale(PlotSettings plotSet, bool useStandard)
        {
        }

        public void SetStdScaleType(PlotSettings plotSet, StdScaleType scaleType)
        {
        }

        /// <summary>Sets the paper unit; a medium measured in pixels keeps its unit (NotApplicable).</summary>
        public void SetPlotPaperUnits(PlotSettings plotSet, PlotPaperUnit units)
        {
            if (plotSet.Medium != null && plotSet.Medium.Unit == PlotPaperUnit.Pixels && units != PlotPaperUnit.Pixels)
                throw new Exception(ErrorStatus.NotApplicable, "eNotApplicable");
            plotSet.PlotPaperUnits = units;
        }

        public void SetPlotRotation(PlotSettings plotSet, PlotRotation rotation) => plotSet.PlotRotation = rotation;

        private static PlotDevices.Device Device(string name)
        {
            PlotDevices.Device device = PlotDevices.Instance.Find(name);
            if (device == null)
                throw new Exception(ErrorStatus.InvalidInput, "Unknown plot device " + name);
            return device;
        }

        private static PlotDevices.Medium Medium(PlotDevices.Device device, string name)
        {
            PlotDevices.Medium medium = device.Media.FirstOrDefault(m => m.Name == name);
            if (medium == null)
                throw new Exception(ErrorStatus.InvalidInput, "Unknown medium " + name);
            return medium;
        }
    }
}
