// Stand-in for the framework's command scope: a command of the whole application (None) or of one document.
namespace Autodesk.Map.IM.CommandRegistry.API
{
    public enum TBCommandFlags
    {
        None = 0,
        Document = 1,
        Modal = 2,
    }
}
