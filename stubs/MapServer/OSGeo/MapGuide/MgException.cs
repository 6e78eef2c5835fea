// Stand-in for the map server's base exception.
using System;

namespace OSGeo.MapGuide
{
    public class MgException : Exception
    {
        public MgException(string message) : base(message)
        {
        }
    }
}
