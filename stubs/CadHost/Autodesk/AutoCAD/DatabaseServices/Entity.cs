// Stand-in for the CAD host's drawable entity; highlighting is kept as a flag.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Entity : DBObject
    {
        /// <summary>The id of the entity's layer; null until set.</summary>
        public ObjectId LayerId { get; set; }

        /// <summary>The name of the entity's layer, through its id.</summary>
        public string Layer
        {
            get { return LayerId.IsNull ? string.Empty : ((LayerTableRecord)LayerId.GetObject(OpenMode.ForRead)).Name; }
            set { LayerId = ((LayerTable)Database.LayerTableId.GetObject(OpenMode.ForRead))[value]; }
        }

        public bool Visible { get; set; } = true;

        /// <summary>The block table record that holds the entity; null while it is in none.</summary>
        public ObjectId BlockId { get; internal set; }

        /// <summary>A copy of the entity that belongs to no drawing yet.</summary>
        internal Entity CopyDetached()
        {
            return (Entity)Clone();
        }

        public override object Clone()
        {
            var copy = (Entity)base.Clone();
            copy.BlockId = ObjectId.Null;
            return copy;
        }

        /// <summary>True between Highlight and Unhighlight.</summary>
        public bool IsHighlighted { get; private set; }

        public void Highlight()
        {
            IsHighlighted = true;
        }

        public void Unhighlight()
        {
            IsHighlighted = false;
        }
    }
}
