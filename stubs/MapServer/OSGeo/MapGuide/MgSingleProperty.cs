// Stand-in for the map server's single property: a name and one value.
namespace OSGeo.MapGuide
{
    public class MgSingleProperty : MgValueProperty<float>
    {
        public MgSingleProperty(string name, float value)
            : base(name, value)
        {
        }

        public override int GetPropertyType() => MgPropertyType.Single;
    }
}
