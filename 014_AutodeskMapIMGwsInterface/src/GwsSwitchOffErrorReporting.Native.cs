namespace Autodesk.Map.IM.GwsInterface
{
  public partial class GwsSwitchOffErrorReporting
  {
    /// <summary>
    /// Ends the switch-off; nothing was switched off unless a previous state was backed up.
    /// </summary>
    private void Cleanup()
    {
      if (backUp)
      {
        backUp = false;
        previous = 0;
      }
    }
  }
}
