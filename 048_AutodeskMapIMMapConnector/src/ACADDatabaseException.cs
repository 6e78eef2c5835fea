namespace Autodesk.Map.IM.MapConnector
{
    /// <summary>
    /// Thrown when the drawing database a map connector object needs is not there.
    /// </summary>
    public class ACADDatabaseException : MapGWSException
    {
        public ACADDatabaseException(string message)
            : base(message)
        {
        }
    }
}
