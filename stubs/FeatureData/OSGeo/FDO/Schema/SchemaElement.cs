// Stand-in for the feature data objects API's SchemaElement: named, described element of a schema.
namespace OSGeo.FDO.Schema
{
    public abstract class SchemaElement
    {
        protected SchemaElement(string name, string description)
        {
            Name = name;
            Description = description;
        }

        public string Name { get; set; }

        public string Description { get; set; }

        /// <summary>The element this one belongs to (a class's schema); null when it belongs to none.</summary>
        public SchemaElement Parent { get; internal set; }

        /// <summary>A copy of this element under another name.</summary>
        internal T CopyAs<T>(string name) where T : SchemaElement
        {
            var copy = (T)MemberwiseClone();
            copy.Name = name;
            return copy;
        }
    }
}
