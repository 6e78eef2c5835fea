using System;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Windows.Forms;
using OSGeo.MapGuide;
using Autodesk.Gis.Map.DataConnect.UI.UIRes;

namespace Autodesk.Gis.Map.DataConnect.UI
{
  /// <summary>
  /// Schema panel narrowed to the one class and geometry named by _className and _geometryName.
  /// Refresh, coordinate-system editing and both add-to-map buttons are hidden.
  /// </summary>
  public class GenericConfigureLayerControl : GenericBrowseSchemaControl
  {
    private System.ComponentModel.IContainer components = null;
    protected string _schemaName;
    protected string _className;
    protected string _geometryName;

    /// <summary>
    /// Initializes a new instance of the GenericConfigureLayerControl class.
    /// </summary>
    public GenericConfigureLayerControl()
      : base()
    {
      _schemaName = string.Empty;
      _className = string.Empty;

      try
      {
        InitializeComponent();
        labelAddDataHelp.Text = ResourceMgr.Instance.GetString("Generic.ConfigureLayer.Help");
        // The user cannot select any classes to be appended to the map!
        // IsClassVisible() will only let the matching class through...
        // ... and set CheckBoxes to false to make it obvious which class is being configured.
        _listViewSchema.CheckBoxes = false;
        SetForceLoadFullSchema(true);
      }
      catch
      {
        // Releases the partly built control before the exception propagates, so a failed
        // construction leaves no live components behind.
        Dispose(true);
        throw;
      }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        try
        {
          if (components != null)
            components.Dispose();
        }
        finally
        {
          // Sits in finally so the base still disposes when components.Dispose throws.
          base.Dispose(disposing);
        }
      }
      else
        base.Dispose(disposing);
    }

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GenericConfigureLayerControl));
      this.SuspendLayout();
      // 
      // GenericConfigureLayerControl
      // 
      this.Name = "GenericConfigureLayerControl";
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    /// <summary>
    /// Shows only the configured class, and only inside a visible schema. Under a WFS provider two
    /// more spellings also match: "Roads" shows when _className is "RoadsFeature", and "Roads_"
    /// shows when _className is "Roads". A null or empty class name never shows.
    /// </summary>
    /// <summary>Reads the schema, class and geometry of the plugin's layer, then shows the source.</summary>
    protected override void RefreshAll()
    {
      var layer = Autodesk.Gis.Map.Platform.AcMapMap.GetCurrentMap()?.GetLayers().FirstOrDefault(l => l.GetName() == _plugin.LayerSourceName);
      string qualifiedName = layer?.GetFeatureClassName() ?? string.Empty;
      int colon = qualifiedName.IndexOf(':');
      _schemaName = colon < 0 ? string.Empty : qualifiedName.Substring(0, colon);
      _className = qualifiedName.Substring(colon + 1);
      _geometryName = (layer as Autodesk.Gis.Map.Platform.AcMapLayer)?.GeometryPropertyName;
      base.RefreshAll();
    }

    public override unsafe bool IsSchemaVisible(void* pSchema)
    {
      return FromHandle<OSGeo.FDO.Schema.FeatureSchema>(pSchema)?.Name == _schemaName;
    }

    public override unsafe bool IsClassVisible(void* pSchema, string className)
    {
      bool bVisible = false;
      if (IsSchemaVisible(pSchema))
      {
        if (!string.IsNullOrEmpty(className))
        {
          // Check class Name is same
          bVisible = _className == className;
          if (!bVisible)
          {
            // WFS hacks here for class name retrieved from Selected Resource Id 
            // is different from the one returned from DescribeSchema operation
            // since WFS plugin appends "Feature" to the class name in DescribeSchema
            if (_plugin.ProviderName.Contains("OSGeo.WFS"))
            {
              // Feature layer is registered with feature class name appended with "Feature"
              string testClassName = className + "Feature";
              bVisible = _className == testClassName;
              if (!bVisible)
              {
                // class name from selected id does not appended with "_"
                if (className.EndsWith("_"))
                {
                  // check with replaced string
                  string substituteClassName = className.Substring(0, className.Length - 1);
                  bVisible = _className == substituteClassName;
                }
              }
            }
          }
        }
      }
      return bVisible;
    }

    public override string GetDisplayClassIfSingle()
    {
      // With nothing assigned this yields ":". For example, schema "Main" and class "Roads" give
      // "Main:Roads".
      return _schemaName + ":" + _className;
    }

    public override bool IsGeometryVisible(string geometryName)
    {
      if (string.IsNullOrEmpty(geometryName))
        return false;

      // _geometryName is never assigned in this class, so until it is set no geometry is shown.
      return _geometryName == geometryName;
    }

    // Return true if the cell is editable for that column and row
    // override for can edit this columnlistview cell

    protected override bool IsColumnComboBoxEditable(int iCol, int iRow)
    {
        // Every combo box cell is read-only in this panel, whatever the column or row.
        return false;
    }

    protected override bool ButtonVisibleRefreshSchema
    {
      get
      {
        return false;
      }
    }

    protected override bool ButtonVisibleEditCoordinateSystems
    {
      get
      {
        return false;
      }
    }

    protected override bool ButtonVisibleAddToMap
    {
      get
      {
        return false;
      }
    }

    protected override bool ButtonVisibleAddToMapWithQuery
    {
      get
      {
        return false;
      }
    }
  }
}
