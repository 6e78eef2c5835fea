// Stand-in for the CAD host's outcome of one jig sample.
namespace Autodesk.AutoCAD.EditorInput
{
    public enum SamplerStatus
    {
        OK,
        NoChange,
        Cancel
    }
}
