/*
 * Reads the saved mapping from display models to map definitions out of the graphics generator's
 * settings. It checks each entry against the display model repository and the registered map
 * definitions, then shows the result in a grid inside a modal window. The constructor does all the
 * work: it rebuilds a mapping keyed by display model and collects maps that no longer exist and
 * map definitions that are no longer registered. It writes the rebuilt mapping back to settings
 * only when something was missing, hands it to MappingReadGrid and raises the warning task
 * dialogs. It calls ShowDialog last, so creating the dialog blocks until the user closes it.
 */
using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Map.IM.Display.GraphicsGeneration;
using Autodesk.Map.IM.Display.GUI.Properties;
using Autodesk.Map.IM.Display.Settings;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.ImageResources.Desktop;
using Autodesk.Map.IM.Util.Help;
using Autodesk.Windows;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Text;

namespace Autodesk.Map.IM.Display.GUI.ForWebShow
{
    /// <summary>
    /// This class implements functions of dialog for defining display model mapping.
    /// </summary>
    public partial class ConfigDialog
    {
        #region Private fields

        /// <summary>
        /// Copy of the registered map definition names passed in; a stored non-empty definition
        /// counts as valid only if it appears here.
        /// </summary>
        private readonly List<string> mMapDefinitionList;
        /// <summary>
        /// Settings of the graphics generator: they supply the saved mapping and the last used
        /// display models, and receive the rebuilt mapping when something was missing.
        /// </summary>
        private readonly ISettings mDisplayModelSettings;
        /// <summary>
        /// Used to test whether a display model still exists and to load its maps.
        /// </summary>
        private readonly IDisplayModelRepository mDisplayModelRepository;

        #endregion Private fields

        #region Constructor

