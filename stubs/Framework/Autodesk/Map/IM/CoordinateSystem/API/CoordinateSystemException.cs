// Stand-in for the framework's coordinate system error.
using System;

namespace Autodesk.Map.IM.CoordinateSystem.API
{
    public class CoordinateSystemException : System.Exception
    {
        public CoordinateSystemException(string message) : base(message)
        {
        }
    }
}
