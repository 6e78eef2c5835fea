// Stand-in for the framework's geometry base class; its bounds are the box around its points; read from the WKT text the SQLite stand-in stores.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.Map.IM.Exception;

namespace Autodesk.Map.IM.Graphic
{
    public abstract class Geometry
    {
        /// <summary>The smallest box holding every point of the geometry and its parts; null when it has none.</summary>
        public BoundingCube Bounds
        {
            get
            {
                BoundingCube bounds = null;
                Grow(this, ref bounds);
                return bounds;
            }
        }

        /// <summary>
        /// Whether the geometry is valid for the database: a line reaches further than the tolerance, a polygon's rings
        /// enclose an area and do not cross themselves or each other, each polygon of a collection is valid.
        /// </summary>
        public bool ValidateGeometry(double tolerance)
        {
            var multiPolygon = this as MultiPolygon;
            if (multiPolygon != null)
                return multiPolygon.All(p => p.ValidateGeometry(tolerance));
            if (this is Point)
                return true;
            if (!(this is LineString))
                return true;
            NetTopologySuite.Geometries.Geometry geometry = Data.DAL.Queries.Condition.ToNts(this);
            return this is Polygon ? geometry.IsValid && geometry.Area > tolerance * tolerance : geometry.IsValid && geometry.Length > tolerance;
        }

        /// <summary>Reads POINT, LINESTRING and POLYGON (outer ring, then holes) from WKT text.</summary>
        internal static Geometry FromWkt(string text)
        {
            int open = text.IndexOf('(');
            string kind = open < 0 ? text : text.Substring(0, open).Trim().ToUpperInvariant();
            List<List<LinePoint>> rings = Regex.Matches(text, @"\(([^()]*)\)").Cast<Match>()
                .Select(m => m.Groups[1].Value.Split(',').Select(ReadPoint).ToList()).ToList();
            if (rings.Count > 0 && kind == "POINT")
                return new Point(rings[0][0].X, rings[0][0].Y);
            if (rings.Count > 0 && kind == "LINESTRING")
                return new LineString(rings[0]);
            if (rings.Count > 0 && kind == "POLYGON")
            {
                var polygon = new Polygon(rings[0]);
                foreach (List<LinePoint> hole in rings.Skip(1))
                    polygon.AddHoleUnsafe(new Polygon(hole));
                return polygon;
            }
            throw new IndustryModelException("Not a point, line or polygon: " + text);
        }

        private static LinePoint ReadPoint(string text)
        {
            string[] parts = text.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            return new LinePoint(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture));
        }

        private static void Grow(Geometry geometry, ref BoundingCube bounds)
        {
            BoundingCube box = geometry as BoundingCube;
            Point point = geometry as Point;
            if (box != null || point != null)
            {
                BoundingCube part = box ?? new BoundingCube(point.X, point.Y, point.X, point.Y);
                if (bounds == null)
                    bounds = new BoundingCube(part.MinX, part.MinY, part.MaxX, part.MaxY);
                else
                    bounds.UpdateBounds(part);
            }
            else if (geometry is IEnumerable)
            {
                foreach (Geometry part in (IEnumerable)geometry)
                    Grow(part, ref bounds);
            }
        }
    }
}
