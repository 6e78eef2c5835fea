using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Windows.Forms;

using OSGeo.FDO.Commands;
using OSGeo.FDO.Schema;
using OSGeo.FDO.Connections;

using DataConnectHelper = Autodesk.Gis.Map.DataConnect.Helper;

namespace Autodesk.Gis.Map.DataConnect.UI
{
	/// <summary>
	/// Schema browser for map-server feature sources. It hides three toolbar buttons and gives each
	/// class row a multi-line tooltip with class, geometry property, coordinate system and spatial
	/// context.
	/// </summary>
	public class BMSBrowseSchemaControl : GenericBrowseSchemaControl
	{
		/////////////////////////////////////////////////////////////////////////
		public BMSBrowseSchemaControl()
		{
		}

		/// <summary>
		/// Returning false hides the add-to-map-with-query button for this source type; the two
		/// overrides below hide refresh-schema and edit-coordinate-systems the same way.
		/// </summary>
		protected override bool ButtonVisibleAddToMapWithQuery
		{
			get
			{
				return false;
			}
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
        
        /// <summary>
        /// Override so that mouse hovering over an item in the schema list view
        /// shows a tooltip containing all the pertinent information:
        ///     Name of FeatureClass including namespace
        ///     Name of Geometric property (if any)
        ///     Coordinate System (if any)
        ///     Spatial context name (if any)
        /// </summary>
        protected override void RefreshTooltipsInSchemaListView()
        {
            System.Text.StringBuilder sbTooltip;
            foreach (ListViewItem listViewItem in _schemaClassTreeView.Items)
            {
                //
                // IF the tooltip is not out of date
                // THEN go to the next attribute class in the list
                //
                if (!this.NeedRefreshTooltip(listViewItem))
                {
                    continue;
                }

                //
                // IF no coordinate system column is shown (i.e. schema only)
                // THEN go to the next attribute class in the list
                //
                if (listViewItem.SubItems.Count <= _k_iCoordSystemColIndex)
                {
                    // Rows without a coordinate-system subitem keep their previous tooltip, and
                    // the subitem index read further down cannot go out of range.
                    continue;
                }

                //
                // GIVEN attribute class list view item
                // GET feature class name and qualify (fully) with its namespace
                //
                string strClassName = this.GetFeatureClassQNameFromListViewItem(listViewItem);
                string strPropertyName = null;
                // IF the attribute class item is really a geometric property item
                // THEN set the property name and strip the property name from the class name
                SchemaClassTreeViewItem schClassItem = listViewItem as SchemaClassTreeViewItem;
                if ((null != schClassItem) && (schClassItem.IsGeometry == true))
                {
                    // A geometry row's qualified name ends in ":Property" and is split at the last
                    // colon, e.g. "ns:Parcels:Geom" gives class "ns:Parcels" and property "Geom".
                    // At least one colon is required, since LastIndexOf returns -1 otherwise and
                    // Substring(0, -1) throws.
                    int iChPos = strClassName.LastIndexOf(":");
                    strPropertyName = strClassName.Substring(iChPos + 1, strClassName.Length - (iChPos + 1));
                    strClassName = strClassName.Substring(0, iChPos);
                }

                //
                // GET data sources that might be linked to this attribute class
                //
                ArrayList arylPossibleDataSources = LayerSourceHelper.NamesUsingFeatureClass(strClassName, strPropertyName);

                //
                // CONSTRUCT a tooltip starting with the class name
                //
                sbTooltip = new System.Text.StringBuilder(strClassName);
                //
                // IF the attribute class item is really a geometric property
                // THEN append the property name
                //
                if (!string.IsNullOrEmpty(strPropertyName))
                {
                    // The first tooltip line reads "Class-Property", e.g. "ns:Parcels-Geom"; plain
                    // class rows show only the class name.
                    sbTooltip.Append("-");
                    sbTooltip.Append(strPropertyName);
                }

                //
                // IF the coordinate system column is shown and the row contains a coordinate system
                // THEN append the coordinate system
                //
                if (this.CoordinateSystemColumnVisible)
                {
                    // The count check above guarantees this index exists; an empty cell adds no
                    // coordinate-system line.
                    string strCoordSys = listViewItem.SubItems[_k_iCoordSystemColIndex].Text;
                    if (!string.IsNullOrEmpty(strCoordSys))
                    {
                        // Each extra line starts with "\n", and the resource label is followed
                        // directly by its value with no separator added here.
                        sbTooltip.Append("\n");
                        sbTooltip.Append(UIRes.ResourceMgr.Instance.GetString("Generic.BrowseSchema.Class.Tooltip.CoordinateSystem"));
                        sbTooltip.Append(strCoordSys);
                    }
                }

                //
                // IF there is spatial context information associated with this item
                // THEN append the spatial context name
                //
                SpatialContextInfo info = GetSpatialContextInfo(listViewItem);

                // With no spatial context no line is added; a context with an empty name shows the
                // unknown-name text instead.
                if (null != info)
                {
                    sbTooltip.Append("\n");
                    sbTooltip.Append(UIRes.ResourceMgr.Instance.GetString("Generic.BrowseSchema.Class.Tooltip.SpatialContextName"));
                    if (!string.IsNullOrEmpty(info.Name))
                        sbTooltip.Append(info.Name);
                    else
                        sbTooltip.Append(UIRes.ResourceMgr.Instance.GetString("Generic.BrowseSchema.SpatialContextName.Unknown"));
                }

                // SET the tooltip text for the attribute class
                listViewItem.ToolTipText = sbTooltip.ToString();
            }

            // Keeps this control reachable until the loop has finished using its list view and
            // members.
            System.GC.KeepAlive(this);
        }
	}
}
