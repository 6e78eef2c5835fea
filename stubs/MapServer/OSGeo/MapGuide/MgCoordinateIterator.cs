// Stand-in for the map server's coordinate iterator: steps through the coordinates of a geometry.
using System.Collections.Generic;

namespace OSGeo.MapGuide
{
    public class MgCoordinateIterator
    {
        private readonly IEnumerator<MgCoordinate> coordinates;

        internal MgCoordinateIterator(IEnumerable<MgCoordinate> coordinates)
        {
            this.coordinates = coordinates.GetEnumerator();
        }

        /// <summary>Moves to the next coordinate; false past the last one.</summary>
        public bool MoveNext() => coordinates.MoveNext();

        public MgCoordinate GetCurrent() => coordinates.Current;
    }
}
