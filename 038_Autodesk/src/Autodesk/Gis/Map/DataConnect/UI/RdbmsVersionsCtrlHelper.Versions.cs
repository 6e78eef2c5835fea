using System;
using System.Collections;
using System.Windows.Forms;
using Autodesk.Gis.Map.UI;
using OSGeo.FDO.ClientServices;
using OSGeo.FDO.Connections;
using CoreApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// The versions of a versioned database: a tree box in place of a page's text box, filled from the
    /// connection's "Version" choices, and the version kept with the feature source.
    /// </summary>
    public partial class RdbmsVersionsCtrlHelper
    {
        private const string k_strVersionParameter = "Version";

        /// <summary>Puts the versions box where the control stands; the control is disabled, and hidden when asked.</summary>
        public void AddVersionsControl(Control ctrlToReplace, bool hideReplaced)
        {
            RemoveVersionsControl();
            _ctrlToReplace = ctrlToReplace;
            _comboBoxTreeVersions = new ComboBoxTree { Bounds = ctrlToReplace.Bounds, Anchor = ctrlToReplace.Anchor, TabIndex = ctrlToReplace.TabIndex };
            _comboBoxTreeVersions.DropDown += comboBoxTreeVersions_DropDown;
            _comboBoxTreeVersions.DropDownClosed += comboBoxTreeVersions_DropDownClosed;
            _comboBoxTreeVersions.TextChanged += comboBoxTreeVersions_TextChanged;
            _parentCtrl.Controls.Add(_comboBoxTreeVersions);
            ctrlToReplace.Enabled = false;
            ctrlToReplace.Visible = !hideReplaced;
        }

        /// <summary>Lists the versions that a connection with the plugin's parameters offers.</summary>
        public void RefreshVersions()
        {
            if (!_bNeedsRefreshing || _comboBoxTreeVersions == null || !(_plugin is BaseDataConnectPlugin plugin))
            {
                return;
            }
            _comboBoxTreeVersions.Tree.Nodes.Clear();
            using (IConnection connection = FeatureAccessManager.GetConnectionManager().CreateConnection(plugin.ProviderName))
            {
                IConnectionPropertyDictionary properties = connection.ConnectionInfo.ConnectionProperties;
                foreach (DictionaryEntry parameter in plugin.ConnectionParameters)
                {
                    properties.SetProperty((string)parameter.Key, Convert.ToString(parameter.Value));
                }
                foreach (string version in properties.EnumeratePropertyValues(k_strVersionParameter))
                {
                    _comboBoxTreeVersions.Tree.Nodes.Add(version);
                }
            }
            _bNeedsRefreshing = false;
        }

        /// <summary>The version kept with the feature source; empty when none is.</summary>
        public string GetFeatureSourceVersion(string featureSourceName)
        {
            IGWSFeatureSource source = FeatureSource(featureSourceName);
            return source != null && source.Parameters.TryGetValue(k_strVersionParameter, out string version) ? version : string.Empty;
        }

        /// <summary>Keeps the version with the feature source the plugin connects (a new one is named by the connection name).</summary>
        public void SetVersionOnFeatureSource(string version)
        {
            IGWSFeatureSource source = FeatureSource(_plugin?.ConnectionName);
            if (source != null)
            {
                source.Parameters[k_strVersionParameter] = version;
            }
        }

        private static IGWSFeatureSource FeatureSource(string name)
        {
            var document = CoreApplication.DocumentManager.MdiActiveDocument;
            return document == null || name == null ? null : AcMapFeatureSourceManager.GetInstance(document.Database).Find(name);
        }
    }
}
