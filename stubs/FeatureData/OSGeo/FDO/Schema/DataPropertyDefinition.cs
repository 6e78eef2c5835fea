// Stand-in for the feature data objects API's DataPropertyDefinition: a property holding values of one data type.
namespace OSGeo.FDO.Schema
{
    public class DataPropertyDefinition : PropertyDefinition
    {
        public DataPropertyDefinition(string name, string description) : base(name, description)
        {
        }

        public DataType DataType { get; set; }

        /// <summary>Whether the property may hold no value.</summary>
        public bool Nullable { get; set; }
    }
}
