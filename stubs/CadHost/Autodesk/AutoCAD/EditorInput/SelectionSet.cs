// Stand-in for the CAD host's selection set: the selected objects in pick order.
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.EditorInput
{
    public class SelectionSet
    {
        private readonly List<SelectedObject> objects;

        public SelectionSet(IEnumerable<SelectedObject> objects)
        {
            this.objects = new List<SelectedObject>(objects);
        }

        public int Count => objects.Count;

        public SelectedObject this[int index] => objects[index];

        public ObjectId[] GetObjectIds() => objects.ConvertAll(o => o.ObjectId).ToArray();
    }
}
