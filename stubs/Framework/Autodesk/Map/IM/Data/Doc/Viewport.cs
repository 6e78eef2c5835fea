// Stand-in for the framework's viewport of a plot or graphic generation: keeps the position-finder search last used on it.
namespace Autodesk.Map.IM.Data.Doc
{
    public class Viewport
    {
        /// <summary>The id of the position-finder entry last used; 0 or null for none.</summary>
        public long? PositionFinderId { get; set; }

        public string PositionFinderKey1 { get; set; }

        public string PositionFinderKey2 { get; set; }

        public string PositionFinderKey3 { get; set; }

        public string PositionFinderKey4 { get; set; }
    }
}
