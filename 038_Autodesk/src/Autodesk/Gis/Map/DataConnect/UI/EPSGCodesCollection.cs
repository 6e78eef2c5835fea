/*
 * Returns the description stored for a numeric EPSG code string, loading the shared code table
 * first if it is empty.
 */
using System;
namespace Autodesk.Gis.Map.DataConnect.UI
{
    public partial class EPSGCodesCollection
    {
        public static string GetEPSGDesc(string epsgcode)
        {
            string retVal = string.Empty;
            if (_EPSGCodes.Count == 0)
                LoadEPSG();
            // int.Parse throws on non-numeric input, and a code not in the table returns an empty
            // string.
            if (_EPSGCodes.Contains(int.Parse(epsgcode)))
                retVal = (string)_EPSGCodes[int.Parse(epsgcode)];
            return retVal;
        }
    }
}
