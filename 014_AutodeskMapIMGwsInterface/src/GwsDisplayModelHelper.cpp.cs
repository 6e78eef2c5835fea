using System;
using System.Runtime.InteropServices;

namespace Autodesk.Map.IM.GwsInterface
{
  public class GwsDisplayModelHelper
  {
    private unsafe AcMapRMEventListener* pListener;

    public unsafe GwsDisplayModelHelper()
    {
      pListener = null;
    }

    /// <summary>
    /// This validates a symbol name (like a block or layer name).
    /// </summary>
    /// <param name="symbolName"></param>
    /// <returns></returns>
    public static unsafe bool ValidateSymbolName ( string symbolName )
    {
      bool valid;
      // The string is copied to unmanaged memory, which is freed in finally even if the native
      // call throws.
      IntPtr pSymbolName = Marshal.StringToHGlobalUni( symbolName );
      try
      {
        // The symbol name counts as valid only when the native check returns exactly 5100.
        valid = (NativeMethods.acdbSNValid( (char*)pSymbolName.ToPointer(), 1) == 5100);
      }
      finally
      {
        Marshal.FreeHGlobal( pSymbolName );
      }
      return valid;
    }

    /// <summary>
    /// Event handler for notification of WMS/WMTS raster overlay drag drop processing.
    /// </summary>
    public event EventHandler<GwsDisplayModelEventArgs> LayerFileDropped;

    /// <summary>
    /// Method to raise the LayerFileDropped event.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">The event arguments.</param>
    public void raise_LayerFileDropped(object sender, GwsDisplayModelEventArgs e)
    {
      // Raising with no subscribers does nothing; the null check and the call read the field
      // separately.
      if(LayerFileDropped != null)
      {
        LayerFileDropped(sender, e);
      }
    }

    /// <summary>
    /// Event handler for notification of WMS/WMTS Raster overlay settings modification.
    /// </summary>
    public event EventHandler<GwsDisplayModelEventArgs> LayerSettingsModified;

    /// <summary>
    /// Method to raise the LayerSettingsModified event.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">The event arguments.</param>
    public void raise_LayerSettingsModified(object sender, GwsDisplayModelEventArgs e)
    {
      if(LayerSettingsModified != null)
      {
        LayerSettingsModified(sender, e);
      }
    }
  }
}
