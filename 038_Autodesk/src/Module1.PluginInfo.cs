/*
 * Builds case-insensitive Hashtables that map a versioned provider name to a ProviderPluginInfo
 * naming the plugin type that serves it, one table each for connection, browse-schema and
 * configure-layer plugins. The connection and browse-schema tables are first filled with built-in
 * entries, then PluginManager.TrustPath is set and matching plugin types are loaded and merged in
 * through AddProviderPluginInfoForPluginTypes. That helper writes through the indexer, so a loaded
 * plugin that declares an existing provider name replaces the built-in entry. Loading errors are
 * only printed, and the built-in table is still returned. The configure-layer table is built from
 * fixed entries only.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;
using Autodesk.Gis.Map.DataConnect.Plugins;
using Autodesk.Gis.Plugins;
using Autodesk.Gis.Map.DataConnect.UI;

internal unsafe partial class Module1
{
    /// <summary>
    /// Reads each type's DataConnectPluginAttribute and adds one ProviderPluginInfo per provider
    /// name it lists. For example, a type whose attribute lists "A" and "B" yields two entries that
    /// share the same type.
    /// </summary>
    internal static void AddProviderPluginInfoForPluginTypes(Type[] provPluginsTypes, Hashtable htProvPluginInfo)
    {
        int i;
        for (int j = 0; j < provPluginsTypes.Length; j++)
        {
            Type typePlugin = provPluginsTypes[j];
            string[] arrProviderNames;

            //Determine the provider names that this plugin is responsible for
            object[] arrProviderNameObjects = typePlugin.GetCustomAttributes(typeof(DataConnectPluginAttribute), false);
            // Requires exactly one match; with inherit false only attributes declared on the type
            // itself count, so a type with none, or with several, adds nothing.
            if (1 == arrProviderNameObjects.Length)
            {
                arrProviderNames = ((DataConnectPluginAttribute)arrProviderNameObjects[0]).ProviderNames;
                for (i = 0; i < arrProviderNames.Length; i++)
                {
                    String strProviderName = arrProviderNames[i];
                    // Indexer assignment rather than Add, so an existing key is overwritten
                    // instead of throwing. Because the table ignores case, names that differ only
                    // in case collide. Later types in the array win over earlier ones and over
                    // built-ins.
                    htProvPluginInfo[strProviderName] = new ProviderPluginInfo(strProviderName, typePlugin, false, true);
                }
            }
        }
    }

    /// <summary>
    /// Returns the connection plugin table: built-in providers, extended or overridden by types
    /// from the trusted path that implement IDataConnectConnectionPlugin.
    /// </summary>
    internal static Hashtable GetConnectionPluginInfo()
    {
        String k_strPluginManagerTrustedPath = ConnectionPluginControlFactory_GlobalStrings.k_strPluginManagerTrustedPath;

        //Create the initial table to hold the standard plugins
        Hashtable htProvPluginInfo = CollectionsUtil.CreateCaseInsensitiveHashtable();

        // Keys include the version suffix. A name with a different suffix is a different key and
        // finds no entry here.
        const String k_strArcSDE = "OSGeo.ArcSDE.4.2";
        ProviderPluginInfo arcSdePluginInfo = new ProviderPluginInfo(k_strArcSDE, typeof(ArcSDEConnectionPlugin));
        htProvPluginInfo.Add(k_strArcSDE, arcSdePluginInfo);
        const String k_strMySQL = "OSGeo.MySQL.4.2";
        ProviderPluginInfo mysqlPluginInfo = new ProviderPluginInfo(k_strMySQL, typeof(MySqlConnectionPlugin));
        htProvPluginInfo.Add(k_strMySQL, mysqlPluginInfo);
        const String k_strODBC = "OSGeo.ODBC.4.2";
        ProviderPluginInfo odbcPluginInfo = new ProviderPluginInfo(k_strODBC, typeof(ODBCConnectionPlugin));
        htProvPluginInfo.Add(k_strODBC, odbcPluginInfo);
        const String k_strOracle = "Autodesk.Oracle.4.2";
        ProviderPluginInfo oraclePluginInfo = new ProviderPluginInfo(k_strOracle, typeof(OracleConnectionPlugin));
        htProvPluginInfo.Add(k_strOracle, oraclePluginInfo);
        const String k_strRFP = "Autodesk.Raster.4.2";
        ProviderPluginInfo rfpPluginInfo = new ProviderPluginInfo(k_strRFP, typeof(RFPConnectionPlugin));
        htProvPluginInfo.Add(k_strRFP, rfpPluginInfo);
        const String k_strSDF = "OSGeo.SDF.4.2";
        ProviderPluginInfo sdfPluginInfo = new ProviderPluginInfo(k_strSDF, typeof(SDFConnectionPlugin));
        htProvPluginInfo.Add(k_strSDF, sdfPluginInfo);
        const String k_strSQLite = "OSGeo.SQLite.4.2";
        ProviderPluginInfo sqlitePluginInfo = new ProviderPluginInfo(k_strSQLite, typeof(SQLiteConnectionPlugin));
        htProvPluginInfo.Add(k_strSQLite, sqlitePluginInfo);
        const String k_strSHP = "OSGeo.SHP.4.2";
        ProviderPluginInfo shpPluginInfo = new ProviderPluginInfo(k_strSHP, typeof(SHPConnectionPlugin));
        htProvPluginInfo.Add(k_strSHP, shpPluginInfo);
        const String k_strSQLServer = "Autodesk.SqlServer.4.2";
        ProviderPluginInfo sqlserverPluginInfo = new ProviderPluginInfo(k_strSQLServer, typeof(SqlServerConnectionPlugin));
        htProvPluginInfo.Add(k_strSQLServer, sqlserverPluginInfo);
        const String k_strSQLServerSpatial = "OSGeo.SQLServerSpatial.4.2";
        ProviderPluginInfo sqlserverSpatialPluginInfo = new ProviderPluginInfo(k_strSQLServerSpatial, typeof(SqlServerSpatialConnectionPlugin));
        htProvPluginInfo.Add(k_strSQLServerSpatial, sqlserverSpatialPluginInfo);
        const String k_strPostGIS = "OSGeo.PostgreSQL.4.2";
        ProviderPluginInfo postGISPluginInfo = new ProviderPluginInfo(k_strPostGIS, typeof(PostGISConnectionPlugin));
        htProvPluginInfo.Add(k_strPostGIS, postGISPluginInfo);
        const String k_strWFS = "OSGeo.WFS.4.2";
        ProviderPluginInfo wfsPluginInfo = new ProviderPluginInfo(k_strWFS, typeof(WFSConnectionPlugin));
        htProvPluginInfo.Add(k_strWFS, wfsPluginInfo);
        const String k_strWMS = "OSGeo.WMS.4.2";
        ProviderPluginInfo wmsPluginInfo = new ProviderPluginInfo(k_strWMS, typeof(WMSConnectionPlugin));
        htProvPluginInfo.Add(k_strWMS, wmsPluginInfo);
        const String k_strDWG = "Autodesk.DWG.1.0";
        ProviderPluginInfo dwgPluginInfo = new ProviderPluginInfo(k_strDWG, typeof(DWGConnectionPlugin));
        htProvPluginInfo.Add(k_strDWG, dwgPluginInfo);
        const String k_strBMS = "Autodesk.BMS.4.2";
        ProviderPluginInfo bmsPluginInfo = new ProviderPluginInfo(k_strBMS, typeof(BMSConnectionPlugin));
        htProvPluginInfo.Add(k_strBMS, bmsPluginInfo);
        // Unlike most keys this one ends in 4.1; the browse-schema table uses the same string, so
        // the two tables stay consistent.
        const String k_strAgol = "Autodesk.ArcGISOnline.4.1";
        ProviderPluginInfo agolPluginInfo = new ProviderPluginInfo(k_strAgol, typeof(AgolConnectionPlugin));
        htProvPluginInfo.Add(k_strAgol, agolPluginInfo);
        const String k_strWmtsPlugin = "Autodesk.WMTS.4.2";
        ProviderPluginInfo wmtsPluginInfo = new ProviderPluginInfo(k_strWmtsPlugin, typeof(WmtsConnectionPlugin));
        htProvPluginInfo.Add(k_strWmtsPlugin, wmtsPluginInfo);
        const String k_strFDGB = "Autodesk.FGDB.4.2";
        ProviderPluginInfo fgdbPluginInfo = new ProviderPluginInfo(k_strFDGB, typeof(FGDBConnectionPlugin));
        htProvPluginInfo.Add(k_strFDGB, fgdbPluginInfo);
        const String k_strGPKG = "Autodesk.GeoPackage.4.2";
        ProviderPluginInfo gpkgPluginInfo = new ProviderPluginInfo(k_strGPKG, typeof(GeoPackageConnectionPlugin));
        htProvPluginInfo.Add(k_strGPKG, gpkgPluginInfo);
        const String k_strArcGISPro = "Autodesk.ArcGISPro.4.2";
        ProviderPluginInfo arcGisProPluginInfo = new ProviderPluginInfo(k_strArcGISPro, typeof(ArcGISProConnectionPlugin));
        htProvPluginInfo.Add(k_strArcGISPro, arcGisProPluginInfo);
 
        // Loading runs after the built-ins are added so that loaded plugins can replace them
        // rather than be rejected as duplicates.
        try
        {
            // Assigned before LoadPlugins so the load that follows uses this path. The value is
            // not reset afterwards.
            PluginManager.TrustPath = k_strPluginManagerTrustedPath;
            //now load all plugins off the trusted path
            Type[] arrProvPluginsTypes = PluginManager.LoadPlugins(PluginTrustLevel.PotentiallyInsecure, PluginCriteria.PathIsTrusted, typeof(Autodesk.Gis.Map.DataConnect.Plugins.IDataConnectConnectionPlugin));
            // Merges into the same table, so entries from loaded types sit alongside or replace
            // the built-ins.
            AddProviderPluginInfoForPluginTypes(arrProvPluginsTypes, htProvPluginInfo);
        }
        catch (Exception ex)
        {
            // A failure while setting the path, loading or merging is only written to the console.
            // The caller still gets the built-ins plus any entries merged before the exception.
            Console.WriteLine(ex.ToString());
        }

        // Never null; at worst it holds only the built-in providers.
        return htProvPluginInfo;
    }

    // Returns all available info for browse schema plugins through plugin manager
    internal static Hashtable GetBrowseSchemaPluginInfo()
    {
        // Follows the same steps as GetConnectionPluginInfo, but has built-in entries for only
        // seven providers and loads types implementing IDataConnectBrowseFeatureSourcePlugin
        // instead.
        String k_strPluginManagerTrustedPath = ConnectionPluginControlFactory_GlobalStrings.k_strPluginManagerTrustedPath;

        //Create the initial table to hold the standard plugins
        Hashtable htPluginInfo = CollectionsUtil.CreateCaseInsensitiveHashtable();

        const String k_strODBC = "OSGeo.ODBC.4.2";
        // Every built-in browse-schema entry passes true as the third constructor argument, unlike
        // the connection entries, which use the two-argument form.
        ProviderPluginInfo odbcPluginInfo = new ProviderPluginInfo(k_strODBC, typeof(ODBCBrowseSchemaPlugin), true);
        htPluginInfo.Add(k_strODBC, odbcPluginInfo);
        const String k_strRFP = "Autodesk.Raster.4.2";
        ProviderPluginInfo rfpPluginInfo = new ProviderPluginInfo(k_strRFP, typeof(RFPBrowseSchemaPlugin), true);
        htPluginInfo.Add(k_strRFP, rfpPluginInfo);
        const String k_strWMS = "OSGeo.WMS.4.2";
        ProviderPluginInfo wmsPluginInfo = new ProviderPluginInfo(k_strWMS, typeof(WMSBrowseSchemaPlugin), true);
        htPluginInfo.Add(k_strWMS, wmsPluginInfo);
        const String k_strBMS = "Autodesk.BMS.4.2";
        ProviderPluginInfo bmsPluginInfo = new ProviderPluginInfo(k_strBMS, typeof(BMSBrowseSchemaPlugin), true);
        htPluginInfo.Add(k_strBMS, bmsPluginInfo);
        const String k_strAgol = "Autodesk.ArcGISOnline.4.1";
        ProviderPluginInfo agolPluginInfo = new ProviderPluginInfo(k_strAgol, typeof(AgolBrowseSchemaPlugin), true);
        htPluginInfo.Add(k_strAgol, agolPluginInfo);
        const String k_strWmtsPlugin = "Autodesk.WMTS.4.2";
        ProviderPluginInfo wmtsPluginInfo = new ProviderPluginInfo(k_strWmtsPlugin, typeof(WmtsBrowseSchemaPlugin), true);
        htPluginInfo.Add(k_strWmtsPlugin, wmtsPluginInfo);
        const String k_strGPKG = "Autodesk.GeoPackage.4.2";
        ProviderPluginInfo gpkgPluginInfo = new ProviderPluginInfo(k_strGPKG, typeof(GeoPackageBrowseSchemaPlugin), true);
        htPluginInfo.Add(k_strGPKG, gpkgPluginInfo);


        try
        {
            // Sets the same shared trust path as the connection loader; whichever method runs last
            // leaves it at this value, which is the same string in both.
            PluginManager.TrustPath = k_strPluginManagerTrustedPath;
            //now load all plugins off the trusted path
            Type[] arrProvPluginsTypes = PluginManager.LoadPlugins(PluginTrustLevel.PotentiallyInsecure, PluginCriteria.PathIsTrusted, typeof(Autodesk.Gis.Map.DataConnect.Plugins.IDataConnectBrowseFeatureSourcePlugin));
            // Same merge rules as the connection table: loaded types override built-ins by
            // case-insensitive provider name.
            AddProviderPluginInfoForPluginTypes(arrProvPluginsTypes, htPluginInfo);
        }
        catch (Exception ex)
        {
            // Errors here are handled the same way as in the connection loader: printed, not
            // thrown.
            System.Console.WriteLine(ex.ToString());
        }

        return htPluginInfo;
    }

    /// <summary>
    /// Returns the configure-layer table from three fixed entries. Nothing is loaded from the
    /// trusted path, so these entries are never extended or replaced.
    /// </summary>
    internal static Hashtable GetConfigureLayerSourcePluginInfo()
    {
        //Create the initial table to contain plugin info
        Hashtable htPluginInfo = CollectionsUtil.CreateCaseInsensitiveHashtable();

        const String k_strODBC = "OSGeo.ODBC.4.2";
        // ODBC passes false as the third argument, while the Raster and WMS entries below pass
        // true.
        ProviderPluginInfo odbcPluginInfo = new ProviderPluginInfo(k_strODBC, typeof(ODBCConfigureLayerPlugin), false);
        htPluginInfo.Add(k_strODBC, odbcPluginInfo);
        const String k_strRFP = "Autodesk.Raster.4.2";
        ProviderPluginInfo rfpPluginInfo = new ProviderPluginInfo(k_strRFP, typeof(RFPConfigureLayerPlugin), true);
        htPluginInfo.Add(k_strRFP, rfpPluginInfo);
        const String k_strWMS = "OSGeo.WMS.4.2";
        ProviderPluginInfo wmsPluginInfo = new ProviderPluginInfo(k_strWMS, typeof(WMSConfigureLayerPlugin), true);
        htPluginInfo.Add(k_strWMS, wmsPluginInfo);

        // Keys not listed here, such as SDF or SHP, have no configure-layer entry, and a lookup
        // for them returns null from the Hashtable.
        return htPluginInfo;
    }
}