        /// <summary>
        /// Constructor,to analyze the display model map information from the settings one by one.
        /// </summary>
        /// <param name="application">Application</param>
        /// <param name="mapDefinitionList">Registered MapDefinition </param>
        public ConfigDialog(Forms.Application application, IEnumerable<string> mapDefinitionList)
        {
            InitializeComponent();
            // Window texts and icon come from resources and are set after InitializeComponent has
            // created the named controls.
            Title = Properties.Resources.ConfigDialog_Title;
            Text1.Text = Properties.Resources.ConfigDialog_Text1;
            closeButton.Content = Properties.Resources.ConfigDialog_CloseButtonText;
            helpButton.Content = Properties.Resources.ConfigDialog_HelpButtonText;
            Icon = WPFIcons.GetWindowIcon(IconNames.Settings__2);

            var graphicsGenerator = application.Services.GetService<IGraphicsGenerator>();
            // Without a graphics generator there are no settings or repository to read, so
            // construction fails before anything is shown.
            if (object.ReferenceEquals(null, graphicsGenerator))
            {
                throw new InvalidOperationException("Graphics generator is not registered.");
            }
            mDisplayModelRepository = graphicsGenerator.DisplayModelRepository;
            mDisplayModelSettings = graphicsGenerator.Settings;
            // Copied into a list owned by the dialog, so the Contains checks below do not depend
            // on the caller's sequence.
            mMapDefinitionList = new List<string>();
            mMapDefinitionList.AddRange(mapDefinitionList);

            // Rebuilt mapping: display model key → (label stored with it, map resource id → (map
            // name in the display model, map definition name or empty)). MappingReadGrid displays
            // data of this shape.
            var mappingToMapDefinition =
                new Dictionary<string, KeyValuePair<string, IDictionary<string, KeyValuePair<string, string>>>>();
            var displayModelMappingList = mDisplayModelSettings.DisplayModelMappingToMapDefinition;
            var lastUsedDisplayModelDictionary = mDisplayModelSettings.LastUsedDisplayModelDictionary;
            // Combined display model and map name → map definition saved for it, for maps whose
            // display model or map can no longer be found.
            var missingDisplayModelMapInfo = new Dictionary<string, string>();
            // Combined names of maps whose saved map definition is no longer among the registered
            // ones.
            var displayModelMapForMissingMapDefinition = new List<string>();
            // Keys handled from the saved mapping, so the pass over the last used display models
            // below does not add them a second time.
            var displayModelNamesInMapping = new List<string>();
            foreach (var key in displayModelMappingList.Keys)
            {
                // A whole entry counts as missing when its key is empty, when it is not among the
                // last used display models, or when the repository no longer has it. All its maps
                // then go to the missing-map warning, and the entry is left out of the rebuilt
                // mapping.
                if (string.IsNullOrEmpty(key) || !lastUsedDisplayModelDictionary.ContainsKey(key) || !mDisplayModelRepository.Exists(key))
                {
                    var map = displayModelMappingList[key];
                    foreach (var mapkey in map.Value.Keys)
                    {
                        // Keyed by the names saved in settings, because the display model cannot
                        // be loaded to get current names; a later equal combined name overwrites
                        // the earlier one.
                        missingDisplayModelMapInfo[GetCombinedMapName(displayModelMappingList[key].Key, map.Value[mapkey].Key)] = map.Value[mapkey].Value;
                    }
                }
                else
                {
                    var mappingForMap = new Dictionary<string, KeyValuePair<string, string>>();
                    var displayModelMap = displayModelMappingList[key];
                    var displayModelMapList = displayModelMap.Value;
                    // Loaded once per display model; its Maps collection is scanned for each saved
                    // map below.
                    var displayModel = mDisplayModelRepository.Load(key);
                    var saveMap = new List<string>();
                    foreach (var mapKey in displayModelMapList.Keys)
                    {
                        var displayModelContainsMap = false;
                        var mapInDisplayModelName = string.Empty;
                        foreach (IDisplayModelMap displayModelMap1 in displayModel.Maps)
                        {
                            // Saved maps are matched to display model maps by resource id with an
                            // ordinal, case-sensitive comparison. The name kept is the one the
                            // display model has now.
                            if (string.Equals(mapKey, displayModelMap1.ResourceId))
                            {
                                displayModelContainsMap = true;
                                mapInDisplayModelName = displayModelMap1.Definition.Name;
                                break;
                            }
                        }
                        if (displayModelContainsMap)
                        {
                            var mapKeyValue = displayModelMapList[mapKey];
                            // An empty definition means none is assigned and is kept as is; a
                            // non-empty one is kept only while it is still registered. For
                            // example, a saved "Parcels" missing from the registered list gets the
                            // map reported and its definition reset to empty.
                            if (string.IsNullOrEmpty(mapKeyValue.Value) || mMapDefinitionList.Contains(displayModelMapList[mapKey].Value))
                            {
                                mappingForMap[mapKey] = new KeyValuePair<string, string>(mapInDisplayModelName,
                                    displayModelMapList[mapKey].Value);
                            }
                            else
                            {
                                // Reported under the map's current name, whereas maps that no
                                // longer exist are reported under their saved name.
                                displayModelMapForMissingMapDefinition.Add(GetCombinedMapName(displayModelMappingList[key].Key, mapInDisplayModelName));
                                mappingForMap[mapKey] = new KeyValuePair<string, string>(mapInDisplayModelName,
                                    string.Empty);
                            }
                            // Records matched resource ids, so the pass below can find display
                            // model maps that have no saved entry.
                            saveMap.Add(mapKey);
                        }
                        else
                        {
                            // The saved map is gone from the display model, so it is reported and
                            // left out of the rebuilt mapping.
                            missingDisplayModelMapInfo[GetCombinedMapName(displayModelMappingList[key].Key, displayModelMapList[mapKey].Key)] = displayModelMapList[mapKey].Value;
                        }

                    }
                    // Maps of the display model with no saved entry are added with an empty
                    // definition, so every map of the model is listed.
                    foreach (IDisplayModelMap displayModelMap2 in displayModel.Maps)
                    {
                        if (!(saveMap.Contains(displayModelMap2.ResourceId)))
                        {
                            mappingForMap[displayModelMap2.ResourceId] = new KeyValuePair<string, string>(displayModelMap2.Definition.Name, string.Empty);
                        }
                    }
                    // A display model with no maps is left out of the grid, but its key is still
                    // recorded as handled below.
                    if (mappingForMap.Count > 0)
                    {
                        mappingToMapDefinition[key] = new KeyValuePair<string, IDictionary<string, KeyValuePair<string, string>>>(displayModelMappingList[key].Key, mappingForMap);
                    }
                    displayModelNamesInMapping.Add(key);
                }
            }

            // Last used display models that have no saved mapping but still exist are added with
            // all maps unassigned; their label is the value from the last used dictionary.
            foreach (var itemDM in lastUsedDisplayModelDictionary.Keys)
            {
                if (!displayModelNamesInMapping.Contains(itemDM) && mDisplayModelRepository.Exists(itemDM))
                {
                    var mappingForMapDM = new Dictionary<string, KeyValuePair<string, string>>();
                    var displayModelMap = mDisplayModelRepository.Load(itemDM);
                    foreach (IDisplayModelMap item in displayModelMap.Maps)
                    {
                        mappingForMapDM[item.ResourceId] = new KeyValuePair<string, string>(item.Definition.Name, string.Empty);
                    }
                    if (mappingForMapDM.Count > 0)
                    {
                        mappingToMapDefinition[itemDM] = new KeyValuePair<string, IDictionary<string, KeyValuePair<string, string>>>(lastUsedDisplayModelDictionary[itemDM], mappingForMapDM);
                    }
                }
            }

            // Settings are overwritten only when a map was dropped or a definition reset.
            // Otherwise the saved mapping stays as it was, and display models added from the last
            // used list are only shown.
            if (missingDisplayModelMapInfo.Count > 0 || displayModelMapForMissingMapDefinition.Count > 0)
            {
                mDisplayModelSettings.DisplayModelMappingToMapDefinition = mappingToMapDefinition;
            }

            // The grid always gets the rebuilt mapping, whether or not settings were changed.
            var mappingReadPanel = new MappingReadGrid(mappingToMapDefinition);
            ScrollViewer1.Content = mappingReadPanel;
            // Warnings are raised before the window itself is shown.
            ShowWarningDialog(missingDisplayModelMapInfo, displayModelMapForMissingMapDefinition);
            // ShowDialog runs a modal loop, so the constructor returns only after the window has
            // closed.
            ShowDialog();

        }

