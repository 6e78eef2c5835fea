// Stand-in for the map platform's coordinate system library: the systems listed in coordsys.csv beside this assembly.
using System;
using System.Collections.Generic;
using System.IO;

namespace Autodesk.Gis.Map.SpatialReferenceMgd
{
    public static class AcMapCoordinateSystemCatalog
    {
        public class Entry
        {
            internal Entry(string code, int epsg, string units, string description)
            {
                Code = code;
                Epsg = epsg;
                Units = units;
                Description = description;
            }

            /// <summary>The library's own code, such as LL84.</summary>
            public string Code { get; }

            public int Epsg { get; }

            public string Units { get; }

            public string Description { get; }
        }

        private static List<Entry> entries;

        /// <summary>Lines "code;epsg;units;description"; '#' starts a comment.</summary>
        public static IList<Entry> Entries
        {
            get
            {
                if (entries != null) return entries;
                entries = new List<Entry>();
                string file = Path.Combine(Path.GetDirectoryName(new Uri(typeof(AcMapCoordinateSystemCatalog).Assembly.CodeBase).LocalPath), "coordsys.csv");
                if (File.Exists(file))
                {
                    foreach (string line in File.ReadAllLines(file))
                    {
                        string[] fields = line.Split(';');
                        if (line.StartsWith("#") || fields.Length < 4) continue;
                        entries.Add(new Entry(fields[0].Trim(), int.Parse(fields[1]), fields[2].Trim(), fields[3].Trim()));
                    }
                }
                return entries;
            }
        }

        public static Entry FromCode(string code) => ((List<Entry>)Entries).Find(e => string.Equals(e.Code, code, StringComparison.OrdinalIgnoreCase));

        public static Entry FromEpsg(int epsg) => ((List<Entry>)Entries).Find(e => e.Epsg == epsg);

        /// <summary>The system that a WKT text names: its first quoted name is a code or a description of the library.</summary>
        public static Entry FromWkt(string wkt)
        {
            int start = wkt?.IndexOf('"') ?? -1;
            int end = start < 0 ? -1 : wkt.IndexOf('"', start + 1);
            if (end < 0) return null;
            string name = wkt.Substring(start + 1, end - start - 1);
            return FromCode(name) ?? ((List<Entry>)Entries).Find(e => string.Equals(e.Description, name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
