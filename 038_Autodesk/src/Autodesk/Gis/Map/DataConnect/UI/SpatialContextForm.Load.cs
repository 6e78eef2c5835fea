using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Gis.Map.Platform;
using Autodesk.Gis.Map.SpatialReferenceMgd;
using CoreApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// The spatial contexts of the feature source and the coordinate systems that override theirs.
    /// </summary>
    public partial class SpatialContextForm
    {
        /// <summary>
        /// Lists the source's spatial contexts: the providers here return none, so the internal default context,
        /// and each context that already has an override.
        /// </summary>
        protected void LoadSpatialContexts(string strFeatureSourceName)
        {
            m_strFeatureSourceName = strFeatureSourceName;
            m_originalSpatialContextCSOverrides = new Hashtable();
            m_listChangedSpatialContexts = new ArrayList();
            var document = CoreApplication.DocumentManager.MdiActiveDocument;
            IGWSFeatureSource source = document == null ? null : AcMapFeatureSourceManager.GetInstance(document.Database).Find(strFeatureSourceName);
            var names = new List<string> { m_strInternalSpatialContextName };
            if (source != null)
            {
                foreach (KeyValuePair<string, string> entry in source.CoordinateSystemOverrides)
                {
                    m_originalSpatialContextCSOverrides[entry.Key] = entry.Value;
                    if (!names.Contains(entry.Key))
                    {
                        names.Add(entry.Key);
                    }
                }
            }
            listViewSpatialContexts.Items.Clear();
            foreach (string name in names)
            {
                var item = new ListViewItem(name) { Name = name, ToolTipText = m_strInternalSpatialContextDesc };
                item.SubItems.Add(string.Empty);
                item.SubItems.Add((string)m_originalSpatialContextCSOverrides[name] ?? string.Empty);
                listViewSpatialContexts.Items.Add(item);
                item.Selected = name == m_strSpatialContextNameInitiallySelected;
            }
        }

        /// <summary>A map without a vertical system takes the override's, so both measure heights alike.</summary>
        protected void SendOverrideVCSWP(string overrideVCS)
        {
            AcMapMap map = AcMapMap.GetCurrentMap();
            if (map != null && !string.IsNullOrEmpty(overrideVCS) && AcMapVerticalCoordinateSystem.IsVerticalCSEnabled() && string.IsNullOrEmpty(map.VerticalCoordinateSystem))
            {
                map.VerticalCoordinateSystem = overrideVCS;
            }
        }

        /// <summary>False when an override's vertical units differ from those of the context it overrides.</summary>
        protected bool CheckOverrideVCSUnitMatch()
        {
            if (m_verticalUnitsOverride == null || m_verticalUnits == null)
            {
                return true;
            }
            foreach (KeyValuePair<string, string> entry in m_verticalUnitsOverride)
            {
                if (m_verticalUnits.TryGetValue(entry.Key, out string units) && !string.IsNullOrEmpty(units)
                    && !string.Equals(units, entry.Value, System.StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
