// Stand-in for the framework's coordinate system factory: systems are known by code or by the name their WKT gives;
// the only transformation known is the one between a system and itself (no coordinate system library is here).
using System;
using System.IO;
using System.Text.RegularExpressions;
using Autodesk.Map.IM.CoordinateSystem.API;
using Autodesk.Map.IM.Data.UnitSupport;

namespace Autodesk.Map.IM.CoordinateSystem.Factory
{
    public class CoordinateSystemFactory
    {
        public ICoordinateSystems CoordinateSystems() => new Systems();

        public ITransformations Transformations() => new Transformations_();

        private sealed class Systems : ICoordinateSystems
        {
            public ICoordinateSystem CreateFromCode(string code)
            {
                if (string.IsNullOrEmpty(code))
                    throw new CoordinateSystemException("Empty coordinate system code");
                return new System_(code);
            }

            /// <summary>The system named by the WKT's outer element, e.g. PROJCS["CH1903.LV03", ...].</summary>
            public ICoordinateSystem CreateFromWKT(string wkt)
            {
                Match match = Regex.Match(wkt ?? string.Empty, "^\\s*[A-Z_]+\\s*\\[\\s*\"([^\"]*)\"");
                if (!match.Success)
                    throw new CoordinateSystemException("Not a coordinate system WKT: " + wkt);
                return new System_(match.Groups[1].Value);
            }

            public void Dispose()
            {
            }
        }

        private sealed class System_ : ICoordinateSystem
        {
            public System_(string name)
            {
                Name = name;
            }

            public string Name { get; }

            /// <summary>The number of an "EPSG:n" code.</summary>
            public int? EpsgID
            {
                get
                {
                    Match match = Regex.Match(Name, "^EPSG:(\\d+)$", RegexOptions.IgnoreCase);
                    return match.Success ? int.Parse(match.Groups[1].Value) : (int?)null;
                }
            }

            /// <summary>No coordinate system library is here: a system's kind is not known.</summary>
            public bool IsCartesian => false;

            /// <summary>The unit the catalogue (coordsys.csv beside the program: code;EPSG;unit;description) gives for the code.</summary>
            public MeasuringUnit Unit
            {
                get
                {
                    string file = Path.Combine(Path.GetDirectoryName(new Uri(typeof(CoordinateSystemFactory).Assembly.CodeBase).LocalPath), "coordsys.csv");
                    if (File.Exists(file))
                    {
                        foreach (string line in File.ReadAllLines(file))
                        {
                            string[] fields = line.Split(';');
                            MeasuringUnit unit;
                            if (!line.StartsWith("#", StringComparison.Ordinal) && fields.Length > 2 && string.Equals(fields[0], Name, StringComparison.OrdinalIgnoreCase)
                                && Enum.TryParse(fields[2], out unit))
                                return unit;
                        }
                    }
                    throw new CoordinateSystemException("The unit of the coordinate system " + Name + " is not known");
                }
            }

            public void Dispose()
            {
            }
        }

        private sealed class Transformations_ : ITransformations
        {
            public ITransformation Create(ICoordinateSystem source, ICoordinateSystem target)
            {
                // Names are compared ignoring case, so systems made from "EPSG:21781" and
                // "epsg:21781" get an Identity that leaves coordinates as they are. Any two
                // systems with different names get null here, whereas the framework's factory,
                // backed by a coordinate system library, builds a transformation between different
                // systems.
                return string.Equals(source.Name, target.Name, StringComparison.OrdinalIgnoreCase) ? new Identity(source, target) : null;
            }

            public ITransformation Create(ICoordinateSystem source, ICoordinateSystem target, bool throwOnError)
            {
                ITransformation transformation = Create(source, target);
                if (transformation == null && throwOnError)
                    throw new CoordinateSystemException("No transformation from " + source.Name + " to " + target.Name);
                return transformation;
            }
        }

        private sealed class Identity : ITransformation
        {
            public Identity(ICoordinateSystem from, ICoordinateSystem to)
            {
                From = from;
                To = to;
            }

            public ICoordinateSystem From { get; }

            public ICoordinateSystem To { get; }

            public bool IsTransformationNeeded => false;

            public Coordinate Transform(Coordinate coordinate) => coordinate;

            public T Transform<T>(T geometry) where T : Graphic.Geometry => geometry;

            public void Dispose()
            {
            }
        }
    }
}
