// Stand-in for the framework's domain (a value list table of a connection): its name.
namespace Autodesk.Map.IM.Data
{
    public class Domain
    {
        public Domain(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
