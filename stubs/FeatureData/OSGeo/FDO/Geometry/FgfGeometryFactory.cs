// Stand-in for the feature data objects geometry factory: polygons to and from the FDO binary format (FGF), through the
// format's text form; any other geometry is kept as its bytes.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using OSGeo.FDO.Expression;

namespace OSGeo.FDO.Geometry
{
    public class FgfGeometryFactory : IDisposable
    {
        public IGeometry CreateGeometryFromFgf(byte[] fgf)
        {
            string text = Fgf.ToText(fgf);
            if (!text.StartsWith("POLYGON ", StringComparison.Ordinal))
                return new Other(fgf);
            var rings = Regex.Matches(text, @"\(([^()]*)\)").Cast<Match>().Select(m => CreateLinearRing(Positions(m.Groups[1].Value))).ToList();
            var holes = new LinearRingCollection();
            foreach (ILinearRing hole in rings.Skip(1))
                holes.Add(hole);
            return CreatePolygon(rings[0], holes);
        }

        public IDirectPosition CreatePositionXY(double x, double y) => new Position(x, y);

        public ILinearRing CreateLinearRing(DirectPositionCollection positions) => new Ring(positions);

        public IPolygon CreatePolygon(ILinearRing exteriorRing, LinearRingCollection interiorRings) => new Polygon(exteriorRing, interiorRings ?? new LinearRingCollection());

        public byte[] GetFgf(IGeometry geometry)
        {
            if (geometry is Other other)
                return other.Fgf;
            var polygon = (IPolygon)geometry;
            var text = new StringBuilder("POLYGON (");
            text.Append(string.Join(", ", new[] { polygon.ExteriorRing }.Concat(polygon.InteriorRings).Select(r =>
                "(" + string.Join(", ", r.Positions.Select(p => p.X.ToString("R", CultureInfo.InvariantCulture) + " " + p.Y.ToString("R", CultureInfo.InvariantCulture))) + ")")));
            return Fgf.FromText(text.Append(")").ToString());
        }

        /// <summary>
        /// The FDO factory releases the native resources it wraps when disposed, but this stub
        /// holds none, so its Dispose does nothing.
        /// </summary>
        public void Dispose()
        {
        }

        private static DirectPositionCollection Positions(string text)
        {
            var positions = new DirectPositionCollection();
            foreach (string point in text.Split(','))
            {
                string[] ordinates = point.Trim().Split(' ');
                positions.Add(new Position(double.Parse(ordinates[0], CultureInfo.InvariantCulture), double.Parse(ordinates[1], CultureInfo.InvariantCulture)));
            }
            return positions;
        }

        private sealed class Position : IDirectPosition
        {
            public Position(double x, double y)
            {
                X = x;
                Y = y;
            }

            public double X { get; }

            public double Y { get; }
        }

        private sealed class Ring : ILinearRing
        {
            public Ring(DirectPositionCollection positions)
            {
                Positions = positions;
            }

            public DirectPositionCollection Positions { get; }

            public void Dispose()
            {
            }
        }

        private sealed class Polygon : IPolygon
        {
            public Polygon(ILinearRing exteriorRing, LinearRingCollection interiorRings)
            {
                ExteriorRing = exteriorRing;
                InteriorRings = interiorRings;
            }

            public ILinearRing ExteriorRing { get; }

            public LinearRingCollection InteriorRings { get; }

            public void Dispose()
            {
            }
        }

        private sealed class Other : IGeometry
        {
            public Other(byte[] fgf)
            {
                Fgf = fgf;
            }

            public byte[] Fgf { get; }

            public void Dispose()
            {
            }
        }
    }
}
