// Stand-in for the map platform's application object: its error stack.
namespace Autodesk.Gis.Map
{
    public class MapApplication
    {
        internal MapApplication()
        {
        }

        public Utilities.ErrorStack ErrorStack { get; } = new Utilities.ErrorStack();
    }
}
