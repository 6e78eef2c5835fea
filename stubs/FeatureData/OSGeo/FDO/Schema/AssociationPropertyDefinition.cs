// Stand-in for the feature data objects API's AssociationPropertyDefinition: a property that refers to objects of another class.
namespace OSGeo.FDO.Schema
{
    public class AssociationPropertyDefinition : PropertyDefinition
    {
        public AssociationPropertyDefinition(string name, string description) : base(name, description)
        {
        }
    }
}
