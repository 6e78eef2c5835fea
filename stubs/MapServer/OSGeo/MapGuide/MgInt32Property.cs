// Stand-in for the map server's int32 property: a name and one value.
namespace OSGeo.MapGuide
{
    public class MgInt32Property : MgValueProperty<int>
    {
        public MgInt32Property(string name, int value)
            : base(name, value)
        {
        }

        public override int GetPropertyType() => MgPropertyType.Int32;
    }
}
