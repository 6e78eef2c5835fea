namespace Autodesk.Map.IM.MapConnector.ICEDigitizeService;

/// <summary>
/// Exception thrown if a map layer cannot be found for a layer definition.
/// </summary>
internal class NoMapLayerAvailableException : System.Exception
{
    /// <summary>
    /// Thrown by DigitizeWorker when a handler's layer definition id matches no layer in the
    /// current map.
    /// </summary>
    public NoMapLayerAvailableException()
    {
    }
}
