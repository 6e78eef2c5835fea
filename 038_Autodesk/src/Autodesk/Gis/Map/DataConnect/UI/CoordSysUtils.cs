using System;
using System.Windows.Forms;
using Autodesk.Gis.Map.MdfModelHelpers;
using Autodesk.Gis.Map.SpatialReferenceMgd;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// Coordinate system helpers over the map's coordinate system library: compound "CS+VCS" names, descriptions,
    /// the pick dialogs and the override of a spatial context's system.
    /// </summary>
    public class CoordSysUtils
    {
        /// <summary>A system of the library as the pick dialogs return it.</summary>
        public class CoordinateSystemEntry
        {
            public string name;
            public string description;
            public string unit;
        }

        protected CoordSysUtils()
        {
        }

        /// <summary>"CS+VCS", or the horizontal system alone when there is no vertical one.</summary>
        public static string CombineCoordinateSystem(string cs, string vcs)
        {
            return string.IsNullOrEmpty(vcs) ? cs : cs + "+" + vcs;
        }

        /// <summary>The horizontal and the vertical system of a compound name; the vertical one is null when it has none.</summary>
        public static Tuple<string, string> UnCombineCoordinateSystem(string cs)
        {
            if (cs == null)
            {
                return null;
            }
            int plus = cs.IndexOf('+');
            return plus < 0 ? Tuple.Create(cs, (string)null) : Tuple.Create(cs.Substring(0, plus), cs.Substring(plus + 1));
        }

        public static string GetDescriptionForCoordinateSystem(string code)
        {
            return AcMapCoordinateSystemCatalog.FromCode(code)?.Description ?? string.Empty;
        }

        /// <summary>True for a system measured in linear units rather than degrees.</summary>
        public static bool IsProjectedCS(string code)
        {
            var entry = AcMapCoordinateSystemCatalog.FromCode(UnCombineCoordinateSystem(code)?.Item1);
            return entry != null && !string.Equals(entry.Units, "Degree", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The override kept for the spatial context, else the library system that its WKT names, else its own.</summary>
        public static string GetCoordinateSystemWithOverrideForSpatialContext(string featureSourceName, SpatialContextInfo spatialContext)
        {
            if (spatialContext == null)
            {
                return string.Empty;
            }
            string overrideCs = SupplementalSpatialContextInfoHelper.GetSSCICoordinateSystem(featureSourceName, spatialContext.Name);
            if (!string.IsNullOrEmpty(overrideCs))
            {
                return overrideCs;
            }
            string code = string.IsNullOrEmpty(spatialContext.CoordinateSystemWkt) ? null : DataConnectUtils.FdoWKTStringMapsToMentorCS(spatialContext.CoordinateSystemWkt);
            return string.IsNullOrEmpty(code) ? spatialContext.CoordinateSystem ?? string.Empty : code;
        }

        /// <summary>Lets the user pick a system; code and description, or null when cancelled.</summary>
        public static string[] ShowCsCoordSystemDialog(IntPtr owner, string title, string category, string current)
        {
            var entry = Pick(owner, title ?? "Coordinate System", current);
            return entry == null ? null : new[] { entry.Code, entry.Description };
        }

        /// <summary>Lets the user pick the horizontal, then the vertical system; null when either pick is cancelled.</summary>
        public static Tuple<CoordinateSystemEntry, CoordinateSystemEntry> ShowVCsCoordSystemDialog(IntPtr owner, string cs, string vcs)
        {
            var horizontal = Pick(owner, "Coordinate System", cs);
            var vertical = horizontal == null ? null : Pick(owner, "Vertical Coordinate System", vcs);
            if (vertical == null)
            {
                return null;
            }
            return Tuple.Create(
                new CoordinateSystemEntry { name = horizontal.Code, description = horizontal.Description, unit = horizontal.Units },
                new CoordinateSystemEntry { name = vertical.Code, description = vertical.Description, unit = vertical.Units });
        }

        private static AcMapCoordinateSystemCatalog.Entry Pick(IntPtr owner, string title, string current)
        {
            using (var form = new Form { Text = title, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent, Width = 400, Height = 300 })
            using (var list = new ListBox { Dock = DockStyle.Fill })
            using (var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom })
            {
                foreach (var entry in AcMapCoordinateSystemCatalog.Entries)
                {
                    int index = list.Items.Add(entry.Code + " - " + entry.Description);
                    if (string.Equals(entry.Code, current, StringComparison.OrdinalIgnoreCase))
                    {
                        list.SelectedIndex = index;
                    }
                }
                form.Controls.Add(list);
                form.Controls.Add(ok);
                form.AcceptButton = ok;
                Control parent = Control.FromHandle(owner);
                DialogResult result = parent == null ? form.ShowDialog() : form.ShowDialog(parent);
                return result == DialogResult.OK && list.SelectedIndex >= 0 ? AcMapCoordinateSystemCatalog.Entries[list.SelectedIndex] : null;
            }
        }
    }
}