        #endregion Constructor

        #region event methods

        /// <summary>
        /// Handles the Click event of the Close button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCloseClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Handles the Click event of the Help button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnHelpClick(object sender, RoutedEventArgs e)
        {
            // Opens desktop help at the topic named by the Help_AssignDM resource.
            HelpUtility.ShowDesktopHelp(Properties.Resources.Help_AssignDM);
        }

        /// <summary>
        /// Merge two item to be one item
        /// </summary>
        /// <param name="displayModelName">display model name</param>
        /// <param name="displayModelMapName">display model map name</param>
        /// <returns></returns>
        private static string GetCombinedMapName(string displayModelName, string displayModelMapName)
        {
            // The layout of the combined name comes from the CombinedDisplayModelMapName format
            // resource, with the display model name as argument 0 and the map name as argument 1.
            return string.Format(Properties.Resources.CombinedDisplayModelMapName, displayModelName, displayModelMapName);
        }

        /// <summary>
        /// Show warning dialog
        /// </summary>
        /// <param name="missingDisplayModelMaps"></param>
        /// <param name="displayModelMapForMissingMapDefinition"></param>
        private void ShowWarningDialog(Dictionary<string, string> missingDisplayModelMaps, List<string> displayModelMapForMissingMapDefinition)
        {
            // Nothing to report, so no dialog is created.
            if (missingDisplayModelMaps.Count == 0 && displayModelMapForMissingMapDefinition.Count == 0)
            {
                return;
            }

            // Missing maps are reported first, then missing definitions, so both kinds of dialog
            // can appear. A single item gets a dialog naming it directly; several items share one
            // dialog with the names in its expandable detail text.
            if (missingDisplayModelMaps.Count == 1)
            {
                foreach (var key in missingDisplayModelMaps.Keys)
                {
                    // The loop runs exactly once; it only serves to reach the single key and
                    // value.
                    ShowOneMissingDisplayMapWarning(key, missingDisplayModelMaps[key]);
                }
            }
            else if (missingDisplayModelMaps.Keys.Count > 1)
            {
                var missingDisplayModelMapArray = new List<string>();
                missingDisplayModelMapArray.AddRange(missingDisplayModelMaps.Keys);
                ShowMultiMissingDisplayWarning(missingDisplayModelMapArray.ToArray());
            }

            if (displayModelMapForMissingMapDefinition.Count == 1)
            {
                ShowOneMissingMapDefinitionWarning(displayModelMapForMissingMapDefinition[0]);
            }
            else if (displayModelMapForMissingMapDefinition.Count > 1)
            {
                ShowMultiMissingMapDefinitonWarning(displayModelMapForMissingMapDefinition.ToArray());
            }
        }

