// Stand-in for the framework's FGF converter: points, lines and polygons to and from the feature data binary geometry format (type, dimensionality XY, counts, little-endian doubles).
using System;
using System.IO;
using System.Linq;
using Autodesk.Map.IM.GeometryConverter.API;
using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.GeometryConverter.Fgf
{
    public class FgfConverter : IConverter
    {
        private const int PointType = 1, LineStringType = 2, PolygonType = 3, XY = 0;

        public bool CanConvertFrom(object geometry) => geometry is byte[];

        public bool CanConvertFrom(object geometry, Type destinationType) => CanConvertFrom(geometry);

        public Geometry ConvertFrom(object geometry)
        {
            using (var reader = new BinaryReader(new MemoryStream((byte[])geometry)))
            {
                int type = reader.ReadInt32();
                // FGF also defines dimensionality codes for Z and M ordinates (XYZ, XYM and XYZM),
                // but this stub reads only plain XY geometry and throws a ConversionException for
                // any other code.
                if (reader.ReadInt32() != XY)
                    throw new ConversionException("Only two-dimensional FGF geometry is read.");
                switch (type)
                {
                    case PointType:
                        return new Point(reader.ReadDouble(), reader.ReadDouble());
                    case LineStringType:
                        return new LineString(ReadRing(reader));
                    case PolygonType:
                        int rings = reader.ReadInt32();
                        var polygon = new Polygon(ReadRing(reader));
                        for (int i = 1; i < rings; i++)
                            polygon.AddHoleUnsafe(new Polygon(ReadRing(reader)));
                        return polygon;
                    // FGF defines further geometry types, such as multi-geometries, curves and
                    // geometry collections, but this stub reads none of them and throws a
                    // ConversionException for each.
                    default:
                        throw new ConversionException("FGF geometry type " + type + " is not read.");
                }
            }
        }

        public Geometry ConvertFrom(object geometry, Type destinationType) => ConvertFrom(geometry);

        public bool CanConvertTo(Geometry geometry) => geometry is Point || geometry is LineString;

        public bool CanConvertTo(Geometry geometry, Type destinationType) => CanConvertTo(geometry) && destinationType == typeof(byte[]);

        public bool CanConvertTo(Geometry geometry, Type destinationType, Dimensionality dimensionality) => CanConvertTo(geometry, destinationType);

        public object ConvertTo(Geometry geometry)
        {
            var stream = new MemoryStream();
            using (var writer = new BinaryWriter(stream))
            {
                var polygon = geometry as Polygon;
                var line = geometry as LineString;
                var point = geometry as Point;
                writer.Write(polygon != null ? PolygonType : line != null ? LineStringType : point != null ? PointType : 0);
                writer.Write(XY);
                if (polygon != null)
                {
                    writer.Write(1 + polygon.HolesCount);
                    WriteRing(writer, polygon);
                    for (int i = 0; i < polygon.HolesCount; i++)
                        WriteRing(writer, polygon.GetHoleAt(i));
                }
                else if (line != null)
                {
                    WriteRing(writer, line);
                }
                else if (point != null)
                {
                    writer.Write(point.X);
                    writer.Write(point.Y);
                }
                else
                {
                    throw new ConversionException("Geometry " + geometry + " is not written as FGF.");
                }
            }
            return stream.ToArray();
        }

        public object ConvertTo(Geometry geometry, Type destinationType) => ConvertTo(geometry);

        public object ConvertTo(Geometry geometry, Type destinationType, Dimensionality dimensionality) => ConvertTo(geometry);

        private static LinePoint[] ReadRing(BinaryReader reader)
        {
            return Enumerable.Range(0, reader.ReadInt32()).Select(i => new LinePoint(reader.ReadDouble(), reader.ReadDouble())).ToArray();
        }

        private static void WriteRing(BinaryWriter writer, LineString ring)
        {
            writer.Write(ring.Count);
            foreach (LinePoint point in ring)
            {
                writer.Write(point.X);
                writer.Write(point.Y);
            }
        }
    }
}
