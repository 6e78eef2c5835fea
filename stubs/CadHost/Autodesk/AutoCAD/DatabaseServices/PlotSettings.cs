// Stand-in for the CAD host's plot settings: device, paper, units, rotation and origin, set through the validator.
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.PlottingServices;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class PlotSettings : DBObject
    {
        public PlotSettings(bool modelType)
        {
        }

        public string PlotConfigurationName { get; internal set; } = "None";

        public string CanonicalMediaName { get; internal set; } = string.Empty;

        public PlotPaperUnit PlotPaperUnits { get; internal set; } = PlotPaperUnit.Millimeters;

        public PlotRotation PlotRotation { get; internal set; }

        public Point2d PlotOrigin { get; internal set; }

        internal PlotDevices.Medium Medium { get; set; }

        /// <summary>The paper's width and height in millimetres, as the medium lies (not turned).</summary>
        public Point2d PlotPaperSize => Medium == null ? new Point2d(0, 0) : new Point2d(Medium.WidthMm, Medium.HeightMm);

        /// <summary>The printable margins in millimetres: left/bottom as the minimum, right/top as the maximum point.</summary>
        public Extents2d PlotPaperMargins => Medium == null ? new Extents2d() : new Extents2d(new Point2d(Medium.Margins[0], Medium.Margins[1]), new Point2d(Medium.Margins[2], Medium.Margins[3]));
    }
}
