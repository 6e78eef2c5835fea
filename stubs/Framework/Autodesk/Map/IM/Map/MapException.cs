// Stand-in for the framework's map exception: the base of the map interface's errors.
using System;

namespace Autodesk.Map.IM.Map
{
    [Serializable]
    public class MapException : System.Exception
    {
        public MapException()
        {
        }

        public MapException(string message) : base(message)
        {
        }

        public MapException(string message, System.Exception innerException) : base(message, innerException)
        {
        }
    }
}
