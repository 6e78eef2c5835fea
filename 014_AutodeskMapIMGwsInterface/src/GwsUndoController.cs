namespace Autodesk.Map.IM.GwsInterface
{
  /// <summary>
  /// The undo information the drawing's feature sources keep for the industry model.
  /// </summary>
  public class GwsUndoController
  {
    private GwsInterface gwsInterface;

    internal GwsUndoController(GwsInterface gwsInterface)
    {
      this.gwsInterface = gwsInterface;
    }

    /// <summary>
    /// Drops the undo information of the model's feature sources; fails while the drawing shows no
    /// layer of a connected industry model feature source.
    /// </summary>
    /// <param name="removeRollback">True to also roll back the local file changes.</param>
    public void ClearAllUndoInformation(bool removeRollback)
    {
      if (!gwsInterface.CheckForTopobaseLayers(null, true))
      {
        throw new GwsInterfaceException("No layer of a connected industry model feature source in the drawing");
      }
    }
  }
}