        /// <summary>
        /// Show dialog when a missing display model map is found (one display model map)
        /// </summary>
        /// <param name="displayModelName">display model name</param>
        /// <param name="mapDefinition">map definition</param>
        private static void ShowOneMissingDisplayMapWarning(String displayModelName, String mapDefinition)
        {
            // The name passed in is the combined display model and map name; an empty map
            // definition is shown as the default-definition text.
            var dialog = new TaskDialog
            {
                AllowDialogCancellation = true,
                WindowTitle = Properties.Resources.TaskDialogTitle_ConfigDMForWeb,
                MainInstruction = String.Format(Properties.Resources.TaskDialogInstruction_NoDisplayModel, displayModelName),
                ContentText = String.Format(Properties.Resources.TaskDialogContent_NoDisplayModel, displayModelName, String.IsNullOrEmpty(mapDefinition) ? Properties.Resources.DefaultMapDefinitionTextForWarning : mapDefinition),
                CommonButtons = TaskDialogCommonButtons.Close,
                MainIcon = TaskDialogIcon.TaskDialogIconInformation
            };
            dialog.Show();
        }

        /// <summary>
        /// Show dialog when missing display models are found
        /// </summary>
        /// <param name="displayModelMapNames">Display Model names</param>
        private static void ShowMultiMissingDisplayWarning(String[] displayModelMapNames)
        {
            // Names are joined with "\n" and nothing before the first, e.g. ["A", "B"] gives
            // "A\nB".
            var strBuilder = new StringBuilder();
            for (int index = 0; index < displayModelMapNames.Length; index++)
            {
                if (index != 0)
                {
                    strBuilder.Append("\n");
                }
                strBuilder.Append(displayModelMapNames[index]);
            }

            // The list goes into the expandable part of the dialog; the main instruction and
            // content are fixed resource texts.
            var dialog = new TaskDialog
            {
                AllowDialogCancellation = true,
                WindowTitle = Properties.Resources.TaskDialogTitle_ConfigDMForWeb,
                MainInstruction = Properties.Resources.TaskDialogInstruction_NoDisplayModels,
                ContentText = Properties.Resources.TaskDialogContent_NoDisplayModels,
                CommonButtons = TaskDialogCommonButtons.Close,
                MainIcon = TaskDialogIcon.TaskDialogIconInformation,
                ExpandedControlText = Properties.Resources.TaskDialog_ExpandedControlText,
                CollapsedControlText = Properties.Resources.TaskDialog_CollapsedControlText,
                ExpandedText = strBuilder.ToString()
            };
            dialog.Show();

        }

        /// <summary>
        /// Show dialog when a missing map definition is found (one map definition)
        /// </summary>
        /// <param name="displayModelMapName">Map Definition name</param>
        private static void ShowOneMissingMapDefinitionWarning(String displayModelMapName)
        {
            // Uses the warning icon, while the missing-map dialogs use the information icon.
            var dialog = new TaskDialog
            {
                AllowDialogCancellation = true,
                WindowTitle = Properties.Resources.TaskDialogTitle_ConfigDMForWeb,
                MainInstruction = String.Format(Properties.Resources.TaskDialogInstruction_NoMapDefinition, displayModelMapName),
                ContentText = Properties.Resources.TaskDialogContent_NoMapDefinition,
                CommonButtons = TaskDialogCommonButtons.Close,
                MainIcon = TaskDialogIcon.TaskDialogIconWarning
            };
            dialog.Show();

        }

        /// <summary>
        /// Show dialog when missing map definitions are found
        /// </summary>
        /// <param name="displayModelNames">display Model Names list</param>
        private static void ShowMultiMissingMapDefinitonWarning(IEnumerable<string> displayModelNames)
        {
            var strBuilder = new StringBuilder();
            // Unlike the missing-map list, this detail text starts with a heading and puts "\n"
            // before every name, so two names give heading + "\nA\nB".
            strBuilder.Append(Properties.Resources.TaskDialogDetailHead_MissingMapDefinitions);
            foreach (var displayModelName in displayModelNames)
            {
                strBuilder.Append("\n").Append(displayModelName);
            }
            var dialog = new TaskDialog
            {
                AllowDialogCancellation = true,
                WindowTitle = Properties.Resources.TaskDialogTitle_ConfigDMForWeb,
                MainInstruction = Properties.Resources.TaskDialogInstruction_NoMapDefinitions,
                ContentText = Properties.Resources.TaskDialogContent_NoMapDefinitions,
                CommonButtons = TaskDialogCommonButtons.Close,
                MainIcon = TaskDialogIcon.TaskDialogIconWarning,
                ExpandedControlText = Properties.Resources.TaskDialog_ExpandedControlText,
                CollapsedControlText = Properties.Resources.TaskDialog_CollapsedControlText,
                ExpandedText = strBuilder.ToString()
            };
            dialog.Show();
        }
        #endregion

    }    

}
