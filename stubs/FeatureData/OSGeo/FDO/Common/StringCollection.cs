// Stand-in for the feature data objects string collection.
using System;
using System.Collections.ObjectModel;

namespace OSGeo.FDO.Common
{
    public class StringCollection : Collection<StringElement>, IDisposable
    {
        public void Dispose()
        {
        }
    }
}
