// Stand-in for the CAD host's drawable entity; highlighting is kept as a flag.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Entity : DBObject
    {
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
