/*
 * Builds the map's layer group hierarchy from the display model's group definitions.
 * AddLayerGroups first builds a tree of group nodes keyed by group name. Each group sits under its
 * parent when that parent is defined, and at the root otherwise. Groups that directly hold layers
 * loaded on workspace open are marked. The tree is then walked depth-first, creating each group
 * the map lacks, so a parent is created before its children look for it. MapNameValidator gives
 * the name normalization that the layer generator also uses.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Gis.Map.Platform;
using Autodesk.Map.IM.Collections.Generic;
using Autodesk.Map.IM.Display.DisplayModelManagement.Schema;
using Autodesk.Map.IM.GwsInterface;
using JetBrains.Annotations;
using OSGeo.MapGuide;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    /// <summary>
    /// Enumerates all layer groups and adds them to the map
    /// </summary>
    internal class MapLayerGroupGenerator : IDisposable
    {
        /// <summary>
        /// Cleared in Dispose; the instance is not meant for use after that.
        /// </summary>
        private IMapDocument mapDocument;
        private AcMapMap currentMap;
        /// <summary>
        /// Keyed by the raw group names from the display model, not the validated map names.
        /// </summary>
        private readonly HashMap<string, GroupTreeNode> groupHashMap = new HashMap<string, GroupTreeNode>();

        public MapLayerGroupGenerator([NotNull] IMapDocument mapDocument, [NotNull] AcMapMap currentMap)
        {
            if (mapDocument == null)
            {
                throw new ArgumentNullException("mapDocument");
            }

            if (currentMap == null)
            {
                throw new ArgumentNullException("currentMap");
            }

            this.mapDocument = mapDocument;
            this.currentMap = currentMap;
        }

        /// <summary>
        /// Only drops the references; neither the document nor the map is disposed.
        /// </summary>
        public void Dispose()
        {
            mapDocument = null;
            currentMap = null;
        }

        /// <summary>
        /// Does nothing when either sequence is null. With considerAutoloadOnly, groups whose
        /// subtree has no autoload layer are not created.
        /// </summary>
        public void AddLayerGroups([CanBeNull] IEnumerable<OrderedMapLayerGroupType> mapLayerGroups, IEnumerable<DisplayModelMapLayerType> layers, bool considerAutoloadOnly)
        {
            if (mapLayerGroups == null || layers == null)
            {
                return;
            }

            GroupTreeNode root = InitializeGroupTree(mapLayerGroups, layers);

            AddGroups(root.Nodes, considerAutoloadOnly);
        }

        /// <summary>
        /// A node without a group object gets defaults: no parent, visible, collapsed in the
        /// legend. Groups already in the map are left unchanged, but their children are still
        /// visited.
        /// </summary>
        private void AddGroups(TreeNodeCollection groupNodes, bool considerAutoloadOnly)
        {
            foreach (GroupTreeNode childNode in groupNodes)
            {
                var groupName = MapNameValidator.ValidateMapName(childNode.Name);
                OrderedMapLayerGroupType groupObject = childNode.GroupObject;
                string groupGroupName = groupObject != null ? groupObject.Group : string.Empty;
                bool groupVisible = groupObject != null ? groupObject.Visible : true;
                bool expandInLegend = groupObject != null ? groupObject.ExpandInLegend : false;

                if (!MapLayerGroupCollection.Contains(groupName))
                {
                    // The continue also skips the children. Those have no autoload layers either,
                    // because a node's flag includes its children.
                    if (considerAutoloadOnly && !childNode.ContainsAutoloadLayers)
                    {
                        continue;
                    }

					var mgLayerGroup = new AcMapLayerGroup(groupName);
					mgLayerGroup.Visible = groupVisible;
					mgLayerGroup.ExpandInLegend = expandInLegend;
					MapLayerGroupCollection.Add(mgLayerGroup);

                    // The parent is attached only if it already exists in the map, either from
                    // before or created higher up in this same walk.
                    if (!string.IsNullOrEmpty(groupGroupName) && MapLayerGroupCollection.Contains(MapNameValidator.ValidateMapName(groupGroupName)))
                    {
                        mgLayerGroup.Group = MapLayerGroupCollection.GetItem(MapNameValidator.ValidateMapName(groupGroupName));
                    }
                }

                if (childNode.Nodes.Count > 0)
                {
                    AddGroups(childNode.Nodes, considerAutoloadOnly);
                }
            }
        }

        /// <summary>
        /// Works in three passes: one node per group, then parent links, then autoload marks from
        /// the layers.
        /// </summary>
        private GroupTreeNode InitializeGroupTree([NotNull] IEnumerable<OrderedMapLayerGroupType> mapLayerGroups, IEnumerable<DisplayModelMapLayerType> layers)
        {
            var root = new GroupTreeNode(null);

            // An empty sequence returns a bare root, so AddGroups creates nothing.
            if (mapLayerGroups.Count() == 0)
            {
                return root;
            }

            groupHashMap.EnsureCapacity(mapLayerGroups.Count());

            foreach (OrderedMapLayerGroupType layerGroup in mapLayerGroups)
            {
                var groupTreeNode = new GroupTreeNode(layerGroup);
                groupHashMap.Add(layerGroup.Name, groupTreeNode);
            }

            foreach (OrderedMapLayerGroupType group in mapLayerGroups)
            {
                string parentGroupName = group.Group;
                GroupTreeNode childNode;
                bool foundChild = groupHashMap.TryGetValue(group.Name, out childNode);
                GroupTreeNode parentNode;
                bool foundParent = groupHashMap.TryGetValue(parentGroupName, out parentNode);

                if (foundChild && childNode != null)
                {
                    if (foundParent && parentNode != null)
                    {
                        // The Contains check keeps a child from being added twice under the same
                        // parent.
                        if (!parentNode.Nodes.Contains(childNode))
                        {
                            parentNode.Nodes.Add(childNode);
                        }
                    }
                    else
                    {
                        // Groups whose named parent is not among the defined groups go to the
                        // root.
                        root.Nodes.Add(childNode);
                    }
                }
            }

            foreach (DisplayModelMapLayerType layer in layers)
            {
                // Only the layer's direct group is marked; ancestors pick up the flag through the
                // ContainsAutoloadLayers getter.
                if (layer.MapLayer != null && layer.MapLayer.Group != null)
                {
                    GroupTreeNode group;
                    bool foundGroup = groupHashMap.TryGetValue(layer.MapLayer.Group, out group);
                    if (foundGroup && group != null && layer.LoadOnOpenWorkspace)
                    {
                        group.ContainsAutoloadLayers = true;
                    }
                }
            }

            return root;
        }


        /// <summary>
        /// Read from the map on each access rather than cached.
        /// </summary>
        private MgLayerGroupCollection MapLayerGroupCollection
        {
            get
            {
                return currentMap.GetLayerGroups();
            }
        }

        [DebuggerDisplay("{Name}")]
        private class GroupTreeNode : TreeNode
        {
            public GroupTreeNode([CanBeNull] OrderedMapLayerGroupType group)
            {
                GroupObject = group;
                if (group != null)
                {
                    Name = group.Name;
                }
            }

            [CanBeNull]
            public OrderedMapLayerGroupType GroupObject { get; private set; }

            /// <summary>
            /// Once true, the value is cached. Otherwise the getter asks the children recursively
            /// and stores the result, so a false answer is recomputed on the next read.
            /// </summary>
            public bool ContainsAutoloadLayers
            {
                get
                {
                    if (containsAutoloadLayers)
                    {
                        return true;
                    }

                    containsAutoloadLayers = Nodes.Cast<GroupTreeNode>().Any(childNode => childNode.ContainsAutoloadLayers);

                    return containsAutoloadLayers;
                }

                set
                {
                    containsAutoloadLayers = value;
                }
            }

            private bool containsAutoloadLayers = false;
        }
    }

    /// <summary>
    /// Helper class for validating map names
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Review")]
    internal static class MapNameValidator
    {
        /// <summary>
        /// Example: if "Water/Pipes" fails symbol validation but "Water Pipes" passes, the latter
        /// is returned; if both fail, "INVALID_NAME" is returned.
        /// </summary>
        public static string ValidateMapName(string mapName)
        {
            if (string.IsNullOrEmpty(mapName))
            {
                return "EMPTY_NAME";
            }

            bool valid = GwsDisplayModelHelper.ValidateSymbolName(mapName);

            if (valid)
            {
                return mapName;
            }

            string modMapName = mapName.Replace("/", " ");
            valid = GwsDisplayModelHelper.ValidateSymbolName(modMapName);

            if (valid)
            {
                return modMapName;
            }

            return "INVALID_NAME";
        }
    }
}
