/*
 * Holds the export wizard's settings: the selection flag, exported envelope, export method, XData
 * flag, map scale, save path and format, and template path. Except the save path, the backing
 * fields are static, so every instance shares them and they keep their values for the life of the
 * process. Setters raise change notifications for the derived text properties that read the same
 * fields. The template path is also written to the current user's registry and read back by the
 * constructor. The Verify methods check the values and replace the caller's error or warning list
 * with a single message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Forms.AcadApp;
using Autodesk.Map.IM.Forms.WpfControls.Wizard;
using Autodesk.Map.IM.Exception;
using Microsoft.Win32;

namespace Autodesk.Map.IM.MapToAcad.UI.Wizard
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    internal class TBExporterDataObject : WizardDataObject
    {
        /// <summary>
        /// Runs once per process before the first instance, so these defaults apply only until a
        /// setter changes them: editable export, no XData, and filter index 1, which is DWG 2013.
        /// </summary>
        static TBExporterDataObject()
        {
            ExportDataObjectTheme = "TBExporterDataObject";
            ExportDataObjectDWTFilePath = "DWTFilePath";
            exportTypeEditable = true;
            createXData = false;
            dwgFilterIndex = 1;
        }

        /// <summary>
        /// Constructs a new data object for the Export Wizard
        /// </summary>
        [BlameCallerForException(typeof(ArgumentException), MatchInheriting = true)]
        public TBExporterDataObject()
            : base((Autodesk.Map.IM.Forms.Document)null)
        {
            // The registry key sits under the host product's per-user root; for example, a root R
            // gives R\TBExporterDataObject.
            string ProductRootkey = HostApplicationServices.Current.UserRegistryProductRootKey;

            string OptionPath = ProductRootkey + "\\" + ExportDataObjectTheme;

            // Any failure here is ignored; because dwtFilePath is static, it then keeps whatever
            // value it already held.
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(OptionPath, false))
                {
                    // A missing key also leaves the current template path unchanged.
                    if (key != null)
                    {
                        string path = (string)key.GetValue(ExportDataObjectDWTFilePath, null);
                        // The setter stores an empty string for "no template", and that reads back
                        // here as null.
                        dwtFilePath = string.IsNullOrEmpty(path) ? null : new FileInfo(path);
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// The only instance field, so each new data object starts without a save path even though
        /// the other settings carry over.
        /// </summary>
        private FileInfo saveFilePath;


        /// <summary>
        /// <c>true</c> if selection should be exported
        /// </summary>
        public bool ExportWithSelection
        {
            get { return enableSelection; }
            set
            {
                // The setter does not check the value; the change notification is its only side
                // effect.
                enableSelection = value;
                OnPropertyChanged("ExportWithSelection");
            }
        }

        /// <summary>
        ///     The final exported extend
        /// </summary>
        public Envelope ExportedEnvelope
        {
            get { return exportedBound; }
            set
            {
                exportedBound = value;
                OnPropertyChanged("ExportedEnvelope");
            }
        }

        /// <summary>
        ///     The method by which the layers should be exported.
        /// </summary>
        public bool ExportMethodEditable
        {
            get { return exportTypeEditable; }
            set
            {
                // The four extra notifications cover properties whose text depends on the export
                // method: ExportMethodDescription, CreateXDataDescription, DwtFilePathWrapped and
                // SaveFormatDescription.
                exportTypeEditable = value;

                OnPropertyChanged("ExportMethodEditable");

                OnPropertyChanged("ExportMethodDescription");

                OnPropertyChanged("CreateXDataDescription");

                OnPropertyChanged("DwtFilePathWrapped");

                OnPropertyChanged("SaveFormatDescription");
            }
        }

        /// <summary>
        ///     The method by which the layers should be exported as a descriptive string.
        /// </summary>
        public string ExportMethodDescription
        {
            get
            {
                return exportTypeEditable ? Properties.Resources.ExportMethodEditable : Properties.Resources.ExportMethodVisual;
            }
        }

        /// <summary>
        /// Static fields from here on are shared by every instance; ExportDataObjectTheme and
        /// ExportDataObjectDWTFilePath are the registry subkey and value names set in the static
        /// constructor.
        /// </summary>
        private static string ExportDataObjectTheme;
        private static string ExportDataObjectDWTFilePath;
        private static bool exportTypeEditable;
        /// <summary>
        /// Filter index in the order SelectFilePage builds its filter list, from 1 (DWG 2013) to 10
        /// (DXF 2000).
        /// </summary>
        private static int dwgFilterIndex;
        private static FileInfo dwtFilePath;
        /// <summary>
        /// <c>true</c> if XData should be created
        /// </summary>
        public bool CreateXData
        {
            get { return createXData; }
            set
            {
                createXData = value;
                OnPropertyChanged("CreateXData");
                // CreateXDataDescription also depends on this flag, so it is notified too.
                OnPropertyChanged("CreateXDataDescription");
            }
        }

        /// <summary>
        ///     The method by which the XData selection.
        /// </summary>
        public string CreateXDataDescription
        {
            get
            {
                // Non-editable export reports XData as disabled but keeps the stored flag, so
                // switching back to editable restores it.
                return (createXData && ExportMethodEditable) ? Properties.Resources.CreateXDataEnabled : Properties.Resources.CreateXDataDisabled;
            }
        }

        /// <summary>
        /// The scale of the map view
        /// </summary>
        public double MapScale
        {
            get { return mapScale; }
            set
            {
                mapScale = value;
                OnPropertyChanged("MapScale");
            }
        }
        private static bool createXData;
        /// <summary>
        /// Defaults to 0, which VerifyMapScale rejects until a scale is set.
        /// </summary>
        private static double mapScale;

        /// <summary>
        /// The selected file path to save the DWG to.
        /// </summary>
        public FileInfo SaveFilePath
        {
            get { return saveFilePath; }
            set
            {
                // This setter raises no change notification; callers use RefreshSaveFilePath or
                // the DwgFilterIndex setter to update the display.
                saveFilePath = value;

                // Add extension if one is not provided, based on the DWG filter index.
                if (saveFilePath != null &&
                    !string.IsNullOrEmpty(saveFilePath.Name) &&
                    string.IsNullOrEmpty(saveFilePath.Extension))
                {
                    // The extension comes from the format selected at the moment of assignment;
                    // for example, "C:\maps\city" with index 2 becomes "C:\maps\city.dxf". A later
                    // index change does not rename the path, and a path ending in a separator has
                    // an empty Name and gets nothing appended.
                    saveFilePath = new FileInfo(saveFilePath.FullName + GetFileExtension(SaveFormat));
                }
            }
        }

        /// <summary>
        /// File Save dialog fileter index number for DWG version to save as. 
        /// </summary>
        public int DwgFilterIndex
        {
            get { return dwgFilterIndex; }
            set
            {
                // The notifications for the save path and its wrapped text refresh the display
                // only; the stored path keeps its extension.
                dwgFilterIndex = value;
                OnPropertyChanged("SaveFilePath");
                OnPropertyChanged("SaveFilePathWrapped");
                OnPropertyChanged("SaveFormatDescription");
                OnPropertyChanged("SaveFormat");
            }
        }

        /// <summary>
        /// Description for SaveFormat.
        /// </summary>
        public string SaveFormatDescription
        {
            get
            {
                
                // A non-editable export always reports DWG 2013, whatever the index says.
                if (exportTypeEditable)
                {

                    // Index 1 and any value outside 2 to 10, such as 11 for "all files", fall
                    // through to DWG 2013.
                    switch (dwgFilterIndex)
                    {
                        case 2:
                            return Autodesk.Map.IM.MapToAcad.UI.Properties.Resources.FileBrowseFilterDxf2013;
                        case 3:
                            return Autodesk.Map.IM.MapToAcad.UI.Properties.Resources.FileBrowseFilterDwg2010;
                        case 4:
                            return Autodesk.Map.IM.MapToAcad.UI.Properties.Resources.FileBrowseFilterDxf2010;
                        case 5:
                            return Autodesk.Map.IM.MapToAcad.UI.Properties.Resources.FileBrowseFilterDwg2007;
                        case 6:
                            return Autodesk.Map.IM.MapToAcad.UI.Properties.Resources.FileBrowseFilterDxf2007;
                        case 7:
                            return Autodesk.Map.IM.MapToAcad.UI.Properties.Resources.FileBrowseFilterDwg2004;
                        case 8:
                            return Autodesk.Map.IM.MapToAcad.UI.Properties.Resources.FileBrowseFilterDxf2004;
                        case 9:
                            return Autodesk.Map.IM.MapToAcad.UI.Properties.Resources.FileBrowseFilterDwg2000;
                        case 10:
                            return Autodesk.Map.IM.MapToAcad.UI.Properties.Resources.FileBrowseFilterDxf2000;
                        default:
                            return Autodesk.Map.IM.MapToAcad.UI.Properties.Resources.FileBrowseFilterDwg2013;
                    }
                }
                else {
                    return Autodesk.Map.IM.MapToAcad.UI.Properties.Resources.FileBrowseFilterDwg2013;
                }
            }
        }

        /// <summary>
        /// <see cref="SaveFormat"/> for DWG version to save as. 
        /// </summary>
        public SaveFormat SaveFormat
        {
            get
            {
                // The same mapping as SaveFormatDescription, but without the export method check.
                switch (dwgFilterIndex)
                {
                    case 2:
                        return SaveFormat.k2013_dxf;
                    case 3:
                        return SaveFormat.k2010_dwg;
                    case 4:
                        return SaveFormat.k2010_dxf;
                    case 5:
                        return SaveFormat.k2007_dwg;
                    case 6:
                        return SaveFormat.k2007_dxf;
                    case 7:
                        return SaveFormat.k2004_dwg;
                    case 8:
                        return SaveFormat.k2004_dxf;
                    case 9:
                        return SaveFormat.k2000_dwg;
                    case 10:
                        return SaveFormat.k2000_dxf;
                    default:
                        return SaveFormat.k2013_dwg;
                }

            }
            set
            {
                // This is the inverse of the getter. A format with no filter entry (R12 to R14,
                // template, standard, xml, kUnknown) resets the index to 1, and no notification is
                // raised here.
                switch (value)
                {
                    case SaveFormat.k2013_dxf:
                        dwgFilterIndex = 2;
                        break;
                    case SaveFormat.k2010_dwg:
                        dwgFilterIndex = 3;
                        break;
                    case SaveFormat.k2010_dxf:
                        dwgFilterIndex = 4;
                        break;
                    case SaveFormat.k2007_dwg:
                        dwgFilterIndex = 5;
                        break;
                    case SaveFormat.k2007_dxf:
                        dwgFilterIndex = 6;
                        break;
                    case SaveFormat.k2004_dwg:
                        dwgFilterIndex = 7;
                        break;
                    case SaveFormat.k2004_dxf:
                        dwgFilterIndex = 8;
                        break;
                    case SaveFormat.k2000_dwg:
                        dwgFilterIndex = 9;
                        break;
                    case SaveFormat.k2000_dxf:
                        dwgFilterIndex = 10;
                        break;
                    default:
                        dwgFilterIndex = 1;
                        break;
                }
            }
        }

        /// <summary>
        ///     The dwt file with additional data, like secondary fonts and linetypes.
        /// </summary>
        public FileInfo DwtFilePath
        {
            get { return dwtFilePath; }
            set
            {
                // An extension is appended only when there is none, so "x.dwg" stays as it is and
                // is rejected later by VerifyDwtFilePath.
                dwtFilePath = value;

                // Add extension if one is not provided.
                if (dwtFilePath != null && string.IsNullOrEmpty(dwtFilePath.Extension))
                {
                    dwtFilePath = new FileInfo(dwtFilePath.FullName + ".dwt");
                }

                // The new value is written where the constructor reads it, so the next data object
                // starts with this template.
                string ProductRootkey = HostApplicationServices.Current.UserRegistryProductRootKey;

                string OptionPath = ProductRootkey + "\\" + ExportDataObjectTheme;

                RegistryKey rkKey = null;
                try
                {
                    // CreateSubKey opens the key for writing and creates it if it is missing.
                    rkKey = Registry.CurrentUser.CreateSubKey(OptionPath);

                    if (rkKey != null)
                    {
                        // A null path is stored as an empty string, and the constructor turns that
                        // back into null.
                        rkKey.SetValue(ExportDataObjectDWTFilePath, dwtFilePath != null ? dwtFilePath.FullName : "");
                    }
                }
                catch (System.Exception)
                {

                }
                finally
                {
                    // Registry errors are swallowed above, but the in-memory value is already set
                    // and the notifications below still fire.
                    if (rkKey != null)
                    {
                        rkKey.Dispose();
                    }
                }

                OnPropertyChanged("DwtFilePath");
                OnPropertyChanged("DwtFilePathWrapped");
            }
        }

        public string SaveFilePathWrapped
        {
            // Returns an empty string when no path is chosen.
            get { return saveFilePath != null ? StringUtility.WrapString(saveFilePath.FullName, 30, 5) : string.Empty; }
        }

        public string DwtFilePathWrapped
        {
            // Returns empty when there is no template or the export is not editable, which is why
            // the ExportMethodEditable setter notifies this property.
            get { return dwtFilePath == null || !exportTypeEditable ? string.Empty : StringUtility.WrapString(dwtFilePath.FullName, 30, 5); }
        }

        /// <summary>
        /// The checks run in order and the first error replaces validationErrors and returns. An
        /// existing file adds an overwrite warning but still goes on through the drive, folder and
        /// access checks.
        /// </summary>
        internal void VerifySaveFilePath(ref IList<string> validationErrors, ref IList<string> validationWarnings)
        {
            // Verify save file name
            if (SaveFilePath == null || string.IsNullOrEmpty(SaveFilePath.Name))
            {
                validationErrors = new List<string>
                {
                    Autodesk.Map.IM.MapToAcad.UI.Properties.Resources.NoDwgFileSelected
                };
                return;
            }

            // The read-only check and write probe run only for an existing file, so validation
            // never creates a new file.
            if (SaveFilePath.Exists)
            {
                // Check if the file is readonly.
                if (SaveFilePath.IsReadOnly)
                {
                    validationErrors = new List<string>
                    {
                        string.Format(Autodesk.Map.IM.MapToAcad.UI.Properties.Resources.SelectedDwgFileIsReadOnly, SaveFilePath.FullName)
                    };
                    return;
                }

                // OpenWrite opens an existing file without truncating it, so the probe checks
                // write access and leaves the content intact.
                FileStream saveDwgFileStream = null;
                try
                {
                    // Verify the user has write access to the selected DWG file.
                    saveDwgFileStream = SaveFilePath.OpenWrite();
                    saveDwgFileStream.Close();
                }
                catch (System.Exception ex)
                {
                    // Any failure to open, such as a lock or a denied permission, becomes the
                    // error text itself.
                    validationErrors = new List<string>
                    {
                        ex.Message
                    };
                    return;
                }

                // The selected DWG file will be overwritten
                validationWarnings = new List<string>
                {
                    string.Format(Autodesk.Map.IM.MapToAcad.UI.Properties.Resources.SelectedFileExistsAlreadyAndWillBeOverwritten, SaveFilePath.FullName)
                };
            }

            // Check if the drive exists
            if (!SaveFilePath.Directory.Root.Exists)
            {
                // The error names the missing root, for example a drive letter that is not mapped.
                validationErrors = new List<string>
                {
                    string.Format(Autodesk.Map.IM.MapToAcad.UI.Properties.Resources.FileFolderDoesNotExist, SaveFilePath.Directory.Root)
                };
                return;
            }

            // Check if the destination directory exists
            if (!SaveFilePath.Directory.Exists)
            {
                // The folder is not created here; a missing folder is reported as an error
                // instead.
                validationErrors = new List<string>
                {
                    string.Format(Autodesk.Map.IM.MapToAcad.UI.Properties.Resources.FileFolderDoesNotExist, SaveFilePath.DirectoryName)
                };
                return;
            }

            // Finally do a simple write access check for the destination directory with the file securityCheck.
            try
            {
                // Any exception other than the two caught below, such as an access denial, becomes
                // a FailedToAccessFile error carrying the exception message.
                SaveFilePath.GetAccessControl();
            }
            catch (FileNotFoundException)
            {
                // We don't care about this exception. It just means the file doesn't exist yet which is fine in our task.
            }
            catch (PlatformNotSupportedException)
            {
                // Mono keeps no access control lists; the write probe above has checked an existing file.
            }
            catch (System.Exception ex)
            {
                validationErrors = new List<string>
                {
                    string.Format(Autodesk.Map.IM.MapToAcad.UI.Properties.Resources.FailedToAccessFile, SaveFilePath.FullName, ex.Message)
                };
                return;
            }
        }

        /// <summary>
        /// A null template is valid and means no template is used; otherwise the extension must be
        /// .dwt in any letter case, and then the file must exist.
        /// </summary>
        internal void VerifyDwtFilePath(ref IList<string> validationErrors)
        {
            if (DwtFilePath != null)
            {
                if (!DwtFilePath.Extension.Equals(".dwt", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Replaces the list with this one message and skips the existence check.
                    validationErrors = new List<string>
                    {
                        Autodesk.Map.IM.MapToAcad.UI.Properties.Resources.ErrorInvalidFileExtension
                    };
                    return;
                }

                if (!DwtFilePath.Exists)
                {
                    validationErrors = new List<string>
                    {
                        string.Format(Autodesk.Map.IM.MapToAcad.UI.Properties.Resources.DwtFileDoesNotExist, DwtFilePath.FullName)
                    };
                }
            }
        }

        internal void VerifyMapScale(ref IList<string> validationErrors)
        {
            // Values below 0.000001 are rejected, which covers the default 0, negatives and, for
            // example, 1e-7; the message shows the scale formatted for the current culture.
            if (MapScale < 0.000001)
            {
                validationErrors = new List<string>
                {
                    string.Format(Autodesk.Map.IM.MapToAcad.UI.Properties.Resources.MapScaleInvalid, MapScale.ToString())
                };
            }
        }

        /// <summary>
        /// Keeps the northeast corner plus a size instead of both corners; for example, (10, 20,
        /// 50, 80) gives Easting 50, Northing 80, Width 40 and Height 60, and the min corner is
        /// Easting - Width = 10 and Northing - Height = 20.
        /// </summary>
        internal class Envelope
        {
            private double northing;
            private double easting;
            private double width;
            private double height;
            /// <summary>
            /// Create a default envelope
            /// </summary>
            public Envelope()
            { }
            /// <summary>
            /// Create a new envelope defined by the bounds given in web coordinates
            /// </summary>
            /// <param name="minx">Min Easting</param>
            /// <param name="miny">Min Northing</param>
            /// <param name="maxx">Max Easting</param>
            /// <param name="maxy">Max Northing</param>
            public Envelope(double minx, double miny, double maxx, double maxy)
            {
                northing = maxy;
                easting = maxx;
                // The bounds are not checked, so a max smaller than its min gives a negative width
                // or height.
                width = maxx - minx;
                height = maxy - miny;
            }

            /// <summary>
            /// The easting coordinate of the northeast corner of the envelope as a double
            /// </summary>
            public double Easting
            {
                get { return easting; }
                set { easting = value; }
            }

            /// <summary>
            /// The northing coordinate of the northeast corner of the envelope as a double
            /// </summary>
            public double Northing
            {
                get { return northing; }
                set { northing = value; }
            }

            /// <summary>
            /// The Width of the envelope in web coordinates
            /// </summary>
            public double Width
            {
                get { return width; }
                set { width = value; }
            }

            /// <summary>
            /// The Height of the envelope in web coordinates
            /// </summary>
            public double Height
            {
                get { return height; }
                set { height = value; }
            }
        }

        /// <summary>
        /// Only the five DXF formats that the filter index can select give ".dxf", and every other
        /// value gives ".dwg".
        /// </summary>
        internal static string GetFileExtension(SaveFormat saveFormat)
        {
            switch (saveFormat)
            {
                case SaveFormat.k2013_dxf:
                case SaveFormat.k2010_dxf:
                case SaveFormat.k2007_dxf:
                case SaveFormat.k2004_dxf:
                case SaveFormat.k2000_dxf:
                    return ".dxf";

                default:
                    return ".dwg";
            }
        }

        /// <summary>
        /// Raises the save path notifications that the SaveFilePath setter leaves out, so the shown
        /// path catches up after an assignment.
        /// </summary>
        internal void RefreshSaveFilePath()
        {
            OnPropertyChanged("SaveFilePath");
            OnPropertyChanged("SaveFilePathWrapped");
        }

        /// <summary>
        /// Like the other static fields, the envelope and selection flag are shared across
        /// instances and start as null and false.
        /// </summary>
        private static Envelope exportedBound;

        private static bool enableSelection;

    }
}
