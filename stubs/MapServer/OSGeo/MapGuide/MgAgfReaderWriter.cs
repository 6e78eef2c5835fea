// Stand-in for the map server's AGF reader/writer: geometry to and from its binary form (little-endian type number, then the coordinates).
using System;
using System.Collections.Generic;
using System.IO;

namespace OSGeo.MapGuide
{
    public class MgAgfReaderWriter : IDisposable
    {
        private const int XY = 0;

        public MgByteReader Write(MgGeometry geometry)
        {
            var stream = new MemoryStream();
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(geometry.GeometryType);
                writer.Write(XY);
                var polygon = geometry as MgPolygon;
                if (geometry is MgPoint)
                {
                    WriteCoordinate(writer, ((MgPoint)geometry).GetCoordinate());
                }
                else if (polygon != null)
                {
                    // Writes only the exterior ring, with a ring count of 1; the map server's
                    // writer also writes the interior rings.
                    writer.Write(1);
                    WriteCoordinates(writer, polygon.ExteriorRing.Coordinates);
                }
                else
                {
                    WriteCoordinates(writer, new List<MgCoordinate>(geometry.Coordinates));
                }
            }
            return new MgByteReader(stream.ToArray(), "application/agf");
        }

        /// <exception cref="MgException">The bytes hold no point, line string or polygon.</exception>
        public MgGeometry Read(MgByteReader reader)
        {
            using (var binary = new BinaryReader(new MemoryStream(reader.Bytes)))
            {
                int type = binary.ReadInt32();
                binary.ReadInt32();
                switch (type)
                {
                    case MgGeometryType.Point:
                        return new MgPoint(ReadCoordinate(binary));
                    case MgGeometryType.LineString:
                        return new MgLineString(ReadCoordinates(binary));
                    case MgGeometryType.Polygon:
                        int rings = binary.ReadInt32();
                        MgPolygon polygon = new MgPolygon(ReadCoordinates(binary));
                        // Rings after the first are read past and dropped; the map server's reader
                        // keeps them as the polygon's interior rings.
                        for (int i = 1; i < rings; i++)
                            ReadCoordinates(binary);
                        return polygon;
                    default:
                        // Multi and curve geometries throw here; the map server's reader builds
                        // those types too.
                        throw new MgException("Unsupported AGF geometry type " + type);
                }
            }
        }

        private static void WriteCoordinate(BinaryWriter writer, MgCoordinate coordinate)
        {
            writer.Write(coordinate.X);
            writer.Write(coordinate.Y);
        }

        private static void WriteCoordinates(BinaryWriter writer, IList<MgCoordinate> coordinates)
        {
            writer.Write(coordinates.Count);
            foreach (MgCoordinate coordinate in coordinates)
                WriteCoordinate(writer, coordinate);
        }

        private static MgCoordinate ReadCoordinate(BinaryReader reader)
        {
            double x = reader.ReadDouble();
            return new MgCoordinate(x, reader.ReadDouble());
        }

        private static List<MgCoordinate> ReadCoordinates(BinaryReader reader)
        {
            int count = reader.ReadInt32();
            var coordinates = new List<MgCoordinate>(count);
            for (int i = 0; i < count; i++)
                coordinates.Add(ReadCoordinate(reader));
            return coordinates;
        }

        public void Dispose()
        {
        }
    }
}
