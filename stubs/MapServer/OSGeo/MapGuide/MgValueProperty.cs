// Stand-in for what the map server's typed properties share: one value of the type, read and set, or none.
namespace OSGeo.MapGuide
{
    public abstract class MgValueProperty<T> : MgNullableProperty
    {
        private T value;

        protected MgValueProperty(string name, T value)
            : base(name)
        {
            this.value = value;
        }

        public T Value
        {
            get { return value; }
            set { SetValue(value); }
        }

        public T GetValue() => value;

        /// <summary>Sets the value; the property then holds one.</summary>
        public void SetValue(T newValue)
        {
            value = newValue;
            SetNull(false);
        }
    }
}
