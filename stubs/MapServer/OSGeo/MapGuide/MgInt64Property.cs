// Stand-in for the map server's int64 property: a name and one value.
namespace OSGeo.MapGuide
{
    public class MgInt64Property : MgValueProperty<long>
    {
        public MgInt64Property(string name, long value)
            : base(name, value)
        {
        }

        public override int GetPropertyType() => MgPropertyType.Int64;
    }
}
