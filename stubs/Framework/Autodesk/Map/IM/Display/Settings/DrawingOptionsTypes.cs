// Stand-in for the framework's display settings: how graphics generation treats the drawings already open.
namespace Autodesk.Map.IM.Display.Settings
{
    public enum DrawingOptionsTypes
    {
        /// <summary>Close the drawings of earlier generations and draw each map into a new one.</summary>
        KeepExistingOpenMaps,

        /// <summary>Draw the maps into the drawings already open (the active one first).</summary>
        ReuseExistingOpenMaps,

        /// <summary>No choice saved yet.</summary>
        NotSaved,

        /// <summary>Draw every map, all layers.</summary>
        DrawAll
    }
}
