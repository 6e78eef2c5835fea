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

        /// <summary>"(lhs) AND (rhs)" or "(lhs) OR (rhs)", the right side given as filter text.</summary>
        public Filter Combine(Filter lhs, BinaryLogicalOperations operation, string rhs)
        {
            return new BinaryLogicalOperator(lhs, operation, Parse(rhs));
        }

        public bool Disposed { get; private set; }

        public void Dispose()
        {
            Disposed = true;
        }
    }
}
