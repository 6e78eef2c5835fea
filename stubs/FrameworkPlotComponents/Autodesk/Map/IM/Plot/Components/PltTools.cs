// Stand-in for the plot components' helpers: error messages, the check of a command's permission on the plot tables, and the paper cover of a plot placed at a point.
using System;
using System.Windows.Forms;
using Autodesk.Map.IM.Config;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.Plot.Api;
using Autodesk.Map.IM.Plot.Data;

namespace Autodesk.Map.IM.Plot.Components
{
    public static class PltTools
    {
        public static void ShowError(string message)
        {
            MessageBox.Show(message, ProductInfo.CurrentProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Whether the user has the permission the command type names (its PltMinPermission, read when none is
        /// named) on the plot table of the connection; the attribute is handed back. No connection: false.
        /// </summary>
        public static bool VerifyPermissions(Type commandType, IPlotConnection connection, bool showMessage, ref PltMinPermissionAttribute permissionInfo)
        {
            permissionInfo = (PltMinPermissionAttribute)System.Attribute.GetCustomAttribute(commandType, typeof(PltMinPermissionAttribute))
                ?? new PltMinPermissionAttribute(PrivilegeType.PRIVILEGES_READ, true);
            if (connection == null || !connection.Valid)
                return false;
            string operation;
            bool allowed = new DBTable(connection.Connection, "PLT_PLOT").IsDatabaseOperationAllowed(new[] { permissionInfo.Privilege }, out operation);
            if (!allowed && showMessage)
                ShowError("You are not allowed to " + operation + " plots.");
            return allowed;
        }

        /// <summary>
        /// The area the plot's paper covers in model space with its first corner at the point: the paper of its
        /// plotter (long side across when landscape) taken to the model at its scale, turned by its rotation, as
        /// the plot layout reads them. Null when the plot has no scale or its plotter or paper is not found.
        /// </summary>
        public static Polygon PaperCover(IPlotBase plot, Point corner)
        {
            IPlotInfo info = plot.PlotInfo;
            if (plot.PlotScale == null || info == null || string.IsNullOrEmpty(info.PlotterName) || string.IsNullOrEmpty(info.PaperName))
                return null;
            PltPaper paper = PltAutoCadConnector.GetCurrent(plot.Connection).GetPlotter(info.PlotterName, false)?.GetPaper(info.PaperName);
            if (paper == null)
                return null;
            double across = info.IsLandscape ? Math.Max(paper.PaperWidth, paper.PaperHeight) : Math.Min(paper.PaperWidth, paper.PaperHeight);
            double up = info.IsLandscape ? Math.Min(paper.PaperWidth, paper.PaperHeight) : Math.Max(paper.PaperWidth, paper.PaperHeight);
            TBConnection connection = plot.Connection.Connection;
            MeasuringUnit unit = connection.GetUnit(MeasuringUnitType.Length);
            Polygon cover = GeomUtils.BuildPolygon(corner, plot.PlotScale.GetModelLength(across, MeasuringUnit.Millimeter, unit), plot.PlotScale.GetModelLength(up, MeasuringUnit.Millimeter, unit));
            return GeomUtils.Rotate(corner, cover, Conversion.FromUnitToUnit(plot.Rotation, connection.GetUnit(MeasuringUnitType.Angle), MeasuringUnit.AngleDegree));
        }
    }
}
