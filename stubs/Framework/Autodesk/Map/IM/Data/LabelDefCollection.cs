// Stand-in for the framework's label definitions of a connection, held in memory and found by id.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Map.IM.Data
{
    public class LabelDefCollection : IEnumerable<LabelDef>
    {
        private readonly List<LabelDef> definitions = new List<LabelDef>();

        /// <summary>The definition of the id; null when none has it.</summary>
        public LabelDef this[long id] => definitions.FirstOrDefault(d => d.ID == id);

        public void Add(LabelDef definition) => definitions.Add(definition);

        public void Remove(LabelDef definition) => definitions.Remove(definition);

        public IEnumerator<LabelDef> GetEnumerator() => definitions.ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
