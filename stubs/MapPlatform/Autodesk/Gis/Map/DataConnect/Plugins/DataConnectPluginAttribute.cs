// Stand-in for the map platform's mark of an outside data connect plug-in: the provider names it serves.
using System;

namespace Autodesk.Gis.Map.DataConnect.Plugins
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class DataConnectPluginAttribute : Attribute
    {
        public DataConnectPluginAttribute(params string[] providerNames)
        {
            ProviderNames = providerNames;
        }

        public string[] ProviderNames { get; }
    }
}
