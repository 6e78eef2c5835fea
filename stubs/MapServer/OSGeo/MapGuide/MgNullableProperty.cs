// Stand-in for the map server's property that may hold no value.
namespace OSGeo.MapGuide
{
    public abstract class MgNullableProperty : MgProperty
    {
        private bool isNull;

        protected MgNullableProperty(string name)
            : base(name)
        {
        }

        public virtual bool IsNull() => isNull;

        /// <summary>Marks the property as holding no value, or as holding its value again.</summary>
        public virtual void SetNull(bool value)
        {
            isNull = value;
        }
    }
}
