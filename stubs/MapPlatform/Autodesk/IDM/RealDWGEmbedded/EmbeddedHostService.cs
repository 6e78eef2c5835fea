// Stand-in for the embedded drawing engine's host service: the engine is not rebuilt; this keeps the folder it would be started from.
namespace Autodesk.IDM.RealDWGEmbedded
{
    public static class EmbeddedHostService
    {
        public static string RootFolder { get; private set; }

        public static void Initialize(string rootFolder)
        {
            RootFolder = rootFolder;
        }
    }
}
