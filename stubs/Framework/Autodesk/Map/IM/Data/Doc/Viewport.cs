// Stand-in for the framework's viewport of a document: a named area of a user, private until made public, stored in its document's viewports by Update; keeps the position-finder search last used on it.
using System;

namespace Autodesk.Map.IM.Data.Doc
{
    public class Viewport
    {
        public Viewport()
        {
        }

        public Viewport(string name, Graphic.Geometry geometry, Guid userId)
        {
            Name = name;
            Geometry = geometry;
            UserId = userId;
        }

        /// <summary>A copy of a stored viewport, as reading it from its document gives it.</summary>
        internal Viewport(Viewport stored, Viewports owner)
            : this(stored.Name, stored.Geometry, stored.UserId)
        {
            ID = stored.ID;
            IsPrivate = stored.IsPrivate;
            Owner = owner;
        }

        public Guid ID { get; } = Guid.NewGuid();

        public string Name { get; set; }

        public Graphic.Geometry Geometry { get; set; }

        /// <summary>The user who made the viewport.</summary>
        public Guid UserId { get; }

        public bool IsPrivate { get; private set; } = true;

        /// <summary>The viewports of the document the viewport was added to or read from.</summary>
        internal Viewports Owner { get; set; }

        /// <summary>Makes the viewport visible to every user (stored by the next Update).</summary>
        public void MakePublic()
        {
            IsPrivate = false;
        }

        /// <summary>Stores name, area and visibility in the document; one never added, or removed since, is not found.</summary>
        public void Update()
        {
            if (Owner == null)
                throw new ViewportNotFoundException(Name);
            Owner.Write(this);
        }

        /// <summary>The id of the position-finder entry last used; 0 or null for none.</summary>
        public long? PositionFinderId { get; set; }

        public string PositionFinderKey1 { get; set; }

        public string PositionFinderKey2 { get; set; }

        public string PositionFinderKey3 { get; set; }

        public string PositionFinderKey4 { get; set; }
    }
}
