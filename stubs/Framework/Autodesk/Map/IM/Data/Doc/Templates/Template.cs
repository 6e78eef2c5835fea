// Stand-in for the framework's feature template of a document: its name and the relations it fills.
using System.Collections.Generic;

namespace Autodesk.Map.IM.Data.Doc.Templates
{
    public class Template
    {
        public Template(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public IList<TemplateRelation> Relations { get; } = new List<TemplateRelation>();
    }
}
