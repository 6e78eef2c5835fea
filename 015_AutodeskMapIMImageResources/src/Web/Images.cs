namespace Autodesk.Map.IM.ImageResources.Web
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Resources;

    /// <summary>
    /// Accessor class for generated image resource.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Autodesk.Map.IM.ResXFileCodeGenerator.ImageResourceCodeGenerator", "4.0.0.0")]
    public partial class Images
    {
        #region Image lookup
        private const string picRelativePath = @"..\Pics";
        private const string BmpExt = ".bmp";
        private const string GifExt = ".gif";
        private const string PngExt = ".png";
        private const string JpgExt = ".jpg";
        private const string JpegExt = ".jpeg";
        private const string BmpPostfix = "_bmp";
        private const string IconExt = ".ico";
        private const string AnyExt = ".*";

        private static readonly object imageLock = new object();

        private static readonly Dictionary<string, Bitmap> imageTable = new Dictionary<string, Bitmap>(StringComparer.CurrentCultureIgnoreCase);
        private static ResourceManager resourceMan;
        private static readonly string picFolderPath;

        static Images()
        {
            var imagesDllPath = typeof(Images).Assembly.CodeBase.Substring(8);
            var parentPath = System.IO.Path.GetDirectoryName(imagesDllPath);
            picFolderPath = System.IO.Path.Combine(parentPath, picRelativePath);
        }

        /// <summary>
        /// Return the resource manager instance for generated image resources.
        /// </summary>
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                lock (imageLock)
                {
                    if (resourceMan == null)
                    {
                        resourceMan = new System.Resources.ResourceManager("Autodesk.Map.IM.ImageResources.ResourceWeb", typeof(Images).Assembly);
                        resourceMan.IgnoreCase = true;
                    }
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Gets or sets the CultureInfo for image resources.
        /// </summary>
        public static System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>
        /// Whether or not the <paramref name="imageName"/> exists.
        /// </summary>
        public static bool ImageExists(string imageName)
        {
            if (string.IsNullOrEmpty(imageName))
            {
                return false;
            }

            if (imageName.EndsWith(BmpExt, StringComparison.OrdinalIgnoreCase) || imageName.EndsWith(GifExt, StringComparison.OrdinalIgnoreCase) ||
                imageName.EndsWith(PngExt, StringComparison.OrdinalIgnoreCase) || imageName.EndsWith(JpgExt, StringComparison.OrdinalIgnoreCase) || imageName.EndsWith(JpegExt, StringComparison.OrdinalIgnoreCase))
            {
                imageName = imageName.Substring(0, imageName.LastIndexOf('.'));
            }

            lock (imageLock)
            {
                if (imageTable.ContainsKey(imageName))
                {
                    return true;
                }

                var obj = ResourceManager.GetObject(imageName + BmpPostfix, Culture);
                if (obj != null)
                {
                    imageTable.Add(imageName, (System.Drawing.Bitmap)obj);
                    return true;
                }

                var picFolder = new DirectoryInfo(picFolderPath);
                if (picFolder.Exists)
                {
                    var files = picFolder.GetFiles(imageName + AnyExt);
                    foreach (var file in files)
                    {
                        if (!file.Extension.Equals(IconExt, StringComparison.InvariantCultureIgnoreCase))
                        {
                            try
                            {
                                var value = (System.Drawing.Bitmap)System.Drawing.Image.FromFile(file.FullName);
                                imageTable.Add(imageName, value);
                                return true;
                            }
                            catch (OutOfMemoryException)
                            {
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the image associated with the specified name.
        /// </summary>
        /// <returns>If exist associated image return it or get bitmap from the picture folder otherwise return <see cref="Empty"/> image.</returns>
        public static System.Drawing.Bitmap GetImage(ImageNames image)
        {
            return GetImage(image.ToString());
        }

        /// <summary>
        /// Returns the image associated with the specified name.
        /// </summary>
        /// <returns>If exist associated image return it or get bitmap from the picture folder otherwise return <see cref="Empty"/> image; for no name return <see cref="Blank"/> image.</returns>
        public static System.Drawing.Bitmap GetImage(string imageName)
        {
            if (string.IsNullOrEmpty(imageName))
            {
                return Blank;
            }

            if (imageName.EndsWith(BmpExt, StringComparison.OrdinalIgnoreCase) || imageName.EndsWith(GifExt, StringComparison.OrdinalIgnoreCase) ||
                imageName.EndsWith(PngExt, StringComparison.OrdinalIgnoreCase) || imageName.EndsWith(JpgExt, StringComparison.OrdinalIgnoreCase) || imageName.EndsWith(JpegExt, StringComparison.OrdinalIgnoreCase))
            {
                imageName = imageName.Substring(0, imageName.LastIndexOf('.'));
            }

            lock (imageLock)
            {
                if (imageTable.ContainsKey(imageName))
                {
                    return imageTable[imageName];
                }

                var obj = ResourceManager.GetObject(imageName + BmpPostfix, Culture);
                if (obj != null)
                {
                    imageTable.Add(imageName, (Bitmap)obj);
                    return (Bitmap)obj;
                }

                var picFolder = new DirectoryInfo(picFolderPath);
                if (picFolder.Exists)
                {
                    var files = picFolder.GetFiles(imageName + AnyExt);
                    foreach (var file in files)
                    {
                        if (!file.Extension.Equals(IconExt, StringComparison.OrdinalIgnoreCase))
                        {
                            try
                            {
                                var value = (Bitmap)System.Drawing.Image.FromFile(file.FullName);
                                imageTable.Add(imageName, value);
                                return value;
                            }
                            catch (OutOfMemoryException)
                            {
                            }
                        }
                    }
                }
            }

            return Empty;
        }

        #endregion

        internal Images()
        {
        }


        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AbscissaShift_d
        {
            get
            {
                return GetImage(ImageNames.AbscissaShift_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap ActivateAllDetailPoints
        {
            get
            {
                return GetImage(ImageNames.ActivateAllDetailPoints);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap ActivateAllDetailPoints_d
        {
            get
            {
                return GetImage(ImageNames.ActivateAllDetailPoints_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap ActivePlotOptions
        {
            get
            {
                return GetImage(ImageNames.ActivePlotOptions);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap ActivePlotOptions_d
        {
            get
            {
                return GetImage(ImageNames.ActivePlotOptions_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AddBuildingElement
        {
            get
            {
                return GetImage(ImageNames.AddBuildingElement);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AddBuildingElement_d
        {
            get
            {
                return GetImage(ImageNames.AddBuildingElement_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AddConductor
        {
            get
            {
                return GetImage(ImageNames.AddConductor);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AddConductor_d
        {
            get
            {
                return GetImage(ImageNames.AddConductor_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AddConduit
        {
            get
            {
                return GetImage(ImageNames.AddConduit);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AddConduit_d
        {
            get
            {
                return GetImage(ImageNames.AddConduit_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AddCrossSection
        {
            get
            {
                return GetImage(ImageNames.AddCrossSection);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AddCrossSection_d
        {
            get
            {
                return GetImage(ImageNames.AddCrossSection_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AddDuct
        {
            get
            {
                return GetImage(ImageNames.AddDuct);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AddDuct_d
        {
            get
            {
                return GetImage(ImageNames.AddDuct_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AddExtendedCrossSection
        {
            get
            {
                return GetImage(ImageNames.AddExtendedCrossSection);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AddExtendedCrossSection_d
        {
            get
            {
                return GetImage(ImageNames.AddExtendedCrossSection_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AddFilter
        {
            get
            {
                return GetImage(ImageNames.AddFilter);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AddFilter_d
        {
            get
            {
                return GetImage(ImageNames.AddFilter_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AddFromJob
        {
            get
            {
                return GetImage(ImageNames.AddFromJob);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AddFromJob_d
        {
            get
            {
                return GetImage(ImageNames.AddFromJob_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AddGeometry
        {
            get
            {
                return GetImage(ImageNames.AddGeometry);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AddGeometry_d
        {
            get
            {
                return GetImage(ImageNames.AddGeometry_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AddIntersectionLineLine
        {
            get
            {
                return GetImage(ImageNames.AddIntersectionLineLine);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AddIntersectionLineLine_d
        {
            get
            {
                return GetImage(ImageNames.AddIntersectionLineLine_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AddIntersectionLinePoint
        {
            get
            {
                return GetImage(ImageNames.AddIntersectionLinePoint);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AddIntersectionLinePoint_d
        {
            get
            {
                return GetImage(ImageNames.AddIntersectionLinePoint_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AddIntersectionPolygonLine
        {
            get
            {
                return GetImage(ImageNames.AddIntersectionPolygonLine);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AddIntersectionPolygonLine_d
        {
            get
            {
                return GetImage(ImageNames.AddIntersectionPolygonLine_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AddIntersectionPolygonPoint
        {
            get
            {
                return GetImage(ImageNames.AddIntersectionPolygonPoint);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AddIntersectionPolygonPoint_d
        {
            get
            {
                return GetImage(ImageNames.AddIntersectionPolygonPoint_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AddIntersectionPolygonPolygon
        {
            get
            {
                return GetImage(ImageNames.AddIntersectionPolygonPolygon);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AddIntersectionPolygonPolygon_d
        {
            get
            {
                return GetImage(ImageNames.AddIntersectionPolygonPolygon_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AddLabel
        {
            get
            {
                return GetImage(ImageNames.AddLabel);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AddLabel_d
        {
            get
            {
                return GetImage(ImageNames.AddLabel_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AddSelectedFeatures
        {
            get
            {
                return GetImage(ImageNames.AddSelectedFeatures);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AddSelectedFeatures_d
        {
            get
            {
                return GetImage(ImageNames.AddSelectedFeatures_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AddUndergroundConductor
        {
            get
            {
                return GetImage(ImageNames.AddUndergroundConductor);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AddUndergroundConductor_d
        {
            get
            {
                return GetImage(ImageNames.AddUndergroundConductor_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap Jalranix_Logo_L_V_Blu_RGB
        {
            get
            {
                return GetImage(ImageNames.Jalranix_Logo_L_V_Blu_RGB);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap Jalranix_Logo_M_R_Blk
        {
            get
            {
                return GetImage(ImageNames.Jalranix_Logo_M_R_Blk);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AdvancedCombobox
        {
            get
            {
                return GetImage(ImageNames.AdvancedCombobox);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AdvancedCombobox_d
        {
            get
            {
                return GetImage(ImageNames.AdvancedCombobox_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AdvancedFormLauncher
        {
            get
            {
                return GetImage(ImageNames.AdvancedFormLauncher);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AdvancedFormLauncher_d
        {
            get
            {
                return GetImage(ImageNames.AdvancedFormLauncher_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AdvancedPopulate
        {
            get
            {
                return GetImage(ImageNames.AdvancedPopulate);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AdvancedPopulate_d
        {
            get
            {
                return GetImage(ImageNames.AdvancedPopulate_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap APIProgrammableControl
        {
            get
            {
                return GetImage(ImageNames.APIProgrammableControl);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap APIProgrammableControl_d
        {
            get
            {
                return GetImage(ImageNames.APIProgrammableControl_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap ApplicationOptions
        {
            get
            {
                return GetImage(ImageNames.ApplicationOptions);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap ApplicationOptions_d
        {
            get
            {
                return GetImage(ImageNames.ApplicationOptions_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AreaTopology
        {
            get
            {
                return GetImage(ImageNames.AreaTopology);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AreaTopology_d
        {
            get
            {
                return GetImage(ImageNames.AreaTopology_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AreaTopologyInit
        {
            get
            {
                return GetImage(ImageNames.AreaTopologyInit);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AreaTopologyInit_d
        {
            get
            {
                return GetImage(ImageNames.AreaTopologyInit_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AssignDMtoTBWeb
        {
            get
            {
                return GetImage(ImageNames.AssignDMtoTBWeb);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AssignDMtoTBWeb_d
        {
            get
            {
                return GetImage(ImageNames.AssignDMtoTBWeb_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap Attribute
        {
            get
            {
                return GetImage(ImageNames.Attribute);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap Attribute_d
        {
            get
            {
                return GetImage(ImageNames.Attribute_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap Attribute_w
        {
            get
            {
                return GetImage(ImageNames.Attribute_w);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap Attribute_w_d
        {
            get
            {
                return GetImage(ImageNames.Attribute_w_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap Attributes
        {
            get
            {
                return GetImage(ImageNames.Attributes);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap Attributes_d
        {
            get
            {
                return GetImage(ImageNames.Attributes_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AutoHighlight
        {
            get
            {
                return GetImage(ImageNames.AutoHighlight);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AutoHighlight_d
        {
            get
            {
                return GetImage(ImageNames.AutoHighlight_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AutoHighlightObject
        {
            get
            {
                return GetImage(ImageNames.AutoHighlightObject);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AutoHighlightObject_d
        {
            get
            {
                return GetImage(ImageNames.AutoHighlightObject_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AutoLink
        {
            get
            {
                return GetImage(ImageNames.AutoLink);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AutoLink_d
        {
            get
            {
                return GetImage(ImageNames.AutoLink_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AutoZoom
        {
            get
            {
                return GetImage(ImageNames.AutoZoom);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap AutoZoom_d
        {
            get
            {
                return GetImage(ImageNames.AutoZoom_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap Back
        {
            get
            {
                return GetImage(ImageNames.Back);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap Back_down
        {
            get
            {
                return GetImage(ImageNames.Back_down);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap BasicComboBox
        {
            get
            {
                return GetImage(ImageNames.BasicComboBox);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap BasicComboBox_d
        {
            get
            {
                return GetImage(ImageNames.BasicComboBox_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap BasicFormLauncher
        {
            get
            {
                return GetImage(ImageNames.BasicFormLauncher);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap BasicFormLauncher_d
        {
            get
            {
                return GetImage(ImageNames.BasicFormLauncher_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap BatchPlot
        {
            get
            {
                return GetImage(ImageNames.BatchPlot);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap BatchPlot_d
        {
            get
            {
                return GetImage(ImageNames.BatchPlot_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap Blank
        {
            get
            {
                return GetImage(ImageNames.Blank);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap BorrowLicence
        {
            get
            {
                return GetImage(ImageNames.BorrowLicence);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap BorrowLicence_d
        {
            get
            {
                return GetImage(ImageNames.BorrowLicence_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap Bottom
        {
            get
            {
                return GetImage(ImageNames.Bottom);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap Bottom_d
        {
            get
            {
                return GetImage(ImageNames.Bottom_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap Browse
        {
            get
            {
                return GetImage(ImageNames.Browse);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap BuildSchematic
        {
            get
            {
                return GetImage(ImageNames.BuildSchematic);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap BuildSchematic_d
        {
            get
            {
                return GetImage(ImageNames.BuildSchematic_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap Cable
        {
            get
            {
                return GetImage(ImageNames.Cable);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap Cable_d
        {
            get
            {
                return GetImage(ImageNames.Cable_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap CableInternal
        {
            get
            {
                return GetImage(ImageNames.CableInternal);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap CableInternal_d
        {
            get
            {
                return GetImage(ImageNames.CableInternal_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap CableUnconnected
        {
            get
            {
                return GetImage(ImageNames.CableUnconnected);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap CableUnconnected_d
        {
            get
            {
                return GetImage(ImageNames.CableUnconnected_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap CableUnconnectedInternal
        {
            get
            {
                return GetImage(ImageNames.CableUnconnectedInternal);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap CableUnconnectedInternal_d
        {
            get
            {
                return GetImage(ImageNames.CableUnconnectedInternal_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap CalcProject
        {
            get
            {
                return GetImage(ImageNames.CalcProject);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap CalcProject_d
        {
            get
            {
                return GetImage(ImageNames.CalcProject_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap CalculateLoad
        {
            get
            {
                return GetImage(ImageNames.CalculateLoad);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap CalculateLoad_d
        {
            get
            {
                return GetImage(ImageNames.CalculateLoad_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap Calendar
        {
            get
            {
                return GetImage(ImageNames.Calendar);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap Calendar_d
        {
            get
            {
                return GetImage(ImageNames.Calendar_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap CaptureMap
        {
            get
            {
                return GetImage(ImageNames.CaptureMap);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap CaptureMap_d
        {
            get
            {
                return GetImage(ImageNames.CaptureMap_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap Centroid
        {
            get
            {
                return GetImage(ImageNames.Centroid);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap Centroid_d
        {
            get
            {
                return GetImage(ImageNames.Centroid_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap Centroid_w
        {
            get
            {
                return GetImage(ImageNames.Centroid_w);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap Centroid_w_d
        {
            get
            {
                return GetImage(ImageNames.Centroid_w_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap ChangeJobState
        {
            get
            {
                return GetImage(ImageNames.ChangeJobState);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap ChangeJobState_d
        {
            get
            {
                return GetImage(ImageNames.ChangeJobState_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap ChangePassword
        {
            get
            {
                return GetImage(ImageNames.ChangePassword);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap ChangePassword_d
        {
            get
            {
                return GetImage(ImageNames.ChangePassword_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap CheckAll
        {
            get
            {
                return GetImage(ImageNames.CheckAll);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap CheckAll_d
        {
            get
            {
                return GetImage(ImageNames.CheckAll_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap Checkbox
        {
            get
            {
                return GetImage(ImageNames.Checkbox);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap Checkbox_d
        {
            get
            {
                return GetImage(ImageNames.Checkbox_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap Checked
        {
            get
            {
                return GetImage(ImageNames.Checked);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap Checked_d
        {
            get
            {
                return GetImage(ImageNames.Checked_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap ChevronDown
        {
            get
            {
                return GetImage(ImageNames.ChevronDown);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap ChevronUp
        {
            get
            {
                return GetImage(ImageNames.ChevronUp);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap ChooseCenterPoint
        {
            get
            {
                return GetImage(ImageNames.ChooseCenterPoint);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap ChooseCenterPoint_d
        {
            get
            {
                return GetImage(ImageNames.ChooseCenterPoint_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap Circuit
        {
            get
            {
                return GetImage(ImageNames.Circuit);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap Circuit_d
        {
            get
            {
                return GetImage(ImageNames.Circuit_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap CircuitInNewContainer
        {
            get
            {
                return GetImage(ImageNames.CircuitInNewContainer);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap CircuitInNewContainer_d
        {
            get
            {
                return GetImage(ImageNames.CircuitInNewContainer_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap ClearAllContainers
        {
            get
            {
                return GetImage(ImageNames.ClearAllContainers);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap ClearAllContainers_d
        {
            get
            {
                return GetImage(ImageNames.ClearAllContainers_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap ClearContainer
        {
            get
            {
                return GetImage(ImageNames.ClearContainer);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap ClearContainer_d
        {
            get
            {
                return GetImage(ImageNames.ClearContainer_d);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap ClearFeature
        {
            get
            {
                return GetImage(ImageNames.ClearFeature);
            }
        }

        [JetBrains.Annotations.NotNullAttribute()]
        public static System.Drawing.Bitmap ClearFeature_d
        {
            get
            {
                return GetImage(ImageNames.ClearFeature_d);
            }
        }
    }
}
