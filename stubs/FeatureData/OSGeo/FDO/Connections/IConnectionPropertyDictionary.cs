// Stand-in for the feature data objects connection property dictionary.
using System;

namespace OSGeo.FDO.Connections
{
    public interface IConnectionPropertyDictionary : IDisposable
    {
        string[] PropertyNames { get; }

        void SetProperty(string name, string value);

        string GetProperty(string name);

        string GetPropertyDefault(string name);

        string[] EnumeratePropertyValues(string name);
    }
}
