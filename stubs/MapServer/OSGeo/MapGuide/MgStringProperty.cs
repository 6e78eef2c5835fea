// Stand-in for the map server's string property: a name and one value.
namespace OSGeo.MapGuide
{
    public class MgStringProperty : MgValueProperty<string>
    {
        public MgStringProperty(string name, string value)
            : base(name, value)
        {
        }

        public override int GetPropertyType() => MgPropertyType.String;
    }
}
