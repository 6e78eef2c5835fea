// Stand-in for the framework's domain entry: an ID and the value it stands for.
namespace Autodesk.Map.IM.Data
{
    public class DomainEntry
    {
        public DomainEntry(long id, string value)
        {
            ID = id;
            Value = value;
        }

        public long ID { get; }

        public string Value { get; }

        public override string ToString() => Value;
    }
}
