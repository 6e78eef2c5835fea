// Stand-in for the map server's geometry property: a name and the geometry's AGF bytes.
namespace OSGeo.MapGuide
{
    public class MgGeometryProperty : MgNullableProperty
    {
        private MgByteReader value;

        public MgGeometryProperty(string name, MgByteReader value)
            : base(name)
        {
            this.value = value;
        }

        public override int GetPropertyType() => MgPropertyType.Geometry;

        public override bool IsNull() => value == null;

        public MgByteReader GetValue() => value;

        public void SetValue(MgByteReader newValue)
        {
            value = newValue;
        }
    }
}
