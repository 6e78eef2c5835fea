// Stand-in for the map server's int16 property: a name and one value.
namespace OSGeo.MapGuide
{
    public class MgInt16Property : MgValueProperty<short>
    {
        public MgInt16Property(string name, short value)
            : base(name, value)
        {
        }

        public override int GetPropertyType() => MgPropertyType.Int16;
    }
}
