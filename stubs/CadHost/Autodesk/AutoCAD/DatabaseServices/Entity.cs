// Stand-in for the CAD host's drawable entity; highlighting is kept as a flag.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Entity : DBObject
    {
        private ObjectId layerId;

        /// <summary>The id of the entity's layer; null until set. Setting it sets the layer's name too.</summary>
        public ObjectId LayerId
        {
            get { return layerId; }
            set
            {
                layerId = value;
                if (!value.IsNull)
                    Layer = ((LayerTableRecord)value.GetObject(OpenMode.ForRead)).Name;
            }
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

        public string Layer { get; set; } = "0";

        /// <summary>The colour's index; 256 (by layer) until set.</summary>
        public int ColorIndex { get; set; } = 256;

        public Colors.Color Color { get; set; }

        public Colors.Transparency Transparency { get; set; }

        /// <summary>Layer "0", colour by layer.</summary>
        public void SetDatabaseDefaults()
        {
            Layer = "0";
            ColorIndex = 256;
        }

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
