// Stand-in for the CAD host's prompt keyword: the name typed in any language (global) and the one shown (local).
namespace Autodesk.AutoCAD.EditorInput
{
    public class Keyword
    {
        internal Keyword(string globalName, string localName)
        {
            GlobalName = globalName;
            LocalName = localName;
        }

        public string GlobalName { get; }

        public string LocalName { get; }
    }
}
