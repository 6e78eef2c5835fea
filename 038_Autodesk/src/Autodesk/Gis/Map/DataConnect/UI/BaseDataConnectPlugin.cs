using Autodesk.Gis.Map.UI;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop;
using OSGeo.MapGuide;
using OSGeo.FDO.Connections;
using System.Windows.Forms;
using System;
using DataConnectHelper = Autodesk.Gis.Map.DataConnect.Helper;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// BaseDataConnectPlugin is defined as abstract class. BaseDataConnectPlugin represents the common UI and functionalities for connecting to FDO based Feature datasource.
    /// It provides virtual methods which can be overridden by the implementing classes for handling connection control.
    /// </summary>
    /// This class also implements IDataConnectPlugin
    public abstract partial class BaseDataConnectPlugin : IDataConnectPlugin, System.IDisposable
    {
        #region DataMember
        /// <summary>
        /// pointer to IDataConnectUI property
        /// </summary>
        protected IDataConnectUI _pDataConnectUI;
        /// <summary>
        /// pointer to provider name
        /// </summary>
        protected string _providerName;
        /// <summary>
        /// pointer to feature source name
        /// </summary>
        protected string  _strFeatureSourceName;
        /// <summary>
        /// pointer to layer source name
        /// </summary>
        protected string _strLayerSourceName;
        /// <summary>
        /// pointer to connection name
        /// </summary>
        protected string _strConnectionName;

        #endregion

        #region Methods

        /// <summary>
        /// Default constructor
        /// </summary>
        public BaseDataConnectPlugin()
        {
            _pDataConnectUI = null;
            _providerName = null;
            _strFeatureSourceName = null;
            _strLayerSourceName = null;
            _strConnectionName = String.Empty;
        }
 
        /// <summary>
        ///It attaches the provider and associates feature datasource name
        /// </summary>
        /// <param name="strProviderName">FDO provider name</param>
        /// <param name="strFeatureSourceName">Feature source name</param>
        /// This method overrides the method of the base interface :  IDataConnectPlugin::Attach()
        public virtual void Attach(string strProviderName, string strFeatureSourceName)
        {
            // No IDataConnectUI what so ever in this scenario, so
            // just pull the useful information from the provided inputs
            _providerName = strProviderName;
            _strFeatureSourceName = strFeatureSourceName;
            // With no feature source given, a unique name built from the default prefix is used
            // instead.
            if (!String.IsNullOrEmpty(strFeatureSourceName))
            {
                _strConnectionName = strFeatureSourceName;
            }
            else
            {
                _strConnectionName = FeatureSourceHelper.GenerateUniqueName(this.DefaultConnectionNamePrefix);
            }
            // Overrides use this hook to push the new state into their UI control.
            PluginNoteStateChanged();
        }

        /// <summary>
        ///It attaches the provider and associates both feature source name and layer source name
        /// </summary>
        /// <param name="pDataConnectUI">IDataConnectUI interface object</param>
        /// <param name="strProviderName">FDO provider name</param>
        /// <param name="strFeatureSourceName">Feature source name</param>
        /// <param name="layerSourceName">name associates with connecting provider</param>
        /// This method overrides the method of the base interface :  IDataConnectPlugin::Attach()
        public virtual void Attach(IDataConnectUI pDataConnectUI, string strProviderName, string strFeatureSourceName, string layerSourceName)
        {
            _pDataConnectUI = pDataConnectUI;
            _providerName = strProviderName;
            _strFeatureSourceName = strFeatureSourceName;
            _strLayerSourceName = layerSourceName;
            if (!String.IsNullOrEmpty(strFeatureSourceName))
            {
                _strConnectionName = strFeatureSourceName;
            }
            else
            {
                _strConnectionName = FeatureSourceHelper.GenerateUniqueName(this.DefaultConnectionNamePrefix);
            }
            PluginNoteStateChanged();
        }

        /// <summary>
        ///It detaches the provider and feature source name.
        /// </summary>
        /// This method overrides the method of the base interface :  IDataConnectPlugin::Detach()
        public virtual void Detach()
        {
            _pDataConnectUI = null;
            _providerName = null;
            _strFeatureSourceName = null;
            _strLayerSourceName = null;
            _strConnectionName = String.Empty;
            PluginNoteStateChanged();
        }

        /// <summary>
        ///It is called by PluginControl to deliver state changes to plugin.
        /// </summary>
        /// This method overrides the method of the base interface :  IDataConnectPlugin::PluginNoteStateChanged()
        public virtual void PluginNoteStateChanged()
        {
        }

        /// <summary>
        ///It provides the hook of the plugin to prepare any work before the connection.
        /// </summary>
        /// This method overrides the method of the base interface :  IDataConnectPlugin::BeforeConnect()
        public virtual void BeforeConnect()
        {
        }

        /// <summary>
        ///It connects to underlying datasource, stores properties in the database, and syncs up FDO connection state, this means it will call ConnectWithName().
        /// </summary>
        /// This method overrides the method of the base interface :  IDataConnectPlugin::Connect()
        public virtual OSGeo.FDO.Connections.ConnectionState Connect()
        {
            // Calling Connect on an open connection is a no-op that reports Open.
            if( ConnectionState.ConnectionState_Open == ConnectionState )
                return ConnectionState.ConnectionState_Open;

            // With no connection name, no attempt is made and Closed is returned.
            if (String.IsNullOrEmpty(ConnectionName))
            {
                return ConnectionState.ConnectionState_Closed;
            }
            // An empty FeatureSourceName means the connection has not yet been saved as a feature
            // source.
            bool bNewConnection = String.IsNullOrEmpty(FeatureSourceName);
            // If this is a connect to an existing FeatureSource
            // then we want to make sure ConnectionName matches
            // FeatureSourceName
            if (!bNewConnection)
            {
                // When reconnecting an existing source, its stored name wins over any edited
                // connection name.
                if (0 != String.Compare(ConnectionName, FeatureSourceName))
                {
                    ConnectionName = FeatureSourceName;
                }
            }

            // Configuration is read before the feature source name is replaced below, as the
            // inline note warns.
            string connectionConfiguration = Configuration; // do this before overwrite FeatureSourceName!
            string connectionName = ConnectionName;
            ConnectionState connectionState = ConnectWithName(connectionName, connectionConfiguration);
            
            //save underlying FeatureSource and its dictionary string into DataBase
            if (ConnectionState.ConnectionState_Open == connectionState)
            {
                // The feature source name is taken from ConnectionName only after a successful
                // open.
                _strFeatureSourceName = ConnectionName;

                // If this was a new connection, just tell the provider control
                if (bNewConnection && null != DataConnectUI)
                {
                    string strFeatureSourceName = FeatureSourceName;
                    DataConnectUI.FeatureSourceAdded(strFeatureSourceName);
                }
            }

            return connectionState;
        }

        /// <summary>
        ///Connects the feature source of that name: a new one is made from the provider and ConnectionParameters (ConnectionParametersStageTwo for a two-stage connect); BeforeConnect runs just before the connect.
        /// </summary>
        public virtual ConnectionState ConnectWithName(string strConnectionName, string strConfiguration)
        {
            AcMapFeatureSourceManager manager = FeatureSourceManager;
            if (manager == null || String.IsNullOrEmpty(strConnectionName))
            {
                return ConnectionState.ConnectionState_Closed;
            }
            IGWSFeatureSource featureSource = manager.Find(strConnectionName);
            bool bCreated = null == featureSource;
            if (bCreated)
            {
                featureSource = manager.Create(strConnectionName, ProviderName, false);
                foreach (System.Collections.DictionaryEntry parameter in TwoStageConnect ? ConnectionParametersStageTwo : ConnectionParameters)
                {
                    featureSource.Parameters[(string)parameter.Key] = Convert.ToString(parameter.Value);
                }
                if (!String.IsNullOrEmpty(strConfiguration))
                {
                    featureSource.Parameters[k_strConfigurationParameter] = strConfiguration;
                }
            }
            BeforeConnect();
            try
            {
                featureSource.Connect();
            }
            catch (Exception ex)
            {
                // A new source that does not open is not kept.
                DataConnectUtils.PushErrorException(ex);
                if (bCreated)
                {
                    manager.Remove(strConnectionName);
                }
                return ConnectionState.ConnectionState_Closed;
            }
            return featureSource.IsConnected ? ConnectionState.ConnectionState_Open : ConnectionState.ConnectionState_Closed;
        }

        /// <summary>
        ///The feature sources of the active drawing; null without one.
        /// </summary>
        protected static AcMapFeatureSourceManager FeatureSourceManager
        {
            get
            {
                Autodesk.AutoCAD.ApplicationServices.Document document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                return null == document ? null : AcMapFeatureSourceManager.GetInstance(document.Database);
            }
        }

        /// <summary>
        ///The parameter that keeps the provider's configuration document with the feature source.
        /// </summary>
        protected const string k_strConfigurationParameter = "Configuration";

        /// <summary>
        ///Deliver notification to implementer that a fdo connect has take place. To provider could take action to prepare data btween its UI and map file such as DataSource name.
        /// </summary>
        /// <param name="bGetStageTwo">bool value to specify whether it should get stage two properties</param>
        /// This method overrides the method of the base interface :  IDataConnectPlugin::AfterConnect()
        public virtual void AfterConnect(bool bGetStageTwo)
        {
        }

        /// <summary>
        ///It re-connects to underlying datasource, stores properties in the database, and syncs up FDO connection state. This should be called when user wants to re-connect to a different FeatureSource.
        ///It sets the value of the property : ConnectionName
        /// </summary>
        /// This method overrides the method of the base interface :  IDataConnectPlugin::ConnectWithName()
        public virtual OSGeo.FDO.Connections.ConnectionState ConnectWithName(string strConnectionName)
        {
            // The two-argument overload receives no configuration here, only null.
            return ConnectWithName(strConnectionName, null);
        }

        #endregion


        #region Properties

        /// <summary>
        ///The connection state of the attached feature source; closed while none is attached.
        /// </summary>
        public virtual ConnectionState ConnectionState
        {
            get
            {
                return FeatureSourceHelper.IsConnected(FeatureSourceName) ? ConnectionState.ConnectionState_Open : ConnectionState.ConnectionState_Closed;
            }
        }

        /// <summary>
        ///The connection properties of the attached feature source, by name.
        /// </summary>
        public virtual System.Collections.IDictionary ConnectionProperties
        {
            get
            {
                System.Collections.IDictionary properties = new System.Collections.Hashtable(StringComparer.CurrentCultureIgnoreCase);
                IGWSFeatureSource featureSource = String.IsNullOrEmpty(FeatureSourceName) ? null : FeatureSourceManager?.Find(FeatureSourceName);
                if (null != featureSource)
                {
                    foreach (System.Collections.Generic.KeyValuePair<string, string> parameter in featureSource.Parameters)
                    {
                        MgFdoProperty property = new MgFdoProperty(parameter.Key);
                        property.Value = parameter.Value;
                        properties[parameter.Key] = property;
                    }
                }
                return properties;
            }
        }

        /// <summary>
        ///Provide access to data connect ui interface object via which entire process of user interaction with current map document.
        /// </summary>
        /// This property overrides the property of the base interface :  IDataConnectPlugin::DataConnectUI
        public virtual IDataConnectUI DataConnectUI
        {
            get
            {
                return _pDataConnectUI;
            }
        }

        /// <summary>
        ///Returns fdo provider this plugin is working with.
        /// </summary>
        /// This property overrides the property of the base interface :  IDataConnectPlugin::ProviderName
        public virtual string ProviderName
        {
            get
            {
                return _providerName;
            }
        }

        /// <summary>
        ///Returns feature source name that has been associated with provider that is currently using data connect plugin.
        /// </summary>
        /// This property overrides the property of the base interface :  IDataConnectPlugin::FeatureSourceName
        public virtual string FeatureSourceName
        {
            get
            {
                return _strFeatureSourceName;
            }
        }

        /// <summary>
        ///A name associates with connecting provider, it's the latest name refreshed from manager control.
        /// </summary>
        /// This property overrides the property of the base interface :  IDataConnectPlugin::LayerSourceName
        public virtual string LayerSourceName
        {
            get
            {
                return _strLayerSourceName;
            }
        }

        /// <summary>
        ///The connection name used when connecting.
        /// </summary>
        /// This property overrides the property of the base interface :  IDataConnectPlugin::ConnectionName
        public virtual string ConnectionName
        {
            get
            {
                return _strConnectionName;
            }
            set
            {
                _strConnectionName = value;
            }
        }

        /// <summary>
        ///Whether to call FeaturDataCallback() twice during feature class selection user interaction.
        /// </summary>
        /// This property overrides the property of the base interface :  IDataConnectPlugin::TwoStageConnect
        public virtual bool TwoStageConnect
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        ///Provide access to all essential properties. All those connection parameters, like data base, user name, password, buffer size, etc.. will be collected into a Dictionary. This Dictionary will be returned and be passed to delivery unit.
        /// </summary>
        /// <remarks>This properties is used to set the connection properties.</remarks>
        /// This property overrides the property of the base interface :  IDataConnectPlugin::ConnectionParameters
        public virtual System.Collections.IDictionary ConnectionParameters
        {
            get
            {
                // A fresh empty table is returned on each read, and assignments are ignored unless
                // overridden.
                return new System.Collections.Hashtable();
            }
            set
            {
            }
        }

        /// <summary>
        ///Provide another set of properties that will be collected into the process of user interaction if TwoStageConnect flag is set to true. This property will be called twice if Two-stage connect flag is set.
        /// </summary>
        /// <remarks>This properties is used to set the connection properties.</remarks>
        /// This property overrides the property of the base interface :  IDataConnectPlugin::ConnectionParametersStageTwo
        public virtual System.Collections.IDictionary ConnectionParametersStageTwo
        {
            get
            {
                return new System.Collections.Hashtable();
            }
            set
            {
            }
        }

        /// <summary>
        ///This property provides complete FDO connection string which could be understood by FDO.
        /// </summary>
        /// This property overrides the property of the base interface :  IDataConnectPlugin::Configuration
        public virtual string Configuration
        {
            get
            {
                return String.Empty;
            }
        }

        /// <summary>
        ///This property provides the default connection name prefix.
        /// </summary>
        /// This property overrides the property of the base interface :  IDataConnectPlugin::DefaultConnectionNamePrefix
        public virtual string DefaultConnectionNamePrefix
        {
            get
            {
                return String.Empty;
            }
        }

        /// <summary>
        ///This property provides the key of the password connection parameter.
        /// </summary>
        /// This property overrides the property of the base interface :  IDataConnectPlugin::PasswordParameterKey
        public virtual string PasswordParameterKey
        {
            get
            {
                return String.Empty;
            }
        }

        /// <summary>
        ///This property is used to extract the connection property dictionary for whether remember password or not.
        /// </summary>
        /// This property overrides the property of the base interface :  IDataConnectPlugin::PasswordRememberedParameterKey
        public virtual string PasswordRememberedParameterKey
        {
            get
            {
                // Unlike the other defaults, this key comes from DataConnectHelper rather than
                // being empty.
                return DataConnectHelper.RememberPasswordParamKey;
            }
        }

        /// <summary>
        ///Overides the active Plugin UI control method.
        /// </summary>
        /// This property overrides the property of the base interface :  PluginControl
        public abstract Control PluginControl { get; }

        /// <summary>
        ///This method is responsible to disconnect from the existing connection.
        /// </summary>
        /// This method overrides the method of the base interface :  IDataConnectPlugin::Disconnect()
        public virtual void Disconnect()
        {
            // Without a feature source there is nothing to disconnect.
            if (String.IsNullOrEmpty(FeatureSourceName))
            {
                return;
            }
            // Only sources not already closed are disconnected.
            if (ConnectionState.ConnectionState_Closed != ConnectionState )
            {
                FeatureSourceHelper.Disconnect(FeatureSourceName);
            }

        }

        /// <summary>
        ///clear all resources it's allocated
        /// </summary>
        /// This method overrides the method of the base interface :  IDataConnectPlugin::Dispose()
        protected virtual void Dispose(bool disposing)
        {
        }
        public void Dispose()
        {
            // The protected overload gets true, and finalization is suppressed afterwards.
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
        #endregion
    }
}
