// Stand-in for the CAD host's callback run in the application's context.
namespace Autodesk.AutoCAD.ApplicationServices
{
    public delegate void ExecuteInApplicationContextCallback(object userData);
}
