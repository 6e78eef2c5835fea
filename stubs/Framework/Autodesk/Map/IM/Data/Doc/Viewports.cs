// Stand-in for the framework's viewports of a document: the stored ones (held in memory) and the one selected for graphics generation; each read gives new objects, as a database read does.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Map.IM.Data.Doc
{
    public class Viewports
    {
        private readonly List<Viewport> stored = new List<Viewport>();
        private System.Guid? selected;

        /// <summary>The viewports the user sees: the private ones and the public ones, in the order they were added.</summary>
        public List<Viewport> GetPrivateViewports()
        {
            return stored.Select(v => new Viewport(v, this)).ToList();
        }

        public void Add(Viewport viewport)
        {
            viewport.Owner = this;
            stored.Add(new Viewport(viewport, this));
        }

        public void Remove(Viewport viewport)
        {
            if (stored.RemoveAll(v => v.ID == viewport.ID) == 0)
                throw new ViewportNotFoundException(viewport.Name);
        }

        /// <summary>The viewport chosen last for graphics generation; null when none is, or it is removed.</summary>
        public Viewport SelectedViewport
        {
            get
            {
                Viewport viewport = stored.FirstOrDefault(v => v.ID == selected);
                return viewport == null ? null : new Viewport(viewport, this);
            }
            set { selected = value?.ID; }
        }

        internal void Write(Viewport viewport)
        {
            int index = stored.FindIndex(v => v.ID == viewport.ID);
            if (index < 0)
                throw new ViewportNotFoundException(viewport.Name);
            stored[index] = new Viewport(viewport, this);
        }
    }
}
