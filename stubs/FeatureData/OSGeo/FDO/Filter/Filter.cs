// Stand-in for the feature data objects API's filter: the condition tree of a filter text, parsed from and written back to text.
using System;

namespace OSGeo.FDO.Filter
{
    public abstract class Filter : IDisposable
    {
        /// <summary>Parses a filter text ("A = 1 AND GEOM INTERSECTS GeomFromText('...')"); bad syntax throws.</summary>
        public static Filter Parse(string filterText)
        {
            return new FilterParser(filterText).ParseFilterText();
        }

        public void Dispose()
        {
        }
    }
}
