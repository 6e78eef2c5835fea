/*
 * Static helpers for the data-connect UI: check-state handling over WinForms tree nodes, error
 * reporting through Module1.PushMessage, unique name generation, text wrapping, coordinate-system
 * lookup for raster items, and ODBC data-source checks in the Windows registry. The methods share
 * no state and each works only on its arguments, the registry or the message output. Several
 * recurse, down tree children or InnerException chains, so how deep they go depends on the input.
 */
namespace Autodesk.Gis.Map.DataConnect.UI;

using System;
using System.Collections;
using System.Windows.Forms;


using OSGeo.MapGuide;
using Microsoft.Win32;
using Autodesk.Gis.Map.SpatialReferenceMgd;

using System.Text;


public partial class DataConnectUtils {
    
    /// <summary>
    /// Protected so the class is not created directly; every member shown is static.
    /// </summary>
    protected DataConnectUtils() {
    }

    /// <summary>
    /// Depth-first search that stops at the first checked node. A checked node ends the search
    /// without its children being visited, and an unchecked node's subtree is searched before its
    /// later siblings. An empty collection returns false.
    /// </summary>
    public static bool AnyChecked(TreeNodeCollection treeNodes) {
        var nodes = treeNodes;
        var enumerator1 = nodes.GetEnumerator();
        while (enumerator1.MoveNext()) {
            var treeNode = (TreeNode)enumerator1.Current;
            if (treeNode.Checked) {
                return true;
            }
            else {
                if (treeNode.Nodes.Count > 0 && AnyChecked(treeNode.Nodes)) {
                    return true;
                }
            }
        }
        return false;
    }
    
    /// <summary>
    /// Sets Checked on every descendant of treeNode, but not on treeNode itself.
    /// </summary>
    public static void CheckAllChildNodes(TreeNode treeNode, bool nodeChecked) {
        var childNodes = treeNode.Nodes;
        var enumerator2 = childNodes.GetEnumerator();
        if (enumerator2.MoveNext()) {
            do {
                var node = (TreeNode)enumerator2.Current;
                node.Checked = nodeChecked;
                if (node.Nodes.Count > 0) {
                    CheckAllChildNodes(node, nodeChecked);
                }
            } while (enumerator2.MoveNext());
        }
    }
    
    public static string GetSpatialContextName(SpatialContextInfo sci) {
        if (sci == null) {
            return string.Empty;
        }
        var spatialContextName = sci.Name;
        // With vertical systems disabled, the name is cut at its first '+', so "LL84+HEIGHT"
        // becomes "LL84"; a name without '+' is returned unchanged.
        if (!AcMapVerticalCoordinateSystem.IsVerticalCSEnabled() && spatialContextName.IndexOf('+') != -1) {
            spatialContextName = spatialContextName.Substring(0, spatialContextName.IndexOf('+'));
        }
        return spatialContextName;
    }
    
    public static void PushError(string msg) {
        Module1.PushMessage(msg, AcMap.EErrType.kErrError);
    }
    
    public static void PushWarning(string msg) {
        Module1.PushMessage(msg, AcMap.EErrType.kErrWarning);
    }
    
    /// <summary>
    /// Recurses before reporting, so the innermost exception is pushed first and the outermost
    /// last, each with its own Data as parameters; null pushes nothing.
    /// </summary>
    public static void PushErrorException(Exception ex) {
        if (null != ex) {
            if (ex.InnerException != null) {
                DataConnectUtils.PushErrorException(ex.InnerException);
            }
            var htParam = ex.Data;
            DataConnectUtils.PushErrorWithParams(ex.Message, htParam);
        }
    }
    
    /// <summary>
    /// Returns the prefix plus "_" and the lowest free number from 1 up, so with "Layer_1" and
    /// "Layer_2" taken, prefix "Layer" gives "Layer_3". A null nameSet returns null, and
    /// IList.Contains decides what is taken.
    /// </summary>
    public static string GenerateUniqueName(IList nameSet, string strPrefix) {
        if (null == nameSet) {
            return null;
        }
        var uniqueName = string.Empty;
        var iUniqueIndex = 1;
        var iTimeout = 0;
        // Sequential phase: ends at the first free name or after 10000 taken ones, leaving
        // uniqueName at the last name tried.
        do {
            {
                var iSaveIndex = iUniqueIndex;
                iUniqueIndex += 1;
                var iTmepIndex = iSaveIndex;
                uniqueName = System.String.Format(strPrefix + "_{0:D}", iTmepIndex);
                if (nameSet.Contains(uniqueName)) {
                    iTimeout += 1;
                }
                else {
                    break;
                }
            }
        } while (iTimeout < 10000);
        // Fallback phase: up to 100 random suffixes from a generator seeded with the current
        // millisecond.
        if (nameSet.Contains(uniqueName)) {
            var dtStartTime = DateTime.Now;
            var numberJunker = new System.Random(dtStartTime.Millisecond);
            iTimeout = 0;
            do {
                uniqueName = System.String.Format(strPrefix + "_{0:D}", numberJunker.Next());
                if (nameSet.Contains(uniqueName)) {
                    iTimeout += 1;
                }
                else {
                    break;
                }
            } while (iTimeout < 100);
        }
        // Both phases found only taken names, so callers get null.
        if (nameSet.Contains(uniqueName)) {
            uniqueName = null;
        }
        return uniqueName;
    }
    
