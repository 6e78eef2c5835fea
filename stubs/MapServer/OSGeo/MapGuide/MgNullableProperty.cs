// Stand-in for the map server's property that may hold no value.
namespace OSGeo.MapGuide
{
    public abstract class MgNullableProperty : MgProperty
    {
        protected MgNullableProperty(string name)
            : base(name)
        {
        }

        public abstract bool IsNull();
    }
}
