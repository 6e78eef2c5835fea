namespace Autodesk.Gis.Map.DataConnect.UI;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;
using Autodesk.Gis.Map.Platform;
using Autodesk.Gis.Map.SpatialReferenceMgd;
using OSGeo.MapGuide;

/// <summary>
/// The half of the utilities that spoke to the map: its error stack, coordinate systems, layers and the
/// settings kept between uses of the palette.
/// </summary>
public partial class DataConnectUtils {

    private static readonly Dictionary<string, string> recentFolders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    /// <summary>The provider selected when the palette last closed.</summary>
    public static string LastSelectedProvider { get; set; }

    /// <summary>Shows the map's error stack under the title and empties it.</summary>
    public static void ShowMapErrorStackDialog(string title) {
        AcMapErrorStack.Show(title);
    }

    /// <summary>Pushes the message, then each parameter as "name: value".</summary>
    public static void PushErrorWithParams(string msg, IDictionary htParam) {
        PushError(msg);
        if (htParam == null) {
            return;
        }
        foreach (DictionaryEntry entry in htParam) {
            PushError(entry.Key + ": " + entry.Value);
        }
    }

    public static string GetMostRecentFolder(string key) {
        return recentFolders.TryGetValue(key, out var folder) ? folder : string.Empty;
    }

    public static void SetMostRecentFolder(string key, string folder) {
        recentFolders[key] = folder;
    }

    /// <summary>The proxy last used for a web connection; the console host keeps none, so false.</summary>
    public static bool GetRecentProxySettings(ref string server, ref string port, ref string userName, ref string password) {
        return false;
    }

    /// <summary>The system's proxy for web requests ("http_proxy" here); false when there is none.</summary>
    public static bool GetIEProxySettings(ref string server, ref string port) {
        string proxy = Environment.GetEnvironmentVariable("http_proxy");
        if (string.IsNullOrEmpty(proxy) || !Uri.TryCreate(proxy, UriKind.Absolute, out var uri)) {
            return false;
        }
        server = uri.Host;
        port = uri.Port.ToString();
        return true;
    }

    /// <summary>The library code of the EPSG code; empty when the library has none.</summary>
    public static string EPSGCodeToMentorCode(string epsgCode) {
        return int.TryParse(epsgCode, out int code) ? AcMapCoordinateSystemCatalog.FromEpsg(code)?.Code ?? string.Empty : string.Empty;
    }

    /// <summary>The EPSG code of the library code; empty when it has none.</summary>
    public static string MentorCodeToEPSGCode(string mentorCode) {
        var entry = AcMapCoordinateSystemCatalog.FromCode(mentorCode);
        return entry == null ? string.Empty : entry.Epsg.ToString();
    }

    public static string FdoWKTStringMapsToMentorCS(string wkt) {
        return AcMapCoordinateSystemCatalog.FromWkt(wkt)?.Code ?? string.Empty;
    }

    /// <summary>The map's system: code, description, units, then the vertical system's code, description, units.</summary>
    public static string[] GetMapCurrentCoordinateSystem() {
        var map = AcMapMap.GetCurrentMap();
        var cs = AcMapCoordinateSystemCatalog.FromCode(map?.CoordinateSystem);
        var vcs = AcMapCoordinateSystemCatalog.FromCode(map?.VerticalCoordinateSystem);
        return new[] {
            map?.CoordinateSystem ?? string.Empty, cs?.Description ?? string.Empty, cs?.Units ?? string.Empty,
            map?.VerticalCoordinateSystem ?? string.Empty, vcs?.Description ?? string.Empty, vcs?.Units ?? string.Empty
        };
    }

    /// <summary>Redraws the map's layers that draw from the feature source.</summary>
    public static void RefreshLayers(string featureSourceName, IList changedSpatialContexts) {
        var map = AcMapMap.GetCurrentMap();
        if (map == null) {
            return;
        }
        string id = FeatureSourceHelper.URIForName(featureSourceName);
        foreach (MgLayerBase layer in map.GetLayers()) {
            if (layer.GetFeatureSourceId() == id) {
                (layer as AcMapLayer)?.ForceRefresh();
            }
        }
    }

    /// <summary>Adds an OdbcClassItem per class of the configuration that names identity properties.</summary>
    private static bool GetOdbcClassIdentity(string strConfiguration, bool bQualifiedClassName, Hashtable hashTable) {
        bool found = false;
        foreach (var classElement in OdbcClasses(strConfiguration)) {
            var item = OdbcItem(classElement, bQualifiedClassName, hashTable);
            foreach (var identity in classElement.Descendants()) {
                if (identity.Name.LocalName == "Identity" || identity.Name.LocalName == "IdentityProperty") {
                    item.Identity = item.Identity ?? new System.Collections.Specialized.StringCollection();
                    item.Identity.Add((string)identity.Attribute("name") ?? identity.Value);
                    found = true;
                }
            }
        }
        return found;
    }

