namespace Autodesk.Map.IM.ImageResources.Desktop
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Runtime.InteropServices;

    using JetBrains.Annotations;

    using log4net;

	/// <summary>
	/// Static access point for named pictures. Each lookup tries the cache, then an embedded
	/// resource, then files in the picture folder, and finally falls back to a shared placeholder.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Autodesk.Map.IM.ResXFileCodeGenerator.ImageResourceCodeGenerator", "4.0.0.0")]
	public class Images : ResourceBase
    {
        /// <summary>
        /// The cache is keyed case-insensitively, so "Back" and "back" share one entry. Entries are
        /// never removed, and the cached bitmaps are never disposed.
        /// </summary>
        private static readonly Dictionary<string, Bitmap> imageTable = new Dictionary<string, Bitmap>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Guards every read and write of imageTable, since Dictionary is not safe for concurrent
        /// use. All loading from resources and disk also happens while this lock is held.
        /// </summary>
        private static readonly object imageLock = new object();

        /// <summary>
        /// A shared placeholder handed out for names that cannot be found. It is also stored in the
        /// table under "empty".
        /// </summary>
        private static readonly Bitmap emptyImage = IconAsImage.Empty;

        /// <summary>
        /// A shared placeholder handed out for a null or empty name. It is also stored in the table
        /// under "blank".
        /// </summary>
        private static readonly Bitmap blankImage = IconAsImage.Blank;

        static Images()
        {
            // For empty and blank images we add the entries to the image table and do not
            // add a public static property. Instead we store the reference to the empty or
            // blank bitmap directly in a variable. The reason is there are just two entries
            // in the image table where we DNOT create a new bitmap every time.
            imageTable.Add("empty", emptyImage);
            // Seeding the table means "empty" and "blank" are always answered from these two
            // shared instances and are never searched for in resources or on disk.
            imageTable.Add("blank", blankImage);
        }

        #region Public methods

        /// <summary>
        /// Checks the image exists.
        /// </summary>
        /// <param name="imageName">Name of the image, extension is not required.</param>
        /// <param name="cacheImage">if set to true, then image is cached, else not cached.</param>
        /// <returns>return true if image exists, otherwise false</returns>
        public static bool ImageExists(string imageName, bool cacheImage = true)
        {
            if (string.IsNullOrEmpty(imageName))
            {
                // ImageExists reports false for a null or empty name, even though GetImage returns
                // the blank image for it.
                return false;
            }

            // remove the extension if it exists in the image name
            if (imageName.EndsWith(".bmp", StringComparison.OrdinalIgnoreCase)
                || imageName.EndsWith(".gif", StringComparison.OrdinalIgnoreCase)
                || imageName.EndsWith(".png", StringComparison.OrdinalIgnoreCase)
                || imageName.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase)
                || imageName.EndsWith(".jpeg", StringComparison.OrdinalIgnoreCase))
            {
                // Only these five extensions are stripped. Example: "Logo.jpeg" becomes "Logo",
                // while any other extension stays part of the name.
                imageName = imageName.Substring(0, imageName.LastIndexOf('.'));
            }

            lock (imageLock)
            {
                if (imageTable.ContainsKey(imageName))
                {
                    // This is also true for "empty" and "blank", because those entries are seeded
                    // in the static constructor.
                    return true;
                }

                // The resource key is always the bare name plus "_bmp", whatever extension the
                // caller passed in.
                var obj = ResourceManager.GetObject(imageName + "_bmp", Culture);
                if (obj != null)
                {
                    // Cache the image so that it can be reused later on avoiding file IO operations.
                    if (cacheImage)
                    {
                        // Add cannot meet a duplicate key here, because the ContainsKey check
                        // above ran under the same lock.
                        imageTable.Add(imageName, (Bitmap)obj);
                    }
                    else
                    {
                        ((Bitmap)obj).Dispose();
                    }

                    return true;
                }

                // Else try to load it from somewhere else
                try
                {
                    // Image not cached yet. Check in the file system.
                    var folderInfo = new DirectoryInfo(picFolderPath);
                    // A missing folder is not an error; the lookup simply reports false.
                    if (folderInfo.Exists)
                    {
                        // Load all files with this name
                        var matchingFiles = folderInfo.GetFiles(imageName + ".*");
                        foreach (var file in matchingFiles)
                        {
                            // But do not load the icons
                            if (!file.Extension.Equals(".ico", StringComparison.OrdinalIgnoreCase))
                            {
                                // Check the name here strictly
                                var nameCheck = file.Name.Substring(0, file.Name.Length - file.Extension.Length);
                                if (nameCheck.Equals(imageName, StringComparison.OrdinalIgnoreCase))
                                {
                                    try
                                    {
                                        // Image.FromFile keeps the file open for as long as the
                                        // bitmap lives. A cached bitmap therefore holds its file
                                        // for the whole process lifetime. A file that does not
                                        // decode to a Bitmap fails the cast and ends in the outer
                                        // catch.
                                        var image = (Bitmap)Image.FromFile(file.FullName);

                                        // Cache the image so that it can be reused later on avoiding file IO operations.
                                        if (cacheImage)
                                        {
                                            // The ContainsKey check under the same lock guarantees
                                            // this key is not present yet.
                                            imageTable.Add(imageName, image);
                                        }
                                        else
                                        {
                                            // Only existence was asked for, so the loaded bitmap
                                            // is released at once. The next GetImage call reads
                                            // the file again.
                                            image.Dispose();
                                        }

                                        return true;
                                    }
                                    catch (OutOfMemoryException)
                                    {
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Invalid characters in the name or path, I/O errors, and cast failures all
                    // end here, so the caller gets false instead of an exception.
                    logger.Warn(string.Format("The passed image name '{0}' is not valid!", imageName), exception);
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the image from the resource.
        /// if the name ends with BMP, GIF, PNG, JPG, JPEG, then 
        /// first it tries to load the image from resource and if there are no 
        /// resource object,then try to loads it from file system
        /// if image is loaded successfully, return image; otherwise an empty image
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="cacheImage">if set to <c>true</c> then the image will be cached in the image table dictionary for future calls. The image table is being accessed without know the dispose of the image. The recommendation to this value is allays to true!</param>
        /// <returns>
        /// image is image exists, else empty image.
        /// </returns>
        [NotNull]
        public static Bitmap GetImage(ImageNames image, bool cacheImage = true)
        {
            // The enum member's name is used as the lookup name, so renaming a member changes
            // which resource or file is loaded.
            return GetImage(image.ToString(), cacheImage);
        }

        /// <summary>
        /// Gets the image from the resource.
        /// if the name ends with BMP, GIF, PNG, JPG, JPEG, then 
        /// first it tries to load the image from resource and if there are no 
        /// resource object,then try to loads it from file system
        /// if image is loaded successfully, return image; otherwise an empty image
        /// </summary>
        /// <param name="imageName">Name of the image.</param>
        /// <param name="cacheImage">if set to <c>true</c> then the image will be cached in the image table dictionary for future calls. The image table is being accessed without know the dispose of the image. The recommendation to this value is allays to true!</param>
        /// <returns>
        /// image is image exists, else empty image.
        /// </returns>
        [NotNull]
        public static Bitmap GetImage(string imageName, bool cacheImage = true)
        {
            if (string.IsNullOrEmpty(imageName))
            {
                // A null or empty name yields the blank image. A name that cannot be found yields
                // the empty image instead.
                return blankImage;
            }

            // remove the extension if it exists in the image name
            if (imageName.EndsWith(".bmp", StringComparison.OrdinalIgnoreCase)
                || imageName.EndsWith(".gif", StringComparison.OrdinalIgnoreCase)
                || imageName.EndsWith(".png", StringComparison.OrdinalIgnoreCase)
                || imageName.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase)
                || imageName.EndsWith(".jpeg", StringComparison.OrdinalIgnoreCase))
            {
                // Only these five extensions are stripped. Example: "Logo.PNG" becomes "Logo".
                // "Logo.ico" is kept as it is, so it is looked up as the resource "Logo.ico_bmp"
                // and the file pattern "Logo.ico.*".
                imageName = imageName.Substring(0, imageName.LastIndexOf('.'));
            }

            lock (imageLock)
            {
                if (imageTable.ContainsKey(imageName))
                {
                    // With caching on, every caller gets the same shared Bitmap from the table, so
                    // callers must not dispose it or the next caller receives a disposed image.
                    // With caching off, a Clone is returned that the caller owns. "empty" and
                    // "blank" are table entries too, so they follow the same rule.
                    return cacheImage ? imageTable[imageName] : (Bitmap)imageTable[imageName].Clone(); 
                }

                // The resource key is always the bare name plus "_bmp", whatever extension the
                // caller passed in. Resources are tried before the disk, so an embedded picture
                // wins over a file with the same name.
                var obj = ResourceManager.GetObject(imageName + "_bmp", Culture);
                if (obj != null)
                {
                    // Cache the image so that it can be reused later on avoiding file IO operations.
                    if (cacheImage)
                    {
                        imageTable.Add(imageName, (Bitmap)obj);
                    }

                    // With caching off, the resource object is returned without being stored. The
                    // caller then owns it, and a later call loads it again.
                    return (Bitmap)obj;
                }

                // Else try to load it from somewhere else
                var folderPath = picFolderPath;
                // Keeps the full name, which may include a relative folder, for use as the cache
                // key after imageName is shortened to the file part.
                var name = imageName;

                // parse the image name if it contains some directories
                imageName = imageName.Replace("/", "\\");
                if (imageName.Contains("\\"))
                {
                    var indexOf = imageName.LastIndexOf("\\");
                    folderPath = folderPath + "\\" + imageName.Substring(0, indexOf + 1);
                    imageName = imageName.Substring(indexOf + 1);
                }

                try
                {
                    // Image not cached yet. Check in the file system.
                    var folderInfo = new DirectoryInfo(folderPath);
                    // A missing folder is not an error; the lookup falls through to the empty
                    // image.
                    if (folderInfo.Exists)
                    {
                        // Load all files with this name
                        var matchingFiles = folderInfo.GetFiles(imageName + ".*");
                        foreach (var file in matchingFiles)
                        {
                            // But do not load the icons
                            if (!file.Extension.Equals(".ico", StringComparison.OrdinalIgnoreCase))
                            {
                                // Check the name here strictly
                                var nameCheck = file.Name.Substring(0, file.Name.Length - file.Extension.Length);
                                if (nameCheck.Equals(imageName, StringComparison.OrdinalIgnoreCase))
                                {
                                    // Try and capture an OutOfMemoryExceptions. This exception can occurs
                                    // if the image was already shown before and is still in use somewhere
                                    // else. E.g. in a different dock tab.
                                    try
                                    {
                                        // Image.FromFile keeps the file open for as long as the
                                        // bitmap lives, so a cached bitmap holds its file until
                                        // the process ends. A decode failure skips to the next
                                        // matching file. A cast failure ends in the outer catch
                                        // and returns the empty image.
                                        var image = (Bitmap)Image.FromFile(file.FullName);

                                        // Cache the image so that it can be reused later on avoiding file IO operations.
                                        if (cacheImage)
                                        {
                                            // The key is the name as passed, minus any stripped
                                            // extension. It is taken before slashes were turned
                                            // into backslashes and the folder part was split off.
                                            // So "Sub/Pic" and "Sub\Pic" are cached as two
                                            // separate entries, while "Pic" alone never matches
                                            // either.
                                            imageTable.Add(name, image);
                                        }

                                        return image;
                                    }
                                    catch (OutOfMemoryException)
                                    {
                                    }
                                    catch (ExternalException)
                                    {
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Any failure while searching the folder is logged and turned into the shared
                    // empty image, keeping the NotNull promise.
                    logger.Warn(string.Format("The passed image name '{0}' or the folder '{1}' is not valid! We return the empty image.", imageName, folderPath), exception);
                    return emptyImage;
                }
            }

            // The shared empty placeholder is also returned when no file matched or none could be
            // decoded. Callers must not dispose it.
            return emptyImage;
        }

        #endregion
        
        /// <summary>
        /// Internal, so other assemblies use only the static members.
        /// </summary>
        internal Images() {
        }

        [NotNull]
		public static System.Drawing.Bitmap Jalranix_Logo_M_R_Blk {
			get {
			    // Cached lookup, so every access returns the same shared instance, which callers
			    // must not dispose. If the picture is missing, the shared empty image is returned.
			    return GetImage(ImageNames.Jalranix_Logo_M_R_Blk);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap Back {
			get {
			    return GetImage(ImageNames.Back);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap Back_down {
			get {
			    return GetImage(ImageNames.Back_down);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap ChevronDown {
			get {
			    return GetImage(ImageNames.ChevronDown);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap ChevronUp {
			get {
			    return GetImage(ImageNames.ChevronUp);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap ClearMessage {
			get {
			    return GetImage(ImageNames.ClearMessage);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap CmdClose {
			get {
			    return GetImage(ImageNames.CmdClose);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap FastForward {
			get {
			    return GetImage(ImageNames.FastForward);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap FastForward_down {
			get {
			    return GetImage(ImageNames.FastForward_down);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap Forward {
			get {
			    return GetImage(ImageNames.Forward);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap Forward_down {
			get {
			    return GetImage(ImageNames.Forward_down);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap InspectionEditorBack {
			get {
			    return GetImage(ImageNames.InspectionEditorBack);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap InspectionEditorBackDown {
			get {
			    return GetImage(ImageNames.InspectionEditorBackDown);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap InspectionEditorFastForward {
			get {
			    return GetImage(ImageNames.InspectionEditorFastForward);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap InspectionEditorFastForwardDown {
			get {
			    return GetImage(ImageNames.InspectionEditorFastForwardDown);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap InspectionEditorForward {
			get {
			    return GetImage(ImageNames.InspectionEditorForward);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap InspectionEditorForwardDown {
			get {
			    return GetImage(ImageNames.InspectionEditorForwardDown);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap InspectionEditorMenuBack {
			get {
			    return GetImage(ImageNames.InspectionEditorMenuBack);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap InspectionEditorPanelCollapse {
			get {
			    return GetImage(ImageNames.InspectionEditorPanelCollapse);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap InspectionEditorPanelExpander {
			get {
			    return GetImage(ImageNames.InspectionEditorPanelExpander);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap InspectionEditorPlay {
			get {
			    return GetImage(ImageNames.InspectionEditorPlay);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap InspectionEditorPlayDown {
			get {
			    return GetImage(ImageNames.InspectionEditorPlayDown);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap InspectionEditorRewind {
			get {
			    return GetImage(ImageNames.InspectionEditorRewind);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap InspectionEditorRewindDown {
			get {
			    return GetImage(ImageNames.InspectionEditorRewindDown);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap InspectionEditorSectionCollapsed {
			get {
			    return GetImage(ImageNames.InspectionEditorSectionCollapsed);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap InspectionEditorSectionCollapser {
			get {
			    return GetImage(ImageNames.InspectionEditorSectionCollapser);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap InspectionEditorSectionExpander {
			get {
			    return GetImage(ImageNames.InspectionEditorSectionExpander);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap InspectionEditorSlider {
			get {
			    return GetImage(ImageNames.InspectionEditorSlider);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap InspectionEditorSliderCursor {
			get {
			    return GetImage(ImageNames.InspectionEditorSliderCursor);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap InspectionEditorSliderCursorDown {
			get {
			    return GetImage(ImageNames.InspectionEditorSliderCursorDown);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap InspectionEditorStop {
			get {
			    return GetImage(ImageNames.InspectionEditorStop);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap InspectionEditorStopDown {
			get {
			    return GetImage(ImageNames.InspectionEditorStopDown);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap MultiLineNoneLayout {
			get {
			    return GetImage(ImageNames.MultiLineNoneLayout);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap MultiLineOffsetLayout {
			get {
			    return GetImage(ImageNames.MultiLineOffsetLayout);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap MultiLineRadialLayout {
			get {
			    return GetImage(ImageNames.MultiLineRadialLayout);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap Play {
			get {
			    return GetImage(ImageNames.Play);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap Play_down {
			get {
			    return GetImage(ImageNames.Play_down);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap ReportBackgroundBlack {
			get {
			    return GetImage(ImageNames.ReportBackgroundBlack);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap ReportBackgroundBlueGreen {
			get {
			    return GetImage(ImageNames.ReportBackgroundBlueGreen);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap ReportBackgroundDarkBlue {
			get {
			    return GetImage(ImageNames.ReportBackgroundDarkBlue);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap ReportBackgroundGreen {
			get {
			    return GetImage(ImageNames.ReportBackgroundGreen);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap ReportBackgroundMagenta {
			get {
			    return GetImage(ImageNames.ReportBackgroundMagenta);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap ReportBackgroundOrange {
			get {
			    return GetImage(ImageNames.ReportBackgroundOrange);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap ReportBackgroundPurple {
			get {
			    return GetImage(ImageNames.ReportBackgroundPurple);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap ReportBackgroundRed {
			get {
			    return GetImage(ImageNames.ReportBackgroundRed);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap ReportBackgroundYellow {
			get {
			    return GetImage(ImageNames.ReportBackgroundYellow);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap Rewind {
			get {
			    return GetImage(ImageNames.Rewind);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap Rewind_down {
			get {
			    return GetImage(ImageNames.Rewind_down);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap Section {
			get {
			    return GetImage(ImageNames.Section);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap Slider {
			get {
			    return GetImage(ImageNames.Slider);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap Slider_cursor {
			get {
			    return GetImage(ImageNames.Slider_cursor);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap Slider_cursor_down {
			get {
			    return GetImage(ImageNames.Slider_cursor_down);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap SnappointArrayPolar {
			get {
			    return GetImage(ImageNames.SnappointArrayPolar);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap SnappointArrayRect {
			get {
			    return GetImage(ImageNames.SnappointArrayRect);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap SnappointArrayRectCenter {
			get {
			    return GetImage(ImageNames.SnappointArrayRectCenter);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap SplashAdmin {
			get {
			    return GetImage(ImageNames.SplashAdmin);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap SplashClient {
			get {
			    return GetImage(ImageNames.SplashClient);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap SplashServerAdmin {
			get {
			    return GetImage(ImageNames.SplashServerAdmin);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap SplashWeb {
			get {
			    return GetImage(ImageNames.SplashWeb);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap Step1 {
			get {
			    return GetImage(ImageNames.Step1);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap Step1_small {
			get {
			    return GetImage(ImageNames.Step1_small);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap Step2 {
			get {
			    return GetImage(ImageNames.Step2);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap Step2_small {
			get {
			    return GetImage(ImageNames.Step2_small);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap Step3 {
			get {
			    return GetImage(ImageNames.Step3);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap Step3_small {
			get {
			    return GetImage(ImageNames.Step3_small);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap Step4 {
			get {
			    return GetImage(ImageNames.Step4);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap Step5 {
			get {
			    return GetImage(ImageNames.Step5);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap Step6 {
			get {
			    return GetImage(ImageNames.Step6);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap Step7 {
			get {
			    return GetImage(ImageNames.Step7);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap StepBack {
			get {
			    return GetImage(ImageNames.StepBack);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap StepBack_d {
			get {
			    return GetImage(ImageNames.StepBack_d);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap StepForward {
			get {
			    return GetImage(ImageNames.StepForward);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap StepForward_d {
			get {
			    return GetImage(ImageNames.StepForward_d);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap Stop {
			get {
			    return GetImage(ImageNames.Stop);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap Stop_down {
			get {
			    return GetImage(ImageNames.Stop_down);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap ToolStripItemToggleIcon {
			get {
			    return GetImage(ImageNames.ToolStripItemToggleIcon);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap ToolTipProfileDesigner_Connecting_Line_Feature_Class {
			get {
			    return GetImage(ImageNames.ToolTipProfileDesigner_Connecting_Line_Feature_Class);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap ToolTipProfileDesigner_Decorative_Repeated_Elements {
			get {
			    return GetImage(ImageNames.ToolTipProfileDesigner_Decorative_Repeated_Elements);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap ToolTipProfileDesigner_Decorative_Single_Element {
			get {
			    return GetImage(ImageNames.ToolTipProfileDesigner_Decorative_Single_Element);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap ToolTipProfileDesigner_Distance_at_Origin {
			get {
			    return GetImage(ImageNames.ToolTipProfileDesigner_Distance_at_Origin);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap ToolTipProfileDesigner_Elevation_at_Origin {
			get {
			    return GetImage(ImageNames.ToolTipProfileDesigner_Elevation_at_Origin);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap ToolTipProfileDesigner_Polygon_Feature_Class {
			get {
			    return GetImage(ImageNames.ToolTipProfileDesigner_Polygon_Feature_Class);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap ToolTipProfileDesigner_Polygon_Where_Clause {
			get {
			    return GetImage(ImageNames.ToolTipProfileDesigner_Polygon_Where_Clause);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap ToolTipProfileDesigner_Reference_Origin {
			get {
			    return GetImage(ImageNames.ToolTipProfileDesigner_Reference_Origin);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap ToolTipProfileDesigner_Scale_Factor_Height {
			get {
			    return GetImage(ImageNames.ToolTipProfileDesigner_Scale_Factor_Height);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap ToolTipProfileDesigner_Scale_Factor_Length {
			get {
			    return GetImage(ImageNames.ToolTipProfileDesigner_Scale_Factor_Length);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap ToolTipProfileDesigner_Vertical_Lines {
			get {
			    return GetImage(ImageNames.ToolTipProfileDesigner_Vertical_Lines);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap ToolTipProfileDesigner_Where_clause_Select_Statement_2 {
			get {
			    return GetImage(ImageNames.ToolTipProfileDesigner_Where_clause_Select_Statement_2);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap ToolTipProfileDesigner_Where_clause_Select_statement {
			get {
			    return GetImage(ImageNames.ToolTipProfileDesigner_Where_clause_Select_statement);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap Topobase_Header_Left {
			get {
			    return GetImage(ImageNames.Topobase_Header_Left);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap Topobase_Header_Right {
			get {
			    return GetImage(ImageNames.Topobase_Header_Right);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap TopobaseServerAdmin_16 {
			get {
			    return GetImage(ImageNames.TopobaseServerAdmin_16);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap TopobaseServerAdmin_32 {
			get {
			    return GetImage(ImageNames.TopobaseServerAdmin_32);
			}
		}
		
        [NotNull]
		public static System.Drawing.Bitmap TopobaseServerAdmin_48 {
			get {
			    return GetImage(ImageNames.TopobaseServerAdmin_48);
			}
		}
	}
}
#pragma warning restore 1591
