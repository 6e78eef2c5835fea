// Stand-in for the feature data objects string element: one string of a string collection.
using System;

namespace OSGeo.FDO.Common
{
    public class StringElement : IDisposable
    {
        public StringElement(string value)
        {
            String = value;
        }

        public string String { get; }

        public void Dispose()
        {
        }
    }
}
