/*
 * Declares static P/Invoke entry points into two native ARX modules. Strings are passed as UTF-16,
 * Boolean flags use the default 4-byte BOOL marshaling, and the int results come back as 32-bit
 * integers.
 */
using System;
using System.Runtime.InteropServices;

namespace Autodesk.Map.IM.MapToAcad.UI
{
    class MapToAcadArxWrapper
    {
        [DllImport("MapToAcad.arx", EntryPoint = "ExportDWG", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I4)]
        public static extern int ExportDWG(
            [In]   Boolean      generateXData,
            [In]   Boolean      generateOneEntityPerFeature,
            [In]   String       saveFilePath,
            [In]   int          saveFormat,
            [In]   String       dwtFilePath);

        /// <summary>
        /// Same leading arguments as ExportDWG, followed by a rectangle given as min then max
        /// corner coordinates and a scale, all as doubles in this order.
        /// </summary>
        [DllImport("MapToAcad.arx", EntryPoint = "ExportDWGWithSelection", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I4)]
        public static extern int ExportDWGWithSelection(
            [In]   Boolean generateXData,
            [In]   Boolean generateOneEntityPerFeature,
            [In]   String  saveFilePath,
            [In]   int     saveFormat,
            [In]   String  dwtFilePath,
            [In]   double  minx,
            [In]   double  miny,
            [In]   double  maxx,
            [In]   double  maxy,
            [In]   double  mapScale);

        /// <summary>
        /// Shares the managed name with the five-argument ExportDWG but binds a different module's
        /// export; only the parameter list tells the overloads apart.
        /// </summary>
        [DllImport("AcMapDisplayManagement.arx", EntryPoint = "ExportDWG", CharSet = CharSet.Unicode)]
        public static extern void ExportDWG(String fileName);
    }
}
