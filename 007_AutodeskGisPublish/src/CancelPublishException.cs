namespace Autodesk.Gis.Publish
{
    /// <summary>
    /// Thrown at the next check after the publish was cancelled.
    /// </summary>
    public class CancelPublishException : PublishException
    {
        public CancelPublishException(string message)
            : base(message)
        {
        }
    }
}
