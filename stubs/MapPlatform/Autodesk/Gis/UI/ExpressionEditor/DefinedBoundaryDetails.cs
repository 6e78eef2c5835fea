// Stand-in for the map platform's expression editor boundary that a caller defines: the rectangle between two picked corners.
using System;
using System.Globalization;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Gis.UI.ExpressionEditor
{
    public class DefinedBoundaryDetails
    {
        public DefinedBoundaryDetails()
        {
        }

        public DefinedBoundaryDetails(Point3d corner1, Point3d corner2)
        {
            double x1 = Math.Min(corner1.X, corner2.X), y1 = Math.Min(corner1.Y, corner2.Y);
            double x2 = Math.Max(corner1.X, corner2.X), y2 = Math.Max(corner1.Y, corner2.Y);
            Boundary = string.Format(CultureInfo.InvariantCulture, "POLYGON (({0} {1}, {2} {1}, {2} {3}, {0} {3}, {0} {1}))", x1, y1, x2, y2);
        }

        /// <summary>The boundary as WKT text, or null.</summary>
        public string Boundary { get; }
    }
}
