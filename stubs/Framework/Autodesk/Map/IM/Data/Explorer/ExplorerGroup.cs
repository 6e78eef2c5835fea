// Stand-in for the framework's explorer group: a named group of a document's tree explorer.
namespace Autodesk.Map.IM.Data.Explorer
{
    public class ExplorerGroup
    {
        public ExplorerGroup(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
