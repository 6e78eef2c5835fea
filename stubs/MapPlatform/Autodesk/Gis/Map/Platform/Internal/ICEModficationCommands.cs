// Stand-in for the map platform's editing commands that change map features in bulk; None while no such command runs.
namespace Autodesk.Gis.Map.Platform.Internal
{
    public enum ICEModficationCommands
    {
        None,
        Erase,
        Move,
        Undo,
        Rotate,
        Scale,
        Stretch,
        Mirror,
        Join,
        Mapfeaturesplit,
        Mapfeaturemerge,
        Copy,
        Copyclip,
        Copybase,
        Cutclip,
        Pasteclip,
        U,
        Redo,
        MRedo,
        Trim,
        Extend,
        Pedit,
        Array,
        Offset,
        Break,
        Overlay,
        GripStretch,
        GripMove,
        GripRotate,
        GripScale,
        GripMirror,
    }
}
