// Stand-in for the framework's query condition: a test of the rows a query joins, spatial relations through NetTopologySuite.
using System;
using System.Linq;
using Autodesk.Map.IM.Data.Spatial_Mask;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;
using Point = Autodesk.Map.IM.Graphic.Point;
using Polygon = Autodesk.Map.IM.Graphic.Polygon;
using LineString = Autodesk.Map.IM.Graphic.LineString;

namespace Autodesk.Map.IM.Data.DAL.Queries
{
    public class Condition
    {
        private static readonly GeometryFactory Factory = new GeometryFactory();
        private readonly Func<Func<QField, object>, bool> test;

        /// <param name="test">Gets the value of a field in the rows at hand and tells whether they fulfil the condition.</param>
        internal Condition(Func<Func<QField, object>, bool> test)
        {
            this.test = test;
        }

        internal bool Matches(Func<QField, object> value) => test(value);

        public static Condition operator &(Condition first, Condition second)
        {
            return new Condition(row => first.test(row) && second.test(row));
        }

        /// <summary>The geometry of the first field lies inside that of the second.</summary>
        public static Condition Inside(QField field, QField other)
        {
            var mask = new Struct { Inside = true };
            return new Condition(row => Relates(row(field), row(other), mask));
        }

        /// <summary>The field's geometry stands in one of the mask's relations to the given geometry.</summary>
        public static Condition SpatialRelates(QField field, Graphic.Geometry geometry, Struct mask)
        {
            return new Condition(row => Relates(row(field), geometry, mask));
        }

        public static Condition AnyInteract(QField field, Graphic.Geometry geometry)
        {
            return SpatialRelates(field, geometry, new Struct { AnyInteract = true });
        }

        /// <summary>Whether two values (WKT text, framework or NetTopologySuite geometries) stand in one of the mask's relations; a missing geometry stands in none.</summary>
        internal static bool Relates(object first, object second, Struct mask)
        {
            NtsGeometry a = ToNts(first), b = ToNts(second);
            return a != null && b != null && mask.Matches(a, b);
        }

        internal static NtsGeometry ToNts(object value)
        {
            if (value == null || value is DBNull)
                return null;
            if (value is NtsGeometry)
                return (NtsGeometry)value;
            string text = value as string;
            if (text != null)
                return new WKTReader().Read(text);
            var polygon = value as Polygon;
            if (polygon != null)
                return Factory.CreatePolygon(Ring(polygon), Enumerable.Range(0, polygon.HolesCount).Select(i => Ring(polygon.GetHoleAt(i))).ToArray());
            var line = value as LineString;
            if (line != null)
                return Factory.CreateLineString(line.Select(p => new Coordinate(p.X, p.Y)).ToArray());
            var point = (Point)value;
            return Factory.CreatePoint(new Coordinate(point.X, point.Y));
        }

        private static LinearRing Ring(Polygon polygon)
        {
            var coordinates = polygon.Select(p => new Coordinate(p.X, p.Y)).ToList();
            if (coordinates.Count > 0 && !coordinates[0].Equals2D(coordinates[coordinates.Count - 1]))
                coordinates.Add(coordinates[0].Copy());
            return Factory.CreateLinearRing(coordinates.ToArray());
        }
    }
}
