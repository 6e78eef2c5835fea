// Stand-in for the feature data objects connection property dictionary.
using System;

namespace OSGeo.FDO.Connections
{
    public interface IConnectionPropertyDictionary : IDisposable
    {
        void SetProperty(string name, string value);

        string GetProperty(string name);

        string[] EnumeratePropertyValues(string name);

        /// <summary>The names of the properties set.</summary>
        string[] PropertyNames { get; }
    }
}
