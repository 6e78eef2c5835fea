// Stand-in for the add-data engine's profile: a saved mapping with the source it was made for (source type, provider, connection or feature source).
using System;
using System.Linq;
using Autodesk.Gis.Map.Platform.DataExchange;

namespace Autodesk.Map.IM.Exchange.AddData.Framework
{
    public class AddDataProfileSchema
    {
        /// <summary>The full name of the source type; any type when null.</summary>
        public string DataSource { get; set; }

        public string ProviderName { get; set; }

        /// <summary>The source's connection string without password.</summary>
        public string SafeConnectionString { get; set; }

        /// <summary>The resource id of a map feature source; null for other sources.</summary>
        public string Identifier { get; set; }

        public MappingSchema MappingSchema { get; set; }

        /// <summary>The value of a "name=value" pair of the connection string, or null.</summary>
        public string ConnectionProperty(string name)
        {
            string pair = (SafeConnectionString ?? string.Empty).Split(';')
                .FirstOrDefault(p => p.Trim().StartsWith(name + "=", StringComparison.OrdinalIgnoreCase));
            return pair?.Substring(pair.IndexOf('=') + 1);
        }
    }
}
