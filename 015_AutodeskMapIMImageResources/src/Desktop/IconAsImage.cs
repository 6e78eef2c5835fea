namespace Autodesk.Map.IM.ImageResources.Desktop 
{
	#region Using directives.

	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Globalization;
    using System.IO;
    using Autodesk.Map.IM.Genuine;

	#endregion

	/// <summary>
	/// A Class used for accessing the product icons as Images.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Autodesk.Map.IM.ResXFileCodeGenerator.ImageResourceCodeGenerator", "4.0.0.0")]
	public class IconAsImage {
		
        private static readonly Object imageLock;
        private static readonly Dictionary<string, Bitmap> imageTable;
		private static readonly Bitmap emptyImage;
        private static readonly Bitmap blankImage;
		
        /// <summary>
        /// Statically load the images as these classes will probably be used together.
        /// </summary>
        static IconAsImage()
        {
            imageLock = new Object();
            imageTable = new Dictionary<string, Bitmap>(StringComparer.OrdinalIgnoreCase);
			emptyImage = GetIconAsImage(IconNames.Empty);
            blankImage = GetIconAsImage(IconNames.Blank);
            imageTable.Add("empty", emptyImage);
        }

        /// <summary>
        /// Gets a bitmap with the specified icon sized accordingly.
        /// </summary>
        /// <param name="iconName">The name of the file to retrieve.</param>
        /// <param name="preferredSize">The preferred size of the image.</param>
        /// <returns>A <see cref="Bitmap"/> object, length equal to preferred size.</returns>
        public static Bitmap GetIconAsImage(string iconName, int preferredSize)
        {
            if (string.IsNullOrEmpty(iconName))
            {
                return blankImage;
            }

            if (iconName.EndsWith(".ico", StringComparison.OrdinalIgnoreCase))
            {
                iconName = iconName.Substring(0, iconName.Length - ".ico".Length);
            }

            var key = iconName + preferredSize.ToString();
            lock (imageLock)
            {
                if (imageTable.ContainsKey(key))
                {
                    return imageTable[key];
                }

                var icon = Icons.GetIcon(iconName, preferredSize, false);
                Bitmap image = icon.Equals(Icons.EmptyIcon) && !string.Equals(iconName, "empty", StringComparison.InvariantCultureIgnoreCase)
					? Empty
					: icon.ToBitmap();

                imageTable.Add(key, image);
				return image;
            }
        }

        public static Bitmap GetIconAsImage(string iconName, ImageFormat format)
        {   
            var value = GetIconAsImage(iconName);
            // The stream stays open for the lifetime of the bitmap, as GDI+ requires.
            var ms = new MemoryStream();
            value.Save(ms, format);
            value = new Bitmap(ms);
            return value;
        }

        public static Bitmap GetIconAsImage(string iconName)
        {
            return GetIconAsImage(iconName, 16);
        }

        public static Bitmap GetIconAsImage(IconNames name)
        {
            return GetIconAsImage(name, 16);
        }

		public static Bitmap GetIconAsImage(IconNames name, int preferredSize)
		{
			return GetIconAsImage(name.ToString(), preferredSize);
		}

		public static Bitmap Empty
		{
			get
			{
				return emptyImage;
			}
		}

        public static Bitmap Save
        {
            get
            {
                return GetIconAsImage("Save");
            }
        }



        internal IconAsImage() {
        }

        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap a_version {
            get {
                return GetIconAsImage("a_version");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap About {
            get {
                return GetIconAsImage("About");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap AbscissaShift {
            get {
                return GetIconAsImage("AbscissaShift");
            }
        }
        
        /// <summary>
        /// Acad Collection
        /// </summary>
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap AcadCollection {
            get {
                return GetIconAsImage("AcadCollection");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap ActivateAllDetailPoints {
            get {
                return GetIconAsImage("ActivateAllDetailPoints");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap active_version {
            get {
                return GetIconAsImage("active_version");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap ActivePlotOptions {
            get {
                return GetIconAsImage("ActivePlotOptions");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap activity_error {
            get {
                return GetIconAsImage("activity_error");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap activity_in_progress {
            get {
                return GetIconAsImage("activity_in_progress");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap add_a_feature_source_layer {
            get {
                return GetIconAsImage(IconNames.add_a_feature_source_layer);
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap add_data {
            get {
                return GetIconAsImage(IconNames.add_data);
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap add_data_point_cloud {
            get {
                return GetIconAsImage("add_data_point_cloud");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap add_folder {
            get {
                return GetIconAsImage("add_folder");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap Add {
            get {
                return GetIconAsImage("Add");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap Add_Map {
            get {
                return GetIconAsImage("Add_Map");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap add_text {
            get {
                return GetIconAsImage("add_text");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap add_version {
            get {
                return GetIconAsImage("add_version");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap AddBuildingElement {
            get {
                return GetIconAsImage("AddBuildingElement");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap AddConductor {
            get {
                return GetIconAsImage("AddConductor");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap AddConduit {
            get {
                return GetIconAsImage("AddConduit");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap AddCrossSection {
            get {
                return GetIconAsImage("AddCrossSection");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap AddDuct {
            get {
                return GetIconAsImage("AddDuct");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap AddExtendedCrossSection {
            get {
                return GetIconAsImage("AddExtendedCrossSection");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap AddFilter {
            get {
                return GetIconAsImage("AddFilter");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap AddFromJob {
            get {
                return GetIconAsImage("AddFromJob");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap AddGeometry {
            get {
                return GetIconAsImage("AddGeometry");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap AddIntersectionLineLine {
            get {
                return GetIconAsImage("AddIntersectionLineLine");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap AddIntersectionLinePoint {
            get {
                return GetIconAsImage("AddIntersectionLinePoint");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap AddIntersectionPolygonLine {
            get {
                return GetIconAsImage("AddIntersectionPolygonLine");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap AddIntersectionPolygonPoint {
            get {
                return GetIconAsImage("AddIntersectionPolygonPoint");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap AddIntersectionPolygonPolygon {
            get {
                return GetIconAsImage("AddIntersectionPolygonPolygon");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap AddLabel {
            get {
                return GetIconAsImage("AddLabel");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap AddNodeType {
            get {
                return GetIconAsImage("AddNodeType");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap AddSelectedFeatures {
            get {
                return GetIconAsImage("AddSelectedFeatures");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap AddUndergroundConductor {
            get {
                return GetIconAsImage("AddUndergroundConductor");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap AdeskMap5 {
            get {
                return GetIconAsImage("AdeskMap5");
            }
        }
        
        /// <summary>
        /// Adetextloc 32
        /// </summary>
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap adetextloc32 {
            get {
                return GetIconAsImage("adetextloc32");
            }
        }
        
        /// <summary>
        /// Administration
        /// </summary>
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap administration {
            get {
                return GetIconAsImage("administration");
            }
        }
        
        /// <summary>
        /// Adpm Bttn Dn
        /// </summary>
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap adpm_bttnDn {
            get {
                return GetIconAsImage("adpm_bttnDn");
            }
        }
        
        /// <summary>
        /// Adpm Bttn Up
        /// </summary>
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap adpm_bttnUp {
            get {
                return GetIconAsImage("adpm_bttnUp");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap adskmap {
            get {
                return GetIconAsImage("adskmap");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap AdvancedCombobox {
            get {
                return GetIconAsImage("AdvancedCombobox");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap AdvancedFormLauncher {
            get {
                return GetIconAsImage("AdvancedFormLauncher");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap AdvancedPopulate {
            get {
                return GetIconAsImage("AdvancedPopulate");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap all_bands {
            get {
                return GetIconAsImage("all_bands");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap angle {
            get {
                return GetIconAsImage("angle");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap ApiControl {
            get {
                return GetIconAsImage("ApiControl");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap APIProgrammableControl {
            get {
                return GetIconAsImage("APIProgrammableControl");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap app_2_ {
            get {
                return GetIconAsImage("app_2_");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap app_4_ {
            get {
                return GetIconAsImage("app_4_");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap App {
            get {
                return GetIconAsImage("App");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap AppIcon {
            get {
                return GetIconAsImage("AppIcon");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap ApplicationOptions {
            get {
                return GetIconAsImage("ApplicationOptions");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap Arc_Chord_Distance_16x16 {
            get {
                return GetIconAsImage("Arc_Chord_Distance_16x16");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap AreaTopology {
            get {
                return GetIconAsImage("AreaTopology");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap AreaTopologyInit {
            get {
                return GetIconAsImage(IconNames.AreaTopologyInit);
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap ArrowHorizontal {
            get {
                return GetIconAsImage("ArrowHorizontal");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap ArrowVertical {
            get {
                return GetIconAsImage("ArrowVertical");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap assign_coordinate_system {
            get {
                return GetIconAsImage("assign_coordinate_system");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap AssignDMtoTBWeb {
            get {
                return GetIconAsImage("AssignDMtoTBWeb");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap AssociationMap {
            get {
                return GetIconAsImage("AssociationMap");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap attach_definition_file {
            get {
                return GetIconAsImage("attach_definition_file");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap attach_drawing {
            get {
                return GetIconAsImage("attach_drawing");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap attachDataSource {
            get {
                return GetIconAsImage("attachDataSource");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap Attribute {
            get {
                return GetIconAsImage("Attribute");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap attribute_table_disconnected {
            get {
                return GetIconAsImage("attribute_table_disconnected");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap Attribute_w {
            get {
                return GetIconAsImage("Attribute_w");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap Attributes_16x16 {
            get {
                return GetIconAsImage("Attributes_16x16");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap Attributes {
            get {
                return GetIconAsImage("Attributes");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap audit_topology {
            get {
                return GetIconAsImage("audit_topology");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap auto_checkout_on_off {
            get {
                return GetIconAsImage("auto_checkout_on_off");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap auto_commit_on_off {
            get {
                return GetIconAsImage("auto_commit_on_off");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap auto_scroll {
            get {
                return GetIconAsImage("auto_scroll");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap AutoCADCommands {
            get {
                return GetIconAsImage("AutoCADCommands");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap AutoHighlight {
            get {
                return GetIconAsImage("AutoHighlight");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap AutoHighlightObject {
            get {
                return GetIconAsImage("AutoHighlightObject");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap AutoLink {
            get {
                return GetIconAsImage("AutoLink");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap AutoZoom {
            get {
                return GetIconAsImage("AutoZoom");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap band_detail {
            get {
                return GetIconAsImage("band_detail");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap BasicComboBox {
            get {
                return GetIconAsImage("BasicComboBox");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap BasicFormLauncher {
            get {
                return GetIconAsImage("BasicFormLauncher");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap BatchPlot {
            get {
                return GetIconAsImage("BatchPlot");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap Blank {
            get {
                return GetIconAsImage("Blank");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap bold_32 {
            get {
                return GetIconAsImage("bold_32");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap BorrowLicence {
            get {
                return GetIconAsImage("BorrowLicence");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap Bottom {
            get {
                return GetIconAsImage("Bottom");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap buffer {
            get {
                return GetIconAsImage("buffer");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap BuildPolygonsLines {
            get {
                return GetIconAsImage("BuildPolygonsLines");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap BuildSchematic {
            get {
                return GetIconAsImage("BuildSchematic");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap bulk_copy {
            get {
                return GetIconAsImage("bulk_copy");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap ButtonClose {
            get {
                return GetIconAsImage("ButtonClose");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap ButtonDock {
            get {
                return GetIconAsImage("ButtonDock");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap ButtonPin {
            get {
                return GetIconAsImage("ButtonPin");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap Cable {
            get {
                return GetIconAsImage("Cable");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap CableInternal {
            get {
                return GetIconAsImage("CableInternal");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap CableUnconnected {
            get {
                return GetIconAsImage("CableUnconnected");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap CableUnconnectedInternal {
            get {
                return GetIconAsImage("CableUnconnectedInternal");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap CalcProject {
            get {
                return GetIconAsImage("CalcProject");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap CalculateLoad {
            get {
                return GetIconAsImage("CalculateLoad");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap calculation {
            get {
                return GetIconAsImage("calculation");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap Calendar {
            get {
                return GetIconAsImage("Calendar");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap Cancel_Check_Out {
            get {
                return GetIconAsImage(IconNames.Cancel_Check_Out);
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap CaptureMap {
            get {
                return GetIconAsImage("CaptureMap");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap Category {
            get {
                return GetIconAsImage("Category");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap CategoryNode {
            get {
                return GetIconAsImage("CategoryNode");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap Centroid {
            get {
                return GetIconAsImage("Centroid");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap Centroid_w {
            get {
                return GetIconAsImage("Centroid_w");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap ChangeGisLayerProperties {
            get {
                return GetIconAsImage("ChangeGisLayerProperties");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap ChangeGroupProperties {
            get {
                return GetIconAsImage("ChangeGroupProperties");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap ChangeJobState {
            get {
                return GetIconAsImage("ChangeJobState");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap ChangeLayerSymbology {
            get {
                return GetIconAsImage("ChangeLayerSymbology");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap ChangePassword {
            get {
                return GetIconAsImage("ChangePassword");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap Chart {
            get {
                return GetIconAsImage("Chart");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap check___checked {
            get {
                return GetIconAsImage("check___checked");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap check___checked_partial {
            get {
                return GetIconAsImage("check___checked_partial");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap check___unchecked {
            get {
                return GetIconAsImage("check___unchecked");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap Check_In {
            get {
                return GetIconAsImage(IconNames.Check_In);
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap Check_Out {
            get {
                return GetIconAsImage(IconNames.Check_Out);
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap Checkall {
            get {
                return GetIconAsImage("Checkall");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap Checkbox {
            get {
                return GetIconAsImage("Checkbox");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap Checked {
            get {
                return GetIconAsImage("Checked");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap ChooseCenterPoint {
            get {
                return GetIconAsImage("ChooseCenterPoint");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap Circuit {
            get {
                return GetIconAsImage("Circuit");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap CircuitInNewContainer {
            get {
                return GetIconAsImage("CircuitInNewContainer");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap CleanLines {
            get {
                return GetIconAsImage("CleanLines");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap Clear {
            get {
                return GetIconAsImage("Clear");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap ClearAllContainers {
            get {
                return GetIconAsImage("ClearAllContainers");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap ClearContainer {
            get {
                return GetIconAsImage("ClearContainer");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap ClearFeature {
            get {
                return GetIconAsImage("ClearFeature");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap ClearSelected {
            get {
                return GetIconAsImage("ClearSelected");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap ClearSelectedFeature {
            get {
                return GetIconAsImage("ClearSelectedFeature");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap client_available {
            get {
                return GetIconAsImage("client_available");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap client {
            get {
                return GetIconAsImage("client");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap client_notavailable {
            get {
                return GetIconAsImage("client_notavailable");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap client_preparing {
            get {
                return GetIconAsImage("client_preparing");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap client_ready {
            get {
                return GetIconAsImage("client_ready");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap client_registered {
            get {
                return GetIconAsImage("client_registered");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap client_simulating {
            get {
                return GetIconAsImage("client_simulating");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap CloseAll {
            get {
                return GetIconAsImage("CloseAll");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap closed_folder_14x14 {
            get {
                return GetIconAsImage("closed_folder_14x14");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap closed_folder {
            get {
                return GetIconAsImage("closed_folder");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap ClosedFolder {
            get {
                return GetIconAsImage("ClosedFolder");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap CloseWorkspace {
            get {
                return GetIconAsImage("CloseWorkspace");
            }
        }
        
        /// <summary>
        /// Cogo
        /// </summary>
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap cogo {
            get {
                return GetIconAsImage("cogo");
            }
        }
        
        /// <summary>
        /// Cogo inverse report
        /// </summary>
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap cogo_inverse_report {
            get {
                return GetIconAsImage("cogo_inverse_report");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap cogo_options {
            get {
                return GetIconAsImage("cogo_options");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap CogoExtension {
            get {
                return GetIconAsImage("CogoExtension");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap Collapse {
            get {
                return GetIconAsImage("Collapse");
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap EditRecord {
            get {
                return GetIconAsImage(IconNames.EditRecord);
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap PositionFinder {
            get {
                return GetIconAsImage(IconNames.PositionFinder);
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap Success {
            get {
                return GetIconAsImage(IconNames.Success);
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap SurveyError {
            get {
                return GetIconAsImage(IconNames.SurveyError);
            }
        }
        
        [global::JetBrains.Annotations.NotNullAttribute()]
        public static Bitmap TapeError {
            get {
                return GetIconAsImage(IconNames.TapeError);
            }
        }
    }

}
