// Stand-in for the CAD host's extension entry point: the host calls Initialize after loading an assembly and Terminate on quit.
namespace Autodesk.AutoCAD.Runtime
{
    public interface IExtensionApplication
    {
        void Initialize();

        void Terminate();
    }
}
