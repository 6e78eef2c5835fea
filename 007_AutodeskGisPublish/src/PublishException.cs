using System;

namespace Autodesk.Gis.Publish
{
    /// <summary>
    /// A publish failure whose message is fit to show as it is.
    /// </summary>
    public class PublishException : Exception
    {
        public PublishException(string message)
            : base(message)
        {
        }
    }
}
