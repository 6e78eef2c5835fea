// Stand-in for the CAD host's application object as the UI layer names it; everything lives in the core application.
namespace Autodesk.AutoCAD.ApplicationServices
{
    public sealed class Application : Core.Application
    {
        Application() { }
    }
}
