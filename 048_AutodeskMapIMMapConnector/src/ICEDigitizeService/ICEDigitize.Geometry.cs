/*
 * Converts a map server feature's properties into the framework's point, line string or polygon.
 * It reads the AGF bytes of the first geometry property whose geometry is one of those three kinds
 * and copies the X and Y of each coordinate.
 */
using System.Collections.Generic;
using Autodesk.Map.IM.Graphic;
using OSGeo.MapGuide;

namespace Autodesk.Map.IM.MapConnector.ICEDigitizeService;

public partial class ICEDigitize
{
    /// <summary>
    /// The geometry of the first geometry property that holds one (AGF bytes), as a point, line string or polygon;
    /// null when there is none.
    /// </summary>
    internal static Geometry? GetGeometryfromMgProperties(MgPropertyCollection properties)
    {
        foreach (MgProperty property in properties)
        {
            var geometryProperty = property as MgGeometryProperty;
            // Non-geometry properties and null geometry properties are skipped.
            if (geometryProperty == null || geometryProperty.IsNull())
                continue;
            MgGeometry geometry;
            // The AGF reader is disposed right after its one read.
            using (var reader = new MgAgfReaderWriter())
                geometry = reader.Read(geometryProperty.GetValue());
            if (geometry is MgPoint point)
                return new Point(point.GetCoordinate().X, point.GetCoordinate().Y);
            // Only the exterior ring is copied, so holes are not carried over; a geometry of any
            // other type moves the loop on to the next property.
            if (geometry is MgPolygon polygon)
                return new Polygon(ToLinePoints(polygon.ExteriorRing.GetCoordinates()));
            if (geometry is MgLineString lineString)
                return new LineString(ToLinePoints(lineString.GetCoordinates()));
        }
        return null;
    }

    private static List<LinePoint> ToLinePoints(MgCoordinateIterator coordinates)
    {
        var points = new List<LinePoint>();
        while (coordinates.MoveNext())
            points.Add(new LinePoint(coordinates.GetCurrent().X, coordinates.GetCurrent().Y));
        return points;
    }
}