    /// <summary>
    /// A non-empty CoordinateSystemOverride wins, whatever its type field says; otherwise the
    /// spatial context's WKT is converted. Returns null when there is no spatial context, the WKT
    /// is empty or the conversion yields nothing.
    /// </summary>
    public static string GetMentorCSFromRFI(RasterFileItem rfi) {
        string mentorCS = null;
        if (!string.IsNullOrEmpty(rfi.CoordinateSystemOverride)) {
            mentorCS = rfi.CoordinateSystemOverride;
        }
        else {
            var sci = rfi.SpatialContextInfo;
            if (sci != null) {
                var wkt = sci.CoordinateSystemWkt;
                if (string.IsNullOrEmpty(wkt)) {
                    return null;
                }
                mentorCS = FdoWKTStringMapsToMentorCS(wkt);
                if (string.IsNullOrEmpty(mentorCS)) {
                    return null;
                }
            }
        }
        return mentorCS;
    }
    
    /// <summary>
    /// Unlike PushErrorException, this pushes the outer message first and then each inner one,
    /// without Data parameters.
    /// </summary>
    public static void ReportManagedException(Exception pException) {
        if (pException != null) {
            Module1.PushMessage(pException.Message, AcMap.EErrType.kErrError);
            var iEx = pException.InnerException;
            if (iEx != null) {
                ReportManagedException(iEx);
            }
        }
    }
    
    // wrap strSrc in nWrapLen
    public static string StringWrapper(string strSrc, int nWrapLen) {
        if (null == strSrc || nWrapLen < 2) {
            throw new ArgumentException();
        }
        var builder = new StringBuilder();
        System.Int32 index;
        {
            index = 0;
            // Full chunks of nWrapLen are cut while more than nWrapLen characters follow the chunk
            // start, and the rest is appended afterwards. For 10 characters and nWrapLen 4, chunks
            // start at 0 and 4, index ends at 8 and "89" is added, giving lines of 4, 4 and 2. A
            // string no longer than nWrapLen comes back whole.
            if (0 < strSrc.Length - nWrapLen) {
                do {
                    builder.Append(strSrc.Substring(index, nWrapLen));
                    if (index < (strSrc.Length - nWrapLen)) {
                        builder.Append(System.Environment.NewLine);
                    }
                    index = index + nWrapLen;
                } while (!(index >= (strSrc.Length - nWrapLen)));
            }
        }
        if (index < strSrc.Length) {
            builder.Append(strSrc.Substring(index));
        }
        return builder.ToString();
    }
    
    /// <summary>
    /// Both lookups always run and both fill hashTable; the result is true only when both succeed.
    /// </summary>
    public static bool GetOdbcClassItems(string strConfiguration, bool bQualifiedClassName, Hashtable hashTable) {
        var identityFound = GetOdbcClassIdentity(strConfiguration, bQualifiedClassName, hashTable);
        var columnsFound = GetOdbcClassXYZColumns(strConfiguration, bQualifiedClassName, hashTable);
        if (identityFound && columnsFound) {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// A name counts as Excel when its entry in the ODBC data sources list holds a string
    /// containing "Excel". The current user's list is checked first and the local machine's second.
    /// Both comparisons are case-sensitive, and a match under the current user returns at once.
    /// </summary>
    public static bool IsExcelDsn(string name) {
        var isExcel = false;
        var hkcuDsnKey = Registry.CurrentUser.OpenSubKey(@"software\odbc\odbc.ini\odbc data sources");
        if (hkcuDsnKey != null) {
            var hkcuDsnNames = hkcuDsnKey.GetValueNames();
            if (hkcuDsnNames != null) {
                {
                    var iDsnInstCount = 0;
                    if (0 < hkcuDsnNames.Length) {
                        do {
                            var strDsnItemName = hkcuDsnNames[iDsnInstCount];
                            if (strDsnItemName == name) {
                                var strDriver = hkcuDsnKey.GetValue(strDsnItemName) as string;
                                if (strDriver != null) {
                                    if (strDriver.Contains(@"Excel")) {
                                        isExcel = true;
                                        break;
                                    }
                                }
                            }
                            iDsnInstCount += 1;
                        } while (iDsnInstCount < hkcuDsnNames.Length);
                    }
                }
            }
            hkcuDsnKey.Close();
            if (isExcel) {
                return isExcel;
            }
        }
        // Reached when the current-user key is absent or gave no match.
        var hklmDsnKey = Registry.LocalMachine.OpenSubKey(@"software\odbc\odbc.ini\odbc data sources");
        if (hklmDsnKey != null) {
            var hklmDsnNames = hklmDsnKey.GetValueNames();
            if (hklmDsnNames != null) {
                {
                    var iDsnInstCount = 0;
                    if (0 < hklmDsnNames.Length) {
                        do {
                            var strDsnItemName = hklmDsnNames[iDsnInstCount];
                            if (strDsnItemName == name) {
                                var strDriver = hklmDsnKey.GetValue(strDsnItemName) as string;
                                if (strDriver != null) {
                                    if (strDriver.Contains(@"Excel")) {
                                        isExcel = true;
                                        break;
                                    }
                                }
                            }
                            iDsnInstCount += 1;
                        } while (iDsnInstCount < hklmDsnNames.Length);
                    }
                }
            }
            hklmDsnKey.Close();
        }
        return isExcel;
    }
    
    public static string GetLocalHostName() {
        return "";
    }
    
    /// <summary>
    /// For example "schema-dot-table" becomes "schema.table"; null stays null.
    /// </summary>
    public static string ReplaceDot(string inputStr) {
        if (null == inputStr) {
            return null;
        }
        return inputStr.Replace(@"-dot-", @".");
    }
}
