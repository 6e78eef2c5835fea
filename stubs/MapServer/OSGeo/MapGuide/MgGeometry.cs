// Stand-in for the map server's geometry: its type and the envelope of its coordinates.
using System.Collections.Generic;
using System.Linq;

namespace OSGeo.MapGuide
{
    public abstract class MgGeometry : MgDisposable
    {
        /// <summary>One of the <see cref="MgGeometryType"/> numbers.</summary>
        public abstract int GeometryType { get; }

        internal abstract IEnumerable<MgCoordinate> Coordinates { get; }

        /// <summary>The smallest box holding every coordinate; null for a geometry without any.</summary>
        public MgEnvelope Envelope()
        {
            List<MgCoordinate> coordinates = Coordinates.ToList();
            if (coordinates.Count == 0)
                return null;
            return new MgEnvelope(new MgCoordinate(coordinates.Min(c => c.X), coordinates.Min(c => c.Y)),
                new MgCoordinate(coordinates.Max(c => c.X), coordinates.Max(c => c.Y)));
        }
    }
}
