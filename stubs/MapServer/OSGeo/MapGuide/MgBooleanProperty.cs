// Stand-in for the map server's boolean property: a name and one value.
namespace OSGeo.MapGuide
{
    public class MgBooleanProperty : MgValueProperty<bool>
    {
        public MgBooleanProperty(string name, bool value)
            : base(name, value)
        {
        }

        public override int GetPropertyType() => MgPropertyType.Boolean;
    }
}
