// Stand-in for the framework's settable value: one value that callers read and set through Value.
namespace Autodesk.Map.IM.Tools
{
    public class ValueHolder<T>
    {
        public ValueHolder(T value)
        {
            Value = value;
        }

        public T Value { get; set; }
    }
}
