// Stand-in for the map platform's modeling schema collection: the schemas of a modeling connection, by name.
using System.Collections.Generic;

namespace Autodesk.Gis.Map.Platform.ModelingService
{
    public class ISchemaCollection
    {
        private readonly List<ISchema> schemas = new List<ISchema>();

        public int Count => schemas.Count;

        public IList<ISchema> Schemas => schemas.AsReadOnly();

        /// <summary>The schema of the name; an error when there is none.</summary>
        public ISchema this[string name] => FindItem(name) ?? throw new KeyNotFoundException("No modeling schema " + name);

        /// <summary>The schema of the name, or null.</summary>
        public ISchema FindItem(string name) => schemas.Find(s => s.Name == name);

        public void Add(ISchema schema) => schemas.Add(schema);

        public void Remove(ISchema schema) => schemas.Remove(schema);
    }
}
