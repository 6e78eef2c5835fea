// Stand-in for the framework's feature templates of a connection, held in memory.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Map.IM.Data.Doc.Templates
{
    public class TemplateCollection : IEnumerable<Template>
    {
        private readonly List<Template> templates = new List<Template>();

        public int Count => templates.Count;

        public void Remove(Template template) => templates.Remove(template);

        public IEnumerator<Template> GetEnumerator() => templates.ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
