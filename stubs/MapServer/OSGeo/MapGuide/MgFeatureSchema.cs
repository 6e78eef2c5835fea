// Stand-in for the map server's feature schema: a name and the names of its classes.
using System.Collections.Generic;

namespace OSGeo.MapGuide
{
    public class MgFeatureSchema
    {
        private readonly List<string> classNames = new List<string>();

        public MgFeatureSchema(string name, string description)
        {
            Name = name;
            Description = description;
        }

        public string Name { get; }

        public string Description { get; }

        /// <summary>The names of the schema's classes.</summary>
        public IList<string> ClassNames => classNames;
    }
}
