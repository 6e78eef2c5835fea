using System;
using System.Collections.Generic;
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
        // The symbol name counts as valid only when the native check returns RTNORM.
        valid = (NativeMethods.acdbSNValid( (char*)pSymbolName.ToPointer(), 1) == NativeMethods.RTNORM);
      }
      finally
      {
        Marshal.FreeHGlobal( pSymbolName );
      }
      return valid;
    }

    /// <summary>
    /// Saves the map with its layers and the names of the symbol libraries its layers use to the file.
    /// </summary>
    /// <param name="mapResourceId">The resource id of the map.</param>
    /// <param name="fileName">The file to write.</param>
    /// <param name="symbolLibraries">The symbol libraries of the layers.</param>
    public void SaveResource(string mapResourceId, string fileName, ICollection<string> symbolLibraries)
    {
      Autodesk.Gis.Map.Platform.AcMapMap map = Autodesk.Gis.Map.Platform.AcMapMap.GetCurrentMap();
      if (null == map)
      {
        throw new GwsResourceNotFoundException("No current map: " + mapResourceId);
      }
      try
      {
        using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(fileName, new System.Xml.XmlWriterSettings { Indent = true }))
        {
          writer.WriteStartElement("MapDefinition");
          writer.WriteElementString("Name", mapResourceId);
          foreach (OSGeo.MapGuide.MgLayerBase layer in map.GetLayers())
          {
            writer.WriteStartElement("MapLayer");
            writer.WriteElementString("Name", layer.GetName());
            writer.WriteElementString("ResourceId", layer.GetLayerDefinition().ToString());
            writer.WriteEndElement();
          }
          foreach (string symbolLibrary in symbolLibraries ?? new string[0])
          {
            writer.WriteElementString("SymbolLibrary", symbolLibrary);
          }
          writer.WriteEndElement();
        }
      }
      catch (System.IO.IOException ex)
      {
        throw new GwsSaveFailedException("Saving " + fileName + " failed", ex);
      }
      catch (UnauthorizedAccessException ex)
      {
        throw new GwsSaveFailedException("Saving " + fileName + " failed", ex);
      }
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
