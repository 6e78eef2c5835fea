/*
 * Maps a provider name to a plugin object for one of three UI steps: making a connection, browsing
 * a schema, or configuring a layer source. The factory is a singleton created on first read of
 * Instance, and its constructor loads three Hashtables from Module1, keyed by provider name and
 * holding ProviderPluginInfo entries. Each Get method looks up its table and then either creates
 * an in-process plugin type through PluginManager, wraps an external plugin in a host object, or
 * falls back to a generic or host implementation. Connection failures are rethrown with a resource
 * message, while browse and configure failures come back as null.
 */
using System;
using System.Collections;
using System.Reflection;

using Autodesk.Gis.Plugins;
using Autodesk.Gis.Map.DataConnect.UI.UIRes;



namespace Autodesk.Gis.Map.DataConnect.UI
{
    class ConnectionPluginControlFactory
    {
        /// <summary>
        /// Holds the single factory, created by the Instance getter the first time it is read.
        /// </summary>
        private static ConnectionPluginControlFactory _thisInstance;

        /// <summary>
        /// Gives you a singleton instance of the factory object.
        /// </summary>
        public static ConnectionPluginControlFactory Instance
        {
            get
            {
                if (_thisInstance == null)
                    _thisInstance = new ConnectionPluginControlFactory();

                return _thisInstance;
            }
        }

        /// <summary>
        /// List of supported providers.
        /// </summary>
        static Hashtable _pluginInfoDataConnectConnection = null;

        /// <summary>
        /// List of supported providers.
        /// </summary>
        static Hashtable _pluginInfoDataConnectBrowseSchema = null;


        /// <summary>
        /// List of supported providers.
        /// </summary>
        static Hashtable _pluginInfoDataConfigureLayerSource = null;


        /// <summary>
        /// Fills the static lookup tables that every Get method indexes, so those methods rely on
        /// this constructor having run through Instance.
        /// </summary>
        protected ConnectionPluginControlFactory()
        {
            _pluginInfoDataConnectConnection = Module1.GetConnectionPluginInfo();
            _pluginInfoDataConnectBrowseSchema = Module1.GetBrowseSchemaPluginInfo();
            _pluginInfoDataConfigureLayerSource = Module1.GetConfigureLayerSourcePluginInfo();
        }

        /// <summary>
        /// This plugin should give back a DataConnectUIInterface,just like in the CreateConnectionControl, Except
        /// That we're giving you a user control this time.
        /// </summary>
        public IDataConnectPlugin GetConnectionPlugin(string providerName)
        {
            if (string.IsNullOrEmpty(providerName))
                return null;

            // The Hashtable indexer gives null for an unknown provider, which leads to the
            // HostConnectionPlugin(providerName) fallback below.
            ProviderPluginInfo match = (ProviderPluginInfo)_pluginInfoDataConnectConnection[providerName];
            IDataConnectPlugin control = null;
            try
            {
                object objControl = null;
                Type plugin = (match != null) ? match.PluginType : null;
                // In-process plugin types are created directly, while an entry marked external is
                // hosted by HostConnectionPlugin from its assembly location and type name.
                if ((plugin != null) && (!match.IsExternalPlugin))
                {
                    // When the plugin type takes the provider name, it goes in as the single
                    // constructor argument; otherwise the parameterless form is used.
                    if(match.HasParamProviderName)
                    {
                        object[] tobs = new object[1];
                        tobs[0] = providerName;
                        objControl = Autodesk.Gis.Plugins.PluginManager.CreateInstance(match.PluginType, tobs);
                    }
                    else
                        objControl = Autodesk.Gis.Plugins.PluginManager.CreateInstance(plugin);
                }
                else if((match != null) && match.IsExternalPlugin)
                    objControl = new HostConnectionPlugin(providerName, match.PluginType.Assembly.Location, plugin.FullName);
                else
                    objControl = new HostConnectionPlugin(providerName);

                // If the created object does not implement IDataConnectPlugin, this cast throws
                // InvalidCastException, which is reported with the missing-interface message.
                control = (IDataConnectPlugin)objControl;

            }
            catch (System.InvalidCastException e)
            {
                // The original exception is kept as the inner exception so the cause is not lost.
                throw new System.Exception(ResourceMgr.Instance.GetString("DataConnect.Error.ConnectionPluginMissingInterface"), e);
            }
            catch (System.Exception e)
            {
                // Any other creation failure, including one thrown by the plugin constructor, is
                // rethrown with the invalid-plugin message.
                throw new System.Exception(ResourceMgr.Instance.GetString("DataConnect.Error.ConnectionPluginInvalid"), e);
            }
            return control;
        }

        public IDataConnectPlugin GetBrowseSchemaPlugin(string providerName)
        {
            if (string.IsNullOrEmpty(providerName))
                return null;

            ProviderPluginInfo match = (ProviderPluginInfo)_pluginInfoDataConnectBrowseSchema[providerName];
            IDataConnectPlugin control = null;
            try
            {
                object objControl = null;
                Type plugin = (match != null) ? match.PluginType : null;
                // Same three-way choice as for connections, except that an unknown provider gets a
                // GenericBrowseSchemaPlugin.
                if ((plugin != null) && (!match.IsExternalPlugin))
                {
                    if(match.HasParamProviderName)
                    {
                        object[] tobs = new object[1];
                        tobs[0] = providerName;
                        objControl = Autodesk.Gis.Plugins.PluginManager.CreateInstance(match.PluginType, tobs);
                    }
                    else
                        objControl = Autodesk.Gis.Plugins.PluginManager.CreateInstance(plugin);
                }
                else if ((match != null) && match.IsExternalPlugin)
                {
                    // The external browse plugin is located through the assembly's CodeBase.
                    objControl = new HostBrowseSchemaPlugin(providerName, match.PluginType.Assembly.CodeBase, plugin.FullName);
                }
                else
                    objControl = new GenericBrowseSchemaPlugin(providerName);

                control = (IDataConnectPlugin)objControl;

            } catch(System.InvalidCastException) {}
            catch (System.Exception) {}
            
            // Errors are swallowed here, so callers get null on failure as well as on an empty
            // name.
            return control;
        }

        public IDataConnectPlugin GetConfigureLayerSourcePlugin(string providerName)
        {
            if (string.IsNullOrEmpty(providerName))
                return null;

            ProviderPluginInfo match = (ProviderPluginInfo)_pluginInfoDataConfigureLayerSource[providerName];
            IDataConnectPlugin control = null;

            try
            {
                object objControl = null;
                Type plugin = (match != null) ? match.PluginType : null;
                // There is no external branch here: any entry without an in-process type, or one
                // marked external, gets a GenericConfigureLayerPlugin.
                if ((plugin != null) && (!match.IsExternalPlugin))
                {
                    if (match.HasParamProviderName)
                    {
                        object[] tobs = new object[1];
                        tobs[0] = providerName;
                        objControl = Autodesk.Gis.Plugins.PluginManager.CreateInstance(match.PluginType, tobs);
                    }
                    else
                        objControl = Autodesk.Gis.Plugins.PluginManager.CreateInstance(plugin);
                }
                else
                    objControl = new GenericConfigureLayerPlugin(providerName);

                control = (IDataConnectPlugin)objControl;

            }
            catch (System.InvalidCastException) { }
            catch (System.Exception) { }

            // Returns null for an empty name or for any failure during creation or casting.
            return control;
        }
    }
}
