// Stand-in for the survey API's value holder: hands one result back from a worker thread.
namespace Autodesk.Map.IM.Modules.Survey.API.Util
{
    public class ObjectContainer
    {
        public object O { get; set; }
    }
}
