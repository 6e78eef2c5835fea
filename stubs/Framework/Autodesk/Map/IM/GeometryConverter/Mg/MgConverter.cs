// Stand-in for the framework's map server converter (Mg2Theta): map server points, line strings and polygons (outer ring) to and from framework geometries, two-dimensional.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.GeometryConverter.API;
using Autodesk.Map.IM.Graphic;
using OSGeo.MapGuide;

namespace Autodesk.Map.IM.GeometryConverter.Mg
{
    public class MgConverter : IConverter
    {
        public bool CanConvertFrom(object geometry) => geometry is MgPoint || geometry is MgLineString || geometry is MgPolygon;

        public bool CanConvertFrom(object geometry, Type destinationType) => CanConvertFrom(geometry);

        public Geometry ConvertFrom(object geometry)
        {
            var point = geometry as MgPoint;
            if (point != null)
                return new Point(point.GetCoordinate().X, point.GetCoordinate().Y);
            var line = geometry as MgLineString;
            if (line != null)
                return new LineString(Points(line.GetCoordinates()));
            var polygon = geometry as MgPolygon;
            if (polygon != null)
                return new Polygon(Points(polygon.ExteriorRing.GetCoordinates()));
            throw new ConversionException("The map server geometry " + geometry + " is not converted.");
        }

        public Geometry ConvertFrom(object geometry, Type destinationType) => ConvertFrom(geometry);

        public bool CanConvertTo(Geometry geometry) => geometry is Point || geometry is LineString;

        public bool CanConvertTo(Geometry geometry, Type destinationType) => CanConvertTo(geometry) && destinationType == typeof(MgGeometry);

        public bool CanConvertTo(Geometry geometry, Type destinationType, Dimensionality dimensionality) => CanConvertTo(geometry, destinationType);

        public object ConvertTo(Geometry geometry)
        {
            var point = geometry as Point;
            if (point != null)
                return new MgPoint(new MgCoordinate(point.X, point.Y));
            var polygon = geometry as Polygon;
            if (polygon != null)
                return new MgPolygon(polygon.Select(p => new MgCoordinate(p.X, p.Y)));
            var line = geometry as LineString;
            if (line != null)
                return new MgLineString(line.Select(p => new MgCoordinate(p.X, p.Y)));
            throw new ConversionException("The geometry " + geometry + " is not converted.");
        }

        public object ConvertTo(Geometry geometry, Type destinationType) => ConvertTo(geometry);

        public object ConvertTo(Geometry geometry, Type destinationType, Dimensionality dimensionality) => ConvertTo(geometry);

        private static List<LinePoint> Points(MgCoordinateIterator coordinates)
        {
            var points = new List<LinePoint>();
            while (coordinates.MoveNext())
                points.Add(new LinePoint(coordinates.GetCurrent().X, coordinates.GetCurrent().Y));
            return points;
        }
    }
}
