// Stand-in for the map server's named property value.
namespace OSGeo.MapGuide
{
    public abstract class MgProperty
    {
        private readonly string name;

        protected MgProperty(string name)
        {
            this.name = name;
        }

        public string Name => name;

        public string GetName() => name;

        /// <summary>One of the <see cref="MgPropertyType"/> numbers.</summary>
        public abstract int GetPropertyType();
    }
}
