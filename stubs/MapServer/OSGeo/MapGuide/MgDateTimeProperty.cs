// Stand-in for the map server's datetime property: a name and one value.
namespace OSGeo.MapGuide
{
    public class MgDateTimeProperty : MgValueProperty<MgDateTime>
    {
        public MgDateTimeProperty(string name, MgDateTime value)
            : base(name, value)
        {
        }

        public override int GetPropertyType() => MgPropertyType.DateTime;
    }
}
