// Stand-in for the feature data objects API's geometry format: FGF bytes (type, dimensionality, counts, little-endian doubles) to and from the geometry text "POLYGON ((0 0, 1 0, 1 1, 0 0))".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace OSGeo.FDO.Expression
{
    internal static class Fgf
    {
        /// <summary>
        /// Only geometry type codes 1 to 6 are known here, so multi-geometries and curve types
        /// throw, unlike the FDO geometry factory, which also reads and writes them.
        /// </summary>
        private static readonly string[] names = { null, "POINT", "LINESTRING", "POLYGON", "MULTIPOINT", "MULTILINESTRING", "MULTIPOLYGON" };
        private static readonly string[] dimensions = { "", "XYZ ", "XYM ", "XYZM " };

        public static string ToText(byte[] fgf)
        {
            using (var reader = new BinaryReader(new MemoryStream(fgf)))
            {
                var text = new StringBuilder();
                WriteGeometry(reader, text);
                return text.ToString();
            }
        }

        public static byte[] FromText(string text)
        {
            var tokens = Regex.Matches(text, @"[A-Za-z]+|[-+0-9.eE]+|[(),]").Cast<Match>().Select(m => m.Value).ToList();
            var stream = new MemoryStream();
            using (var writer = new BinaryWriter(stream))
            {
                int position = 0;
                ReadGeometry(tokens, ref position, writer);
                if (position != tokens.Count)
                    throw new OSGeo.FDO.Common.Exception("Unexpected text after the geometry: " + text);
            }
            return stream.ToArray();
        }

        private static void WriteGeometry(BinaryReader reader, StringBuilder text)
        {
            int type = reader.ReadInt32();
            if (type < 1 || type >= names.Length)
                throw new OSGeo.FDO.Common.Exception("Geometry type " + type + " is not supported.");
            text.Append(names[type]).Append(' ');
            if (type >= 4)
            {
                int count = reader.ReadInt32();
                text.Append('(');
                for (int i = 0; i < count; i++)
                {
                    if (i > 0) text.Append(", ");
                    var part = new StringBuilder();
                    WriteGeometry(reader, part);
                    text.Append(part.ToString().Substring(names[type - 3].Length + 1));
                }
                text.Append(')');
                return;
            }
            int dimension = reader.ReadInt32();
            text.Append(dimensions[dimension]);
            int ordinates = 2 + (dimension & 1) + (dimension >> 1 & 1);
            int rings = type == 3 ? reader.ReadInt32() : 1;
            if (type == 3) text.Append('(');
            for (int r = 0; r < rings; r++)
            {
                if (r > 0) text.Append(", ");
                int points = type == 1 ? 1 : reader.ReadInt32();
                text.Append('(');
                for (int p = 0; p < points; p++)
                {
                    if (p > 0) text.Append(", ");
                    for (int o = 0; o < ordinates; o++)
                        text.Append(o > 0 ? " " : "").Append(reader.ReadDouble().ToString("R", CultureInfo.InvariantCulture));
                }
                text.Append(')');
            }
            if (type == 3) text.Append(')');
        }

        private static void ReadGeometry(List<string> tokens, ref int position, BinaryWriter writer)
        {
            string typeToken = Token(tokens, position);
            int type = Array.FindIndex(names, n => string.Equals(n, typeToken, StringComparison.OrdinalIgnoreCase));
            // Text naming a curve or a mixed collection fails here as an unknown geometry,
            // although the FDO geometry factory parses such text.
            if (type < 1)
                throw new OSGeo.FDO.Common.Exception("Unknown geometry " + typeToken);
            position++;
            string dimensionToken = Token(tokens, position);
            int dimension = Math.Max(0, Array.FindIndex(dimensions, d => d.Length > 0 && string.Equals(d.Trim(), dimensionToken, StringComparison.OrdinalIgnoreCase)));
            if (dimension > 0) position++;
            writer.Write(type);
            if (type >= 4)
            {
                var parts = new List<byte[]>();
                Expect(tokens, ref position, "(");
                do
                {
                    // A part is the text of one point "(1 2)", line "(...)" or polygon "((...))".
                    var part = new List<string> { names[type - 3], dimensions[dimension].Trim() };
                    part.RemoveAll(string.IsNullOrEmpty);
                    int depth = 0;
                    do
                    {
                        string token = Token(tokens, position++);
                        if (token == null) throw new OSGeo.FDO.Common.Exception("Unclosed geometry part.");
                        depth += token == "(" ? 1 : token == ")" ? -1 : 0;
                        part.Add(token);
                    }
                    while (depth > 0);
                    var stream = new MemoryStream();
                    using (var partWriter = new BinaryWriter(stream))
                    {
                        int partPosition = 0;
                        ReadGeometry(part, ref partPosition, partWriter);
                    }
                    parts.Add(stream.ToArray());
                }
                while (Accept(tokens, ref position, ","));
                Expect(tokens, ref position, ")");
                writer.Write(parts.Count);
                parts.ForEach(writer.Write);
                return;
            }
            writer.Write(dimension);
            int ordinates = 2 + (dimension & 1) + (dimension >> 1 & 1);
            var rings = new List<List<double>>();
            if (type == 3) Expect(tokens, ref position, "(");
            do
            {
                var ring = new List<double>();
                Expect(tokens, ref position, "(");
                do
                {
                    for (int o = 0; o < ordinates; o++)
                        ring.Add(double.Parse(Token(tokens, position++), NumberStyles.Float, CultureInfo.InvariantCulture));
                }
                while (Accept(tokens, ref position, ","));
                Expect(tokens, ref position, ")");
                rings.Add(ring);
            }
            while (type == 3 && Accept(tokens, ref position, ","));
            if (type == 3)
            {
                Expect(tokens, ref position, ")");
                writer.Write(rings.Count);
            }
            foreach (List<double> ring in rings)
            {
                if (type != 1) writer.Write(ring.Count / ordinates);
                ring.ForEach(writer.Write);
            }
        }

        private static string Token(List<string> tokens, int position) => position < tokens.Count ? tokens[position] : null;

        private static bool Accept(List<string> tokens, ref int position, string token)
        {
            if (Token(tokens, position) != token) return false;
            position++;
            return true;
        }

        private static void Expect(List<string> tokens, ref int position, string token)
        {
            if (!Accept(tokens, ref position, token))
                throw new OSGeo.FDO.Common.Exception("Expected '" + token + "' in geometry text.");
        }
    }
}
