// Stand-in for the CAD host's entry of a named object dictionary: its object id.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public struct DBDictionaryEntry
    {
        public DBDictionaryEntry(ObjectId value)
        {
            Value = value;
        }

        public ObjectId Value { get; }
    }
}
