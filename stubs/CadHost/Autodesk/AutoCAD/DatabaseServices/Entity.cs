// Stand-in for the CAD host's drawable entity; highlighting is kept as a flag.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Entity : DBObject
    {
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
