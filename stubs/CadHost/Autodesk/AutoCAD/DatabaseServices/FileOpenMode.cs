// Stand-in for the CAD host's drawing file open modes: how a drawing file is read and shared.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum FileOpenMode
    {
        OpenForReadAndReadShare = 1,
        OpenForReadAndWriteNoShare = 2,
    }
}
