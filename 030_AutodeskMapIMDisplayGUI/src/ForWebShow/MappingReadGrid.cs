/*
 * Lays out a mapping from display models to map definitions as a two-column WPF grid. It has a
 * heading row, then for each display model a title row spanning both columns, followed by one row
 * per map. Each map row holds a status label and the map name on the left and the map definition
 * on the right. SetMappingData stores the mapping, counts the rows needed and calls
 * InitializeComponentByData, which clears and rebuilds all rows and children, so calling it again
 * replaces the previous content. Two lookup dictionaries keep the created definition text blocks
 * and their status labels.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using WpfImageResources = Autodesk.Map.IM.ImageResources.Desktop.WPFIcons;

namespace Autodesk.Map.IM.Display.GUI.ForWebShow
{
    /// <summary>
    /// The ReadGrid of mapping between display model and map definition.
    /// </summary>
    internal class MappingReadGrid : Grid
    {
        #region private fields
        /// <summary>
        /// Mapping as passed in: display model key → (label, map resource id → (map name, map
        /// definition or empty)).
        /// </summary>
        private Dictionary<string, KeyValuePair<string, IDictionary<string, KeyValuePair<string, string>>>> mMapping;
        /// <summary>
        /// Number of data rows: one title row per display model plus one row per map.
        /// </summary>
        private int mappingCount;
        /// <summary>
        /// Same keys as mMapping, but each map points at the TextBlock showing its definition
        /// instead of the definition string.
        /// </summary>
        private Dictionary<string, KeyValuePair<string, IDictionary<string, KeyValuePair<string, System.Windows.Controls.TextBlock>>>> componentsDict;
        /// <summary>
        /// Definition TextBlock → status label in the same row.
        /// </summary>
        private Dictionary<System.Windows.Controls.TextBlock, System.Windows.Controls.Label> textBlockToLabel;


        #endregion private fields

        /// <summary>
        /// Builds a new Image on every get, because a WPF element can have only one parent and each
        /// label needs its own.
        /// </summary>
        private static System.Windows.Controls.Image LabelImage
        {
            get
            {
                var img = new System.Windows.Controls.Image
                {
                    Source =
                        Autodesk.Map.IM.ImageResources.Desktop.WPFIcons.Success32
                };
                return img;
            }
        }

        internal MappingReadGrid(Dictionary<string, KeyValuePair<string, IDictionary<string, KeyValuePair<string, string>>>> mapping)
        {
            this.InitializeComponent();
            // Columns are created once here, before the data-dependent rows and children.
            this.SetMappingData(mapping);
        }

        /// <summary>
        /// set data for the control
        /// </summary>
        /// <param name="mapping">super mapping model</param>
        internal void SetMappingData(Dictionary<string, KeyValuePair<string, IDictionary<string, KeyValuePair<string, string>>>> mapping)
        {
            mMapping = mapping;
            componentsDict = new Dictionary<string, KeyValuePair<string, IDictionary<string, KeyValuePair<string, System.Windows.Controls.TextBlock>>>>();
            // Reset here rather than in InitializeComponentByData, which clears only
            // componentsDict.
            textBlockToLabel = new Dictionary<System.Windows.Controls.TextBlock, Label>();
            mappingCount = 0;
            foreach (string key in mapping.Keys)
            {
                // Example: display models with 3 and 2 maps give (3 + 1) + (2 + 1) = 7 data rows.
                mappingCount += mapping[key].Value.Keys.Count + 1;
            }
            InitializeComponentByData();
        }

        /// <summary>
        /// Initial the panel
        /// </summary>
        private void InitializeComponent()
        {
            var dockCol0Left = new ColumnDefinition
            {
                Width = new GridLength(30, GridUnitType.Star)
            };
            this.ColumnDefinitions.Add(dockCol0Left);
            var dockCol0Right = new ColumnDefinition
            {
                Width = new GridLength(30, GridUnitType.Star)
            };
            this.ColumnDefinitions.Add(dockCol0Right);
            this.Margin = new Thickness(10.0, 10.0, 20.0, 0);
        }

        /// <summary>
        /// Initial the panel
        /// </summary>
        private void InitializeComponentByData()
        {
            // Clearing first lets the layout be rebuilt without leftover rows or children.
            this.Children.Clear();
            this.RowDefinitions.Clear();
            if (componentsDict != null)
            {
                componentsDict.Clear();
            }

            this.Name = "MappingReadPanel";

            // Row 0 holds the two column headings.
            var row = new RowDefinition
            {
                Height = new GridLength(25)
            };
            RowDefinitions.Add(row);

            //Add row definition for all components
            for (int itemIndex = 0; itemIndex < mappingCount - 1; itemIndex++)
            {
                // Rows 1 to mappingCount − 1 have a fixed height of 30; with 7 data rows that
                // makes six rows.
                var dynamicRow = new RowDefinition
                {
                    Height = new GridLength(30)
                };
                RowDefinitions.Add(dynamicRow);
            }
            // This star row, at index mappingCount, takes the last data row plus any remaining
            // height; with 7 data rows the last map lands in row 7.
            row = new RowDefinition
            {
                Height = new GridLength(30, GridUnitType.Star)
            };
            RowDefinitions.Add(row);

            //only data not empty
            if (mMapping != null)
            {
                // Trailing 5-unit row below all data.
                row = new RowDefinition
                {
                    Height = new GridLength(5)
                };
                RowDefinitions.Add(row);

                // Headings go into row 0 by default; the first one also stays in column 0.
                TextBlock block = CreateHeadBlock(Autodesk.Map.IM.Display.GUI.Properties.Resources.ConfigDialogPanel_ColumnTitle_DisplayModel);
                Children.Add(block);
                block = CreateHeadBlock(Autodesk.Map.IM.Display.GUI.Properties.Resources.ConfigDialogPanel_ColumnTitle_MGDefinition);
                SetColumn(block, 1);
                Children.Add(block);

                // Data rows start at 1, below the headings, and advance once per title and once
                // per map.
                int componentIndex = 1;
                foreach (string key in mMapping.Keys)
                {
                    var componentInfo = mMapping[key];
                    var mapInfoDict = componentInfo.Value;

                    // The title shows the label with its map count, e.g. "Roads (3)".
                    var displayModelNamePanel = CreateDisplayModelNamePanel(mMapping[key].Key, mapInfoDict.Count);
                    SetRow(displayModelNamePanel, componentIndex);
                    SetColumnSpan(displayModelNamePanel, 2);
                    Children.Add(displayModelNamePanel);
                    componentIndex++;

                    var dataMapping = new Dictionary<string, KeyValuePair<string, System.Windows.Controls.TextBlock>>();
                    foreach (var mapKey in mapInfoDict.Keys)
                    {

                        // The status label stays empty unless a definition is assigned.
                        var labelInfo = CreateLabel();
                        var mapNamePanel = CreateMapNamePanel(labelInfo, mapInfoDict[mapKey].Key);
                        SetRow(mapNamePanel, componentIndex);
                        Children.Add(mapNamePanel);

                        //MGDefinition column
                        var mapInfo = mapInfoDict[mapKey];
                        var mapDefinition = mapInfo.Value;
                        // An empty definition is shown as the default-definition resource text but
                        // earns no check image.
                        var textBlock =
                          CreateTextBlock(string.IsNullOrEmpty(mapDefinition)
                                                  ? Autodesk.Map.IM.Display.GUI.Properties.Resources.DefaultMapDefinitionText
                                                  : mapDefinition);
                        var mapDefinitionPanel = CreateMapDefinitionPanel(textBlock);
                        SetRow(mapDefinitionPanel, componentIndex);
                        SetColumn(mapDefinitionPanel, 1);
                        Children.Add(mapDefinitionPanel);
                        // Kept so the TextBlock for a given display model and map can be found
                        // again.
                        dataMapping[mapKey] = new KeyValuePair<string, System.Windows.Controls.TextBlock>(mapInfoDict[mapKey].Key, textBlock);
                        textBlockToLabel[textBlock] = labelInfo;
                        // Only rows with an assigned definition show the success image.
                        if (!string.IsNullOrEmpty(mapDefinition))
                        {
                            labelInfo.Content = LabelImage;
                        }

                        componentIndex++;
                    }
                    // Add cannot meet a duplicate here, since the keys come from mMapping and
                    // componentsDict was cleared above.
                    componentsDict.Add(key, new KeyValuePair<string, IDictionary<string, KeyValuePair<string, TextBlock>>>(mMapping[key].Key, dataMapping));
                }
            }
        }

        /// <summary>
        /// Create TextBlock as the heading text
        /// </summary>
        /// <returns></returns>
        private static TextBlock CreateHeadBlock(string text)
        {
            var textBlock = new TextBlock
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Top,
                Text = text,
                TextWrapping = TextWrapping.Wrap,
                FontWeight = FontWeights.Bold,
                Margin = new Thickness(5.0, 0, 0, 0)
            };
            return textBlock;
        }

        /// <summary>
        /// Create headstackpanel
        /// </summary>
        /// <returns></returns>
        private static StackPanel CreateDisplayModelNamePanel(string name, int count)
        {
            // Title text and a separator line sit side by side in a horizontal panel.
            var stackPanel = new StackPanel { Orientation = Orientation.Horizontal };
            var textBlock = new TextBlock
            {
                Foreground = new SolidColorBrush(Color.FromRgb(61, 94, 148)),
                VerticalAlignment = VerticalAlignment.Center,
                FontWeight = FontWeights.Bold,
                Text = string.Format("{0} ({1})", name, count),
            };
            stackPanel.Children.Add(textBlock);
            // A 1-unit-high line after the title text; Stretch.Fill scales the line geometry to
            // the size the path gets.
            var path = new Path
            {
                Height = 1,
                Stretch = Stretch.Fill,
                Stroke = new SolidColorBrush(Color.FromRgb(104, 134, 198)),
                Data = new LineGeometry(new Point(21, 11), new Point(566, 11))
            };
            stackPanel.Children.Add(path);
            return stackPanel;
        }

        /// <summary>
        /// Create image label
        /// </summary>
        /// <returns></returns>
        private static System.Windows.Controls.Label CreateLabel()
        {
            // Fixed 25 × 25, so map names line up whether or not the label holds the image.
            var label = new Label { Width = 25, Height = 25 };
            return label;
        }

        /// <summary>
        /// Create stackpanel for map name
        /// </summary>
        /// <param name="mapName">name of map</param>
        /// <returns>stackpanel</returns>
        private static StackPanel CreateMapNamePanel(UIElement label, string mapName)
        {
            // Height 30 matches the fixed height of the data rows.
            var stackPanel = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                VerticalAlignment = VerticalAlignment.Top,
                Height = 30
            };
            stackPanel.Children.Add(label);
            var mapNameBlock = new TextBlock()
            {
                TextWrapping = TextWrapping.Wrap,
                VerticalAlignment = VerticalAlignment.Center, 
                Margin = new Thickness(10.0, 0, 0, 0),
                Text = mapName
            };
            stackPanel.Children.Add(mapNameBlock);
            return stackPanel;

        }

        /// <summary>
        /// create textblock
        /// </summary>
        /// <returns></returns>
        private static TextBlock CreateTextBlock(string text)
        {
            var textBlock = new TextBlock
            {
                TextWrapping = TextWrapping.Wrap,
                VerticalAlignment = VerticalAlignment.Center, 
                Text = text
            };
            return textBlock;
        }

        /// <summary>
        /// Create default map definition panel
        /// </summary>
        /// <param name="textBlock">textblock</param>
        /// <returns>stackpanel</returns>
        private static StackPanel CreateMapDefinitionPanel(UIElement textBlock)
        {
            // Same 30 height as the map name panel, with a 5-unit left margin like the column
            // headings.
            var stackPanel = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                VerticalAlignment = VerticalAlignment.Top,
                Height = 30,
                Margin = new Thickness(5.0, 0, 0, 0)
            };
            stackPanel.Children.Add(textBlock);
            return stackPanel;
        }
    }
}
