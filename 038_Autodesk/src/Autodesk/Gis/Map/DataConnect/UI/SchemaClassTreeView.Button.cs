using System;
using System.Drawing;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    public partial class SchemaClassTreeView
    {
        /// <summary>Puts the show/hide-geometry button at the right end of the feature class's row.</summary>
        protected virtual void ShowGeometryButton(SchemaClassTreeViewItem item)
        {
            Rectangle row = item.Bounds;
            m_ShowGeometryButton.Tag = item;
            m_ShowGeometryButton.Height = m_perferButtonHeight;
            m_ShowGeometryButton.Location = new Point(Math.Max(row.Left, ClientSize.Width - m_ShowGeometryButton.Width), row.Top);
            m_ShowGeometryButton.Show();
            m_ShowGeometryButton.BringToFront();
        }

        /// <summary>Shows or hides the geometries of the class that the button stands beside.</summary>
        protected virtual void OnGeometryButtonClicked(object sender, EventArgs e)
        {
            var item = m_ShowGeometryButton.Tag as SchemaClassTreeViewItem;
            if (item == null)
                return;
            if (item.IsExpanded)
                item.Collapse();
            else
                item.Expand();
            SetGrometryButtonText();
        }
    }
}
