// Stand-in for the CAD host's keyword list of a prompt.
using System.Collections.ObjectModel;

namespace Autodesk.AutoCAD.EditorInput
{
    public class KeywordCollection : Collection<Keyword>
    {
        public void Add(string globalName, string localName) => Add(new Keyword(globalName, localName));

        /// <summary>The global name of the keyword an empty answer chooses; none when null.</summary>
        public string Default { get; set; }
    }
}
