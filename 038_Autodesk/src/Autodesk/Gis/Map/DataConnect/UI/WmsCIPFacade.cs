/*
 * Writes WMS layer settings through the class's ImageFormat, BackgroundColor, Style, CSAssignment
 * and CombineReorder calls. The CombineImages flag of the first list element picks the mode. In
 * combined mode, element 0 supplies the format, background and coordinate system once, and
 * elements 1 onward supply styles and a reorder sequence. In separate mode, each element supplies
 * all of its settings in turn. An empty list writes nothing, and each element must be a
 * WMSLayerItem or the cast throws.
 */
using System;
using System.Collections;
using Autodesk.Gis.Map.MdfModelHelpers;
using Autodesk.Gis.Map.Constants.ClassProperties;
using Autodesk.Gis.Map.Utilities;
using System.Drawing;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// Wms CIP Facade class
    /// </summary>
    public partial class WmsCIPFacade
    {
        /// <summary>
        /// Saves the cip.
        /// </summary>
        /// <param name="featureSourceName">Name of the feature source.</param>
        /// <param name="pRasterInfos">The raster infos.</param>
        public static void SaveCIP(string featureSourceName, ArrayList pRasterInfos)
        {
            //WMS FeatureSource class
            if (pRasterInfos.Count > 0)
            {
                WMSLayerItem layerData;
                // Only element 0's flag is read, and it decides the mode for the whole list.
                if (((RasterFileItem)pRasterInfos[0]).CombineImages)
                {
                    //CombineWMSLayers === true
                    layerData = (WMSLayerItem)pRasterInfos[0];

                    ImageFormat(layerData.LayerFormat);

                    // A transparent layer writes Color.Transparent and ignores ItemColor.
                    if (!layerData.Transparent)
                    {
                        BackgroundColor(layerData.ItemColor);
                    }
                    else
                    {
                        BackgroundColor(Color.Transparent);
                    }

                    string EPSGcode = layerData.LayerEPSGCode;
                    // A null name from this lookup sends the call down the CSAssignment branch
                    // with an empty name and a false last argument.
                    string coordName = SupplementalSpatialContextInfoHelper.GetSSCICoordinateSystem(featureSourceName, EPSGcode);
                    bool isCSUnknown = false;
                    // The text after the first colon goes to EPSGCodeToMentorCode, and an empty or
                    // null result marks the system unknown; for example, "EPSG:4326" converts
                    // "4326". A code with no colon, or one ending in a colon, leaves isCSUnknown
                    // false.
                    int semiColonPosition = EPSGcode.IndexOf(':');
                    if (semiColonPosition >= 0 && semiColonPosition + 1 < EPSGcode.Length)
                    {
                        isCSUnknown |= string.IsNullOrEmpty(DataConnectUtils.EPSGCodeToMentorCode(EPSGcode.Substring(semiColonPosition + 1)));
                    }
                    if (coordName != null)
                    {
                        CSAssignment(EPSGcode, coordName, isCSUnknown, true);
                    }
                    else
                    {
                        CSAssignment(EPSGcode, string.Empty, isCSUnknown, false);
                    }
                    // In combined mode element 0 gets no Style call; styles come only from
                    // elements 1 onward.
                    for (int i = 1; i < pRasterInfos.Count; i++)
                    {
                        layerData = (WMSLayerItem)pRasterInfos[i];
                        Style(layerData.LayerStyle);
                    }

                    //reorder the wmslayers
                    string reorderSequence = string.Empty;
                    // Orders of elements 1 onward are checked for any drop below the previous one,
                    // and each order plus one is appended to reorderSequence.
                    bool isReordered = false;
                    int nextLayerOrder = 0;

                    for (int i = 1; i < pRasterInfos.Count; i++)
                    {
                        layerData = (WMSLayerItem)pRasterInfos[i];
                        int currentLayerOrder = layerData.Order;
                        // Example: orders 0,2,1 give "132" and set isReordered at 1 < 2, while
                        // orders 0,1,2 give "123" and leave it false. Because nextLayerOrder
                        // starts at 0, a single order of -1 gives "0" and counts as reordered.
                        isReordered = (currentLayerOrder < nextLayerOrder) ? true : isReordered;
                        nextLayerOrder = currentLayerOrder;
                        reorderSequence += (currentLayerOrder + 1).ToString();
                    }
                    if (isReordered)
                    {
                        // This is reached only when some order decreased, so a list already in
                        // sequence writes no reorder.
                        CombineReorder(reorderSequence);
                    }
                }
                else
                {
                    //CombineWmsLayers == false
                    for (int i = 0; i < pRasterInfos.Count; i++)
                    {
                        // Separate mode repeats the combined-mode steps for each element,
                        // including element 0 and its Style, and has no reorder step.
                        layerData = (WMSLayerItem)pRasterInfos[i];

                        ImageFormat(layerData.LayerFormat);

                        if (!layerData.Transparent)
                        {
                            BackgroundColor(layerData.ItemColor);
                        }
                        else
                        {
                            BackgroundColor(Color.Transparent);
                        }

                        Style(layerData.LayerStyle);

                        string EPSGcode = layerData.LayerEPSGCode;
                        string coordName = SupplementalSpatialContextInfoHelper.GetSSCICoordinateSystem(featureSourceName, EPSGcode);
                        bool isCSUnknown = false;
                        int semiColonPosition = EPSGcode.IndexOf(':');
                        if (semiColonPosition >= 0 && semiColonPosition + 1 < EPSGcode.Length)
                        {
                            isCSUnknown |= string.IsNullOrEmpty(DataConnectUtils.EPSGCodeToMentorCode(EPSGcode.Substring(semiColonPosition + 1)));
                        }
                        if (coordName != null)
                        {
                            CSAssignment(EPSGcode, coordName, isCSUnknown, true);
                        }
                        else
                        {
                            CSAssignment(EPSGcode, string.Empty, isCSUnknown, false);
                        }
                    }
                }
            }
        }

    }
}
