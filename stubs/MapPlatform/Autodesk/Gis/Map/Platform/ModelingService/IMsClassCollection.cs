// Stand-in for the map platform's modeling class collection: classes in order, found by name.
using System.Collections.Generic;

namespace Autodesk.Gis.Map.Platform.ModelingService
{
    public class IMsClassCollection
    {
        private readonly List<IMsClass> classes = new List<IMsClass>();

        internal IMsClassCollection()
        {
        }

        public int Count => classes.Count;

        public IMsClass this[int index] => classes[index];

        /// <summary>The class of the name; an error when there is none.</summary>
        public IMsClass this[string name] => FindItem(name) ?? throw new KeyNotFoundException("No modeling class " + name);

        /// <summary>The class of the name, or null.</summary>
        public IMsClass FindItem(string name) => classes.Find(c => c.Name == name);

        public bool Contains(string name) => FindItem(name) != null;

        public void Add(IMsClass msClass) => classes.Add(msClass);

        public void Remove(IMsClass msClass) => classes.Remove(msClass);
    }
}
