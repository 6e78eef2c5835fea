// Stand-in for the framework's label definition of a label class: its name.
namespace Autodesk.Map.IM.Data
{
    public class LabelDef
    {
        public LabelDef(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