    /// <summary>Adds the X, Y and Z columns of each class's point geometry.</summary>
    private static bool GetOdbcClassXYZColumns(string strConfiguration, bool bQualifiedClassName, Hashtable hashTable) {
        bool found = false;
        foreach (var classElement in OdbcClasses(strConfiguration)) {
            foreach (var point in classElement.Descendants()) {
                var x = point.Attribute("xColumnName");
                if (x == null) {
                    continue;
                }
                var item = OdbcItem(classElement, bQualifiedClassName, hashTable);
                item.GeometricPropertyName = (string)point.Attribute("name");
                item.XColumnName = (string)x;
                item.YColumnName = (string)point.Attribute("yColumnName");
                item.ZColumnName = (string)point.Attribute("zColumnName");
                found = true;
            }
        }
        return found;
    }

    private static IEnumerable<XElement> OdbcClasses(string strConfiguration) {
        if (string.IsNullOrEmpty(strConfiguration)) {
            return new XElement[0];
        }
        var classes = new List<XElement>();
        foreach (var element in XDocument.Parse(strConfiguration).Descendants()) {
            if (element.Name.LocalName == "complexType" || element.Name.LocalName == "Class") {
                classes.Add(element);
            }
        }
        return classes;
    }

    private static OdbcClassItem OdbcItem(XElement classElement, bool bQualifiedClassName, Hashtable hashTable) {
        string name = (string)classElement.Attribute("name");
        XElement schema = classElement.Parent;
        while (schema != null && schema.Name.LocalName != "schema" && schema.Name.LocalName != "Schema") {
            schema = schema.Parent;
        }
        if (bQualifiedClassName && schema?.Attribute("name") != null) {
            name = (string)schema.Attribute("name") + ":" + name;
        }
        if (!(hashTable[name] is OdbcClassItem item)) {
            hashTable[name] = item = new OdbcClassItem(name);
        }
        return item;
    }

    /// <summary>
    /// What a page's Connect button does: connects the plugin's feature source and selects it in the palette,
    /// or shows the error stack when it does not open.
    /// </summary>
    internal static void ConnectFromPage(IDataConnectPlugin plugin, string connectionName) {
        if (plugin == null || plugin.ConnectionState == OSGeo.FDO.Connections.ConnectionState.ConnectionState_Open) {
            return;
        }
        OSGeo.FDO.Connections.ConnectionState state;
        using (new WaitCursor()) {
            state = plugin.Connect();
        }
        if (state == OSGeo.FDO.Connections.ConnectionState.ConnectionState_Open) {
            plugin.DataConnectUI.ConnectedToFeatureSource(connectionName);
        }
        else {
            PushError(UIRes.ResourceMgr.Instance.GetString("Connection.Error.FailedToConnect"));
            ShowMapErrorStackDialog(UIRes.ResourceMgr.Instance.GetString("AcMapDataConnectUI.PaletteSet.Name"));
        }
    }

    /// <summary>
    /// Lists the data stores that a connection with the plugin's parameters offers, then the "create new" entry;
    /// the typed name stays.
    /// </summary>
    internal static void ListDataStores(IDataConnectPlugin plugin, System.Windows.Forms.ComboBox comboBox, string createNewItem, ref bool needsUpdating) {
        if (needsUpdating) {
            ListDataStores(plugin, comboBox, createNewItem);
            needsUpdating = false;
        }
    }

    internal static void ListDataStores(IDataConnectPlugin plugin, System.Windows.Forms.ComboBox comboBox, string createNewItem) {
        string text = comboBox.Text;
        comboBox.Items.Clear();
        if (plugin is BaseDataConnectPlugin basePlugin) {
            using (var connection = OSGeo.FDO.ClientServices.FeatureAccessManager.GetConnectionManager().CreateConnection(basePlugin.ProviderName)) {
                var properties = connection.ConnectionInfo.ConnectionProperties;
                foreach (DictionaryEntry parameter in basePlugin.ConnectionParameters) {
                    properties.SetProperty((string)parameter.Key, Convert.ToString(parameter.Value));
                }
                comboBox.Items.AddRange(properties.EnumeratePropertyValues("DataStore"));
            }
        }
        if (!string.IsNullOrEmpty(createNewItem)) {
            comboBox.Items.Add(createNewItem);
        }
        comboBox.Text = text;
    }
}
