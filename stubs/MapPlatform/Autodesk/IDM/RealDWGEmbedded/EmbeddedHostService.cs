// Stand-in for the embedded drawing engine's host service: the engine is not rebuilt, so initializing it does nothing.
namespace Autodesk.IDM.RealDWGEmbedded
{
    public static class EmbeddedHostService
    {
        public static void Initialize(string rootFolder)
        {
        }
    }
}
