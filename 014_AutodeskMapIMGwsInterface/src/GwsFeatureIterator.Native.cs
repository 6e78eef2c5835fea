namespace Autodesk.Map.IM.GwsInterface
{
  internal partial class GwsFeatureIterator
  {
    /// <summary>
    /// Lets go of the native iterator and the ids read; the iterator reads nothing afterwards.
    /// </summary>
    private unsafe void Cleanup(bool disposing)
    {
      if (_disposed)
      {
        return;
      }
      featureIterator = null;
      if (disposing)
      {
        hashedFIDs = null;
        readnext = () => false;
      }
      _disposed = true;
    }
  }
}
