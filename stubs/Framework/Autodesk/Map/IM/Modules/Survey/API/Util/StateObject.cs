// Stand-in for StateObject.
namespace Autodesk.Map.IM.Modules.Survey.API.Util
{
    public class StateObject
    {
    }
}
