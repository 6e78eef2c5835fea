using System;
using OSGeo.FDO.Connections;

namespace Autodesk.Gis.Map.DataConnect.UI
{
  /// <summary>
  /// Schema panel for geopackage sources, with both add-to-map buttons shown.
  /// </summary>
  public class GeoPackageBrowseSchemaControl : GenericBrowseSchemaControl
  {
    /// <summary>
    /// Initializes a new instance of the GeoPackageBrowseSchemaControl class.
    /// </summary>
    public GeoPackageBrowseSchemaControl()
      : base()
    {}

    protected override bool ButtonVisibleAddToMap
    {
      get
      {
        return true;
      }
    }

    protected override bool ButtonVisibleAddToMapWithQuery
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// Raster classes get no geometry child items; all other classes go through the base.
    /// </summary>
    protected override unsafe void AddGeometryItems(SchemaClassTreeViewItem item, FdoClassDefinition* classDef, FdoIConnection* pConnection)
    {
      // coverages not yet supported
      if (!IsRasterClass(classDef))
        base.AddGeometryItems(item, classDef, pConnection);
    }

    protected override void RefreshCoordinateSystemsInSchemaListView()
    {
      if (this.CoordinateSystemColumnVisible)
      {
        // Per-refresh cache from a spatial context's WKT to the resolved coordinate system text,
        // so items sharing a WKT are resolved once.
        System.Collections.Hashtable wktCsHashtable = new System.Collections.Hashtable();
        foreach (System.Windows.Forms.ListViewItem viewItem in _schemaClassTreeView.Items)
        {
          SchemaClassTreeViewItem item = viewItem as SchemaClassTreeViewItem;
          if (null == item)
            continue;
          // Skips items still loading, rows that are neither class nor geometry, and rows lacking
          // the coordinate system column.
          if (item.State != SchemaClassTreeViewItem.States.Completed)
            continue;
          if (!SchemaClassTreeView.IsClassOrGeometryItem(item))
            continue;
          if (item.IsFeatureClass && !item.IsExpanded)
            continue; // For a multi-geometry feature class, the SQLite provider only supports getting an extent after the user has expanded the geometries
          if (viewItem.SubItems.Count <= _k_iCoordSystemColIndex)
            continue;

          SpatialContextInfo spatialContext = GetSpatialContextInfo(viewItem);
          bool bFoundInHashtable = false;
          string wkt = null;
          object oCachedCoordinateSystem = null;
          if ((null != spatialContext) && !string.IsNullOrEmpty(spatialContext.CoordinateSystemWkt))
          {
            oCachedCoordinateSystem = wktCsHashtable[spatialContext.CoordinateSystemWkt];
            if (null != oCachedCoordinateSystem)
            {
              wkt = oCachedCoordinateSystem.ToString();
              bFoundInHashtable = true;
            }
          }

          // On a cache miss, or when the context has no WKT, resolves using any override stored
          // for this feature source.
          if (null == oCachedCoordinateSystem)
            wkt = CoordSysUtils.GetCoordinateSystemWithOverrideForSpatialContext(_plugin.FeatureSourceName, spatialContext);

          // The unknown placeholder is cached like any other result, so later items with the same
          // WKT reuse it.
          if (string.IsNullOrEmpty(wkt))
            wkt = _strCsUnknown;

          // Now, save to the hashtable if we need to.
          if ((null != spatialContext) && (!bFoundInHashtable)
              && !string.IsNullOrEmpty(spatialContext.CoordinateSystemWkt))
          {
            // If coordinate system wkt is same with the CoordinateSystem (Name), we don't
            // need store them in hashtable
            if (spatialContext.CoordinateSystem != spatialContext.CoordinateSystemWkt)
            {
              // Nothing is cached when name and WKT are equal. Hashtable returns null for a
              // missing key, so this check keeps Add from throwing on a duplicate WKT.
              if (null == wktCsHashtable[spatialContext.CoordinateSystemWkt])
              {
                // No test for errors, in case there are multiple spatial contexts with the same wkt name
                wktCsHashtable.Add(spatialContext.CoordinateSystemWkt, wkt);
              }
            }
          }

          // Store the complete WKT string
          System.Windows.Forms.ListViewItem.ListViewSubItem subItem = viewItem.SubItems[_k_iCoordSystemColIndex];

          // The cell is rewritten only when the text differs ignoring case, and a rewrite also
          // clears any non-black or italic styling.
          if (!string.Equals(wkt, subItem.Text, StringComparison.InvariantCultureIgnoreCase))
          {
            subItem.Text = wkt;
            if (subItem.ForeColor != System.Drawing.Color.Black)
              subItem.ForeColor = System.Drawing.Color.Black;
            if (subItem.Font.Italic)
              subItem.Font = new System.Drawing.Font(subItem.Font, System.Drawing.FontStyle.Regular);
          }
        }
      }
    }
  }
}
