/*
 * Resolves icons by name through a case-insensitive static cache: first from the embedded
 * resources under the name plus "_ico", then from an .ico file below picFolderPath, and otherwise
 * from a shared empty or blank fallback icon. IconExists and GetIcon(string) run the same lookup
 * steps against the same iconTable under iconLock, so an icon loaded by either one is reused by
 * both. The sized GetIcon overloads build on the unsized lookup. They re-read the loaded icon as a
 * MultiIcon, pick the best image for the requested size and cache both results, with multiIconLock
 * taken before iconLock. The generated properties at the end are fixed name-and-size shortcuts
 * into that sized path.
 */
namespace Autodesk.Map.IM.ImageResources.Desktop
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Resources;
    using System.Threading;
    using System.Runtime.CompilerServices;
    using JetBrains.Annotations;


    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Autodesk.Map.IM.ResXFileCodeGenerator.ImageResourceCodeGenerator", "4.0.0.0")]
    public partial class Icons : ResourceBase
    {

        #region Private fields.
        /// <summary>
        /// Guards iconTable; every read and write of that table in IconExists and GetIcon(string)
        /// happens while this lock is held.
        /// </summary>
        private static readonly object iconLock = new object();
        /// <summary>
        /// Guards multiIconTable and sizedIconTable in the sized GetIcon. While it is held,
        /// GetIcon(string) is entered from inside it, so this lock is taken before iconLock and
        /// never after it.
        /// </summary>
        private static readonly object multiIconLock = new object();
        /// <summary>
        /// Holds unsized icons keyed by name without ".ico". OrdinalIgnoreCase makes "Add" and
        /// "add" share one entry, so an icon found once under any casing is not reloaded.
        /// </summary>
        private static readonly Dictionary<string, Icon> iconTable = new Dictionary<string, Icon>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Holds one parsed MultiIcon per icon name, so a second size of the same icon skips saving
        /// and parsing it again.
        /// </summary>
        private static readonly Dictionary<string, MultiIcon> multiIconTable = new Dictionary<string, MultiIcon>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Holds icons already picked for a size, keyed by the name with the size appended; for
        /// example, "add_data" at 24 is stored as "add_data24".
        /// </summary>
        private static readonly Dictionary<string, Icon> sizedIconTable = new Dictionary<string, Icon>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Static field initializers run in textual order before the static constructor body, so
        /// both fallbacks exist when it registers them. A missing resource gives null, and ?? then
        /// substitutes CreatePlaceholderIcon(); a resource that is not an Icon makes the cast throw
        /// during type initialization.
        /// </summary>
        private static readonly Icon emptyIcon = (Icon)ResourceManager.GetObject("empty" + "_ico", Culture) ?? CreatePlaceholderIcon();
        /// <summary>
        /// Returned for a null or empty name by both string-based GetIcon overloads, whereas
        /// emptyIcon is returned when a non-empty name cannot be resolved.
        /// </summary>
        private static readonly Icon blankIcon = (Icon)ResourceManager.GetObject("blank" + "_ico", Culture) ?? CreatePlaceholderIcon();

        /// <summary>
        /// Pre-registers both fallbacks so that "empty" and "blank", in any casing, resolve from
        /// the table without a resource or file lookup.
        /// </summary>
        static Icons()
        {
            iconTable.Add("empty", emptyIcon);
            iconTable.Add("blank", blankIcon);
        }
        #endregion

        #region Public methods.

        #region IconExists
        /// <summary>
        /// Determines whether an icon is defined.
        /// </summary>
        /// <param name="iconName">Name of the icon; for embedded icons this is the name of the icon as declared in <see cref="IconNames"/>. 
        /// For icons not declared in <see cref="IconNames"/> this the relative path of the file.</param>
        /// <returns>True if the icon is defined.  False if it's an unknown icon name.</returns>
        public static bool IconExists(string iconName)
        {
            // A null or empty name counts as undefined; unlike GetIcon, nothing is looked up or
            // returned as a fallback.
            if (string.IsNullOrEmpty(iconName))
            {
                return false;
            }

            // The ".ico" suffix is removed case-insensitively, so "Add.ICO" and "Add" hit the same
            // cache key and the same "Add_ico" resource; only one trailing suffix is stripped.
            if (iconName.EndsWith(".ico", StringComparison.OrdinalIgnoreCase))
            {
                iconName = iconName.Substring(0, iconName.Length - ".ico".Length);
            }

            // Holding the lock across the check, the load and the Add keeps two threads from both
            // missing the key and both adding it, which would make Dictionary.Add throw.
            lock (iconLock)
            {
                if (iconTable.ContainsKey(iconName))
                {
                    return true;
                }

                // Check whether the icon is part of key strings.
                object icon = ResourceManager.GetObject(iconName + "_ico", Culture);
                // A found resource is cached, so IconExists has the side effect of loading the
                // icon that a following GetIcon call returns straight from the table.
                if (null != icon)
                {
                    iconTable.Add(iconName, (Icon)icon);
                    return true;
                }
                else
                {
                    // Check whether the icon exists as external *.ico file.

                    string iconFullPath = string.Empty;
                    // The path-building steps here match GetIcon(string) one for one, so a name
                    // that IconExists accepts from a file resolves to the same file there.
                    try
                    {
                        if (iconName.StartsWith("/", StringComparison.OrdinalIgnoreCase) ||
                            iconName.StartsWith("\\", StringComparison.OrdinalIgnoreCase))
                        {
                            // Trim strips separators from both ends, so "/sub/x/" becomes "sub/x".
                            // Without it the leading separator would make the second Path.Combine
                            // argument rooted, and the picture folder would be dropped.
                            iconFullPath = iconName.Trim(new char[] { '/', '\\' });
                        }
                        else
                        {
                            iconFullPath = iconName;
                        }
                        // Forward slashes become backslashes, so "sub/x" ends up as "sub\x".
                        // ".ico" is then appended and the result is combined below picFolderPath
                        // as "sub\x.ico".
                        iconFullPath = iconFullPath.Replace('/', '\\');
                        iconFullPath = Path.Combine(picFolderPath, iconFullPath + ".ico");

                    }
                    catch (ArgumentException)
                    {
                        // An ArgumentException while building the path ends the check with false
                        // after a warning. The name is not cached, so a later call repeats the
                        // attempt.
                        logger.WarnFormat("Icon name {0} not valid.", iconName);
                        return false;
                    }

                    if (!File.Exists(iconFullPath))
                    {
                        // A missing file is logged and reported as false, and no negative result
                        // is cached, so the file system is queried again on each call for that
                        // name.
                        logger.WarnFormat("Icon {0} does not exist.", iconFullPath);
                        return false;
                    }
                    else
                    {
                        try
                        {
                            // If the Icon constructor rejects the file with ArgumentException, the
                            // method returns false without a warning. Other exception types are
                            // not caught here; they leave the method, and the lock statement
                            // releases iconLock.
                            Icon icon1 = new Icon(iconFullPath);
                            iconTable.Add(iconName, icon1);
                            return true;
                        }
                        catch (ArgumentException)
                        {
                            return false;
                        }

                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Gets the window icon.
        /// </summary>
        /// <param name="iconName">Name of the icon.</param>
        /// <returns></returns>
        public static Icon GetWindowIcon(string iconName)
        {
            // Returns the unsized cached icon exactly as GetIcon(string) does, including the blank
            // and empty fallbacks.
            return GetIcon(iconName);
        }

        /// <summary>
        /// Gets the window icon.
        /// </summary>
        /// <param name="iconName">Name of the icon.</param>
        /// <returns></returns>
        public static Icon GetWindowIcon(IconNames iconName)
        {
            // The enum member's name is the lookup key, so IconNames.About is looked up as "About"
            // and its resource as "About_ico".
            return GetIcon(iconName.ToString());
        }

        #region GetIcon

        /// <summary>
        /// Gets the icon specified by <paramref name="icon"/>.
        /// </summary>
        /// <param name="icon">The resource name of the icon. <see cref="IconNames"/>.</param>
        /// <returns>
        /// The Icon contained in the resource.
        /// </returns>
        public static Icon GetIcon(IconNames icon)
        {
            return GetIcon(icon.ToString());
        }

        /// <summary>
        /// Gets the icon specified by <paramref name="iconName"/>.
        /// </summary>
        /// <param name="iconName">
        /// Name of the icon; for embedded icons this is the name of the icon as declared in <see cref="IconNames"/>. 
        /// For icons not declared in <see cref="IconNames"/> this the relative path of the file.
        /// </param>
        /// <returns>
        /// The icon.
        /// </returns>
        public static Icon GetIcon(string iconName)
        {
            // An empty name yields blankIcon, while an unresolvable non-empty name yields
            // emptyIcon, so the two cases can be told apart by reference.
            if (string.IsNullOrEmpty(iconName))
            {
                return blankIcon;
            }

            if (iconName.EndsWith(".ico", StringComparison.OrdinalIgnoreCase))
            {
                iconName = iconName.Substring(0, iconName.Length - ".ico".Length);
            }

            // The cache check and every insertion run under iconLock, so concurrent first requests
            // for one name cannot both reach Add and throw on the duplicate key.
            lock (iconLock)
            {
                // Check icon name mapping
                if (iconTable.ContainsKey(iconName))
                {
                    return iconTable[iconName];
                }

                // Check whether the icon is part of key strings.
                Icon icon = (Icon)ResourceManager.GetObject(iconName + "_ico", Culture);
                // A found resource is stored under the stripped name, so "x.ico" and "x" later
                // both return this same instance.
                if (null != icon)
                {
                    iconTable.Add(iconName, icon);
                    return icon;
                }
                else
                {
                    // Check whether the icon exists as external *.ico file.

                    string iconFullPath = string.Empty;
                    // Follows the same path rules as IconExists: leading separators are trimmed,
                    // slashes become backslashes, and ".ico" is appended below picFolderPath.
                    try
                    {
                        if (iconName.StartsWith("/", StringComparison.OrdinalIgnoreCase) ||
                            iconName.StartsWith("\\", StringComparison.OrdinalIgnoreCase))
                        {
                            iconFullPath = iconName.Trim(new char[] { '/', '\\' });
                        }
                        else
                        {
                            iconFullPath = iconName;
                        }
                        iconFullPath = iconFullPath.Replace('/', '\\');
                        iconFullPath = Path.Combine(picFolderPath, iconFullPath + ".ico");
                    }
                    catch (ArgumentException)
                    {
                        logger.WarnFormat("Icon name {0} not valid.", iconName);
                        // Invalid names are not cached, so each request for them repeats the
                        // attempt and logs the warning again.
                        return emptyIcon;
                    }

                    if (!File.Exists(iconFullPath))
                    {
                        logger.WarnFormat("Icon {0} does not exist. Use empty icon.", iconFullPath);
                        // Failures return the shared emptyIcon rather than null, and the sized
                        // overload detects it by reference so it can skip size selection.
                        return emptyIcon;
                    }
                    else
                    {
                        try
                        {
                            // Only ArgumentException is turned into the empty icon here; any other
                            // exception from the constructor propagates after the lock statement
                            // releases iconLock.
                            icon = new Icon(iconFullPath);
                            iconTable.Add(iconName, icon);
                            return icon;
                        }
                        catch (ArgumentException)
                        {
                            logger.WarnFormat("Icon {0} load fail. Use empty icon", iconFullPath);
                            return emptyIcon;
                        }

                    }
                }
            }
        }


        /// <summary>
        /// Gets the icon specified by <paramref name="icon"/> with the indicated size.
        /// </summary>
        /// <param name="icon">The resource name of the icon. <see cref="IconNames"/>.</param>
        /// <param name="preferredSize">Size of the preferred.</param>
        /// <returns>The Image contained in the resource.</returns>
        public static Icon GetIcon(IconNames icon, int preferredSize)
        {
            // The public string overload passes threadSafe as true, so every enum-based sized
            // lookup, including each generated property, takes multiIconLock.
            return GetIcon(icon.ToString(), preferredSize);
        }

        /// <summary>
        /// Gets the icon specified by <paramref name="iconName"/> with the indicated size.
        /// </summary>
        /// <param name="iconName">
        /// Name of the icon; for embedded icons this is the name of the icon as declared in <see cref="IconNames"/>. 
        /// For icons not declared in <see cref="IconNames"/> this the relative path of the file.
        /// </param>
        /// <param name="preferredSize">
        /// Size of the icon to be obtained from the icon file. Size must be between 10 and 512, 
        /// otherwise the best icon as indicated by the OS is retrieved. 
        /// </param>
        /// <param name="threadSafe">
        /// Set this parameter to true to avoid dead locks in a multi-thread environment.
        /// </param>
        /// <returns>
        /// The icon.
        /// </returns>
        internal static Icon GetIcon(string iconName, int preferredSize, bool threadSafe)
        {
            // This check runs before the sized cache is consulted, so an empty name yields
            // blankIcon unscaled and adds no entry.
            if (string.IsNullOrEmpty(iconName))
            {
                return blankIcon;
            }

            if (iconName.EndsWith(".ico", StringComparison.OrdinalIgnoreCase))
            {
                // Stripping the suffix before building the key makes "x.ico" at 16 and "x" at 16
                // share the key "x16".
                iconName = iconName.Substring(0, iconName.Length - ".ico".Length);
            }

            // The key is the name followed by the decimal size; for example, "About" and 16 give
            // "About16", the same text as the matching property name.
            string iconSizedKey = (iconName.Equals(string.Empty) ? string.Empty : iconName + preferredSize);
            try
            {
                // With threadSafe false, the caches are touched without any lock, so that mode
                // depends on the caller already serializing access.
                if (threadSafe)
                {
                    // The lock is taken inside the try, so the finally block releases it on every
                    // return path below, including the early cache hits and any exception from
                    // saving or parsing.
                    Monitor.Enter(multiIconLock);
                }
                // If icon with the required size has been retrieved before,
                // use the cached icon.
                if (sizedIconTable.ContainsKey(iconSizedKey))
                {
                    // A hit returns the identical instance handed out before, so callers share it;
                    // disposing it would affect every later caller asking for the same name and
                    // size.
                    return sizedIconTable[iconSizedKey];
                }

                // Get icon
                Icon icon = GetIcon(iconName);
                // If retrieved icon is default empty icon, return it.
                if (object.ReferenceEquals(icon, emptyIcon))
                {
                    return emptyIcon;
                }

                Icon iconRet;
                MultiIcon multiIcon;
                // Is multi-icon with the same name cached before? (with different preferred size)
                // If yes, retrieve icon with preferred size directly.
                if (multiIconTable.ContainsKey(iconName))
                {
                    multiIcon = multiIconTable[iconName];
                    iconRet = multiIcon.FindBestIcon(preferredSize);
                    // Add cannot meet an existing key here, because the sized cache was checked
                    // above under the same lock.
                    sizedIconTable.Add(iconSizedKey, iconRet);
                    return iconRet;
                }

                // Otherwise, create multi-icon object, 
                // retrieve icon with preferred size, and cache these for later use.
                MemoryStream ms = new MemoryStream();
                // Icon.Save writes the icon in .ico format into the stream, and MultiIcon then
                // parses that data.
                icon.Save(ms);
                // Saving leaves the position at the end of the stream; rewinding to 0 lets
                // MultiIcon read from the first byte instead of meeting the end at once.
                ms.Seek(0, SeekOrigin.Begin);
                multiIcon = new MultiIcon(ms);
                iconRet = multiIcon.FindBestIcon(preferredSize);
                // Both caches are filled only after FindBestIcon returns, so an exception while
                // parsing or selecting leaves no half-registered entry.
                multiIconTable.Add(iconName, multiIcon);
                sizedIconTable.Add(iconSizedKey, iconRet);
                return iconRet;
            }
            finally
            {
                // Mirrors the conditional Enter: Exit runs only when the lock was taken, since
                // exiting a Monitor that is not held throws SynchronizationLockException.
                if (threadSafe)
                {
                    Monitor.Exit(multiIconLock);
                }
            }
        }


        /// <summary>
        /// Gets the icon specified by <paramref name="iconName" /> with the 
        /// indicated size.
        /// </summary>
        /// <param name="iconName">
        /// Name of the icon; for embedded icons this is the name of the icon as declared in <see cref="IconNames"/>. 
        /// For icons not declared in <see cref="IconNames"/> this the relative path of the file.
        /// </param>
        /// <param name="preferredSize">
        /// Size of the icon to be obtained from the icon file. Size must be between 10 and 512, 
        /// otherwise the best icon as indicated by the OS is retrieved. 
        /// </param>
        /// <returns>
        /// The icon.
        /// </returns>
        public static Icon GetIcon(string iconName, int preferredSize) { return GetIcon(iconName, preferredSize, true); }

        #endregion GetIcon

        #endregion Public methods.

        /// <summary>
        /// The default empty icon.
        /// </summary>
        internal static Icon EmptyIcon { get { return Icons.emptyIcon; } }

        /// <summary>
        /// Prevents a default instance of the <see cref="Icons"/> class from being created.
        /// </summary>
        internal Icons()
        {
        }

        #region Icon properties.

        /// <summary>
        /// Each generated property takes an icon name and a size from its own name; for example,
        /// a_version16 is a_version at 16. The first read parses and caches the icon, and later
        /// reads return the same cached instance. NotNull declares the result non-null for code
        /// analysis.
        /// </summary>
        [NotNull]
        public static Icon a_version16 { get { return GetIcon(IconNames.a_version, 16); } }

        [NotNull]
        public static Icon About16 { get { return GetIcon(IconNames.About, 16); } }

        [NotNull]
        public static Icon AbscissaShift16 { get { return GetIcon(IconNames.AbscissaShift, 16); } }

        [NotNull]
        public static Icon AbscissaShift32 { get { return GetIcon(IconNames.AbscissaShift, 32); } }

        [NotNull]
        public static Icon AcadCollection16 { get { return GetIcon(IconNames.AcadCollection, 16); } }

        [NotNull]
        public static Icon ActivateAllDetailPoints16 { get { return GetIcon(IconNames.ActivateAllDetailPoints, 16); } }

        /// <summary>
        /// Sizes other than 16 and 32 occur, here 14; the image returned is the one FindBestIcon
        /// picks for 14 from the parsed icon.
        /// </summary>
        [NotNull]
        public static Icon active_version14 { get { return GetIcon(IconNames.active_version, 14); } }

        [NotNull]
        public static Icon active_version24 { get { return GetIcon(IconNames.active_version, 24); } }

        [NotNull]
        public static Icon active_version32 { get { return GetIcon(IconNames.active_version, 32); } }

        [NotNull]
        public static Icon ActivePlotOptions16 { get { return GetIcon(IconNames.ActivePlotOptions, 16); } }

        [NotNull]
        public static Icon activity_error16 { get { return GetIcon(IconNames.activity_error, 16); } }

        [NotNull]
        public static Icon activity_error32 { get { return GetIcon(IconNames.activity_error, 32); } }

        [NotNull]
        public static Icon activity_in_progress16 { get { return GetIcon(IconNames.activity_in_progress, 16); } }

        [NotNull]
        public static Icon activity_in_progress32 { get { return GetIcon(IconNames.activity_in_progress, 32); } }

        [NotNull]
        public static Icon add_a_feature_source_layer16 { get { return GetIcon(IconNames.add_a_feature_source_layer, 16); } }

        [NotNull]
        public static Icon add_a_feature_source_layer32 { get { return GetIcon(IconNames.add_a_feature_source_layer, 32); } }

        [NotNull]
        public static Icon add_data16 { get { return GetIcon(IconNames.add_data, 16); } }

        /// <summary>
        /// add_data16, add_data24 and add_data32 share one multiIconTable entry; only the first of
        /// them to be read saves and parses the icon.
        /// </summary>
        [NotNull]
        public static Icon add_data24 { get { return GetIcon(IconNames.add_data, 24); } }

        [NotNull]
        public static Icon add_data32 { get { return GetIcon(IconNames.add_data, 32); } }

        [NotNull]
        public static Icon add_data_point_cloud16 { get { return GetIcon(IconNames.add_data_point_cloud, 16); } }

        [NotNull]
        public static Icon add_data_point_cloud32 { get { return GetIcon(IconNames.add_data_point_cloud, 32); } }

        [NotNull]
        public static Icon add_folder16 { get { return GetIcon(IconNames.add_folder, 16); } }

        [NotNull]
        public static Icon Add16 { get { return GetIcon(IconNames.Add, 16); } }

        [NotNull]
        public static Icon Add_Map16 { get { return GetIcon(IconNames.Add_Map, 16); } }

        [NotNull]
        public static Icon Add_Map32 { get { return GetIcon(IconNames.Add_Map, 32); } }

        [NotNull]
        public static Icon add_text16 { get { return GetIcon(IconNames.add_text, 16); } }

        [NotNull]
        public static Icon add_text32 { get { return GetIcon(IconNames.add_text, 32); } }

        [NotNull]
        public static Icon add_version14 { get { return GetIcon(IconNames.add_version, 14); } }

        [NotNull]
        public static Icon add_version24 { get { return GetIcon(IconNames.add_version, 24); } }

        [NotNull]
        public static Icon add_version32 { get { return GetIcon(IconNames.add_version, 32); } }

        [NotNull]
        public static Icon AddBuildingElement14 { get { return GetIcon(IconNames.AddBuildingElement, 14); } }

        [NotNull]
        public static Icon AddBuildingElement32 { get { return GetIcon(IconNames.AddBuildingElement, 32); } }

        [NotNull]
        public static Icon AddConductor16 { get { return GetIcon(IconNames.AddConductor, 16); } }

        [NotNull]
        public static Icon AddConductor32 { get { return GetIcon(IconNames.AddConductor, 32); } }

        [NotNull]
        public static Icon AddConduit16 { get { return GetIcon(IconNames.AddConduit, 16); } }

        [NotNull]
        public static Icon AddConduit32 { get { return GetIcon(IconNames.AddConduit, 32); } }

        [NotNull]
        public static Icon AddCrossSection16 { get { return GetIcon(IconNames.AddCrossSection, 16); } }

        [NotNull]
        public static Icon AddCrossSection32 { get { return GetIcon(IconNames.AddCrossSection, 32); } }

        [NotNull]
        public static Icon AddDuct16 { get { return GetIcon(IconNames.AddDuct, 16); } }

        [NotNull]
        public static Icon AddDuct32 { get { return GetIcon(IconNames.AddDuct, 32); } }

        [NotNull]
        public static Icon AddExtendedCrossSection16 { get { return GetIcon(IconNames.AddExtendedCrossSection, 16); } }

        [NotNull]
        public static Icon AddExtendedCrossSection32 { get { return GetIcon(IconNames.AddExtendedCrossSection, 32); } }

        [NotNull]
        public static Icon AddFilter16 { get { return GetIcon(IconNames.AddFilter, 16); } }

        [NotNull]
        public static Icon AddFilter32 { get { return GetIcon(IconNames.AddFilter, 32); } }

        [NotNull]
        public static Icon AddFromJob16 { get { return GetIcon(IconNames.AddFromJob, 16); } }

        [NotNull]
        public static Icon AddGeometry16 { get { return GetIcon(IconNames.AddGeometry, 16); } }

        [NotNull]
        public static Icon AddGeometry32 { get { return GetIcon(IconNames.AddGeometry, 32); } }

        [NotNull]
        public static Icon AddIntersectionLineLine16 { get { return GetIcon(IconNames.AddIntersectionLineLine, 16); } }

        [NotNull]
        public static Icon AddIntersectionLineLine32 { get { return GetIcon(IconNames.AddIntersectionLineLine, 32); } }

        [NotNull]
        public static Icon AddIntersectionLinePoint16 { get { return GetIcon(IconNames.AddIntersectionLinePoint, 16); } }

        [NotNull]
        public static Icon AddIntersectionLinePoint32 { get { return GetIcon(IconNames.AddIntersectionLinePoint, 32); } }

        [NotNull]
        public static Icon AddIntersectionPolygonLine16 { get { return GetIcon(IconNames.AddIntersectionPolygonLine, 16); } }

        [NotNull]
        public static Icon AddIntersectionPolygonLine32 { get { return GetIcon(IconNames.AddIntersectionPolygonLine, 32); } }

        [NotNull]
        public static Icon AddIntersectionPolygonPoint16 { get { return GetIcon(IconNames.AddIntersectionPolygonPoint, 16); } }

        [NotNull]
        public static Icon AddIntersectionPolygonPoint32 { get { return GetIcon(IconNames.AddIntersectionPolygonPoint, 32); } }

        [NotNull]
        public static Icon AddIntersectionPolygonPolygon16 { get { return GetIcon(IconNames.AddIntersectionPolygonPolygon, 16); } }

        [NotNull]
        public static Icon AddIntersectionPolygonPolygon32 { get { return GetIcon(IconNames.AddIntersectionPolygonPolygon, 32); } }

        [NotNull]
        public static Icon AddLabel16 { get { return GetIcon(IconNames.AddLabel, 16); } }

        [NotNull]
        public static Icon AddNodeType16 { get { return GetIcon(IconNames.AddNodeType, 16); } }

        [NotNull]
        public static Icon AddSelectedFeatures16 { get { return GetIcon(IconNames.AddSelectedFeatures, 16); } }

        [NotNull]
        public static Icon AddUndergroundConductor16 { get { return GetIcon(IconNames.AddUndergroundConductor, 16); } }

        [NotNull]
        public static Icon AddUndergroundConductor32 { get { return GetIcon(IconNames.AddUndergroundConductor, 32); } }

        [NotNull]
        public static Icon ZalrimexMap516 { get { return GetIcon(IconNames.ZalrimexMap5, 16); } }

        [NotNull]
        public static Icon ZalrimexMap532 { get { return GetIcon(IconNames.ZalrimexMap5, 32); } }

        [NotNull]
        public static Icon ZalrimexMap548 { get { return GetIcon(IconNames.ZalrimexMap5, 48); } }

        /// <summary>
        /// The size suffix is appended to a name that already ends in digits: adetextloc3216 is
        /// adetextloc32 requested at 16, so its cache key is "adetextloc3216".
        /// </summary>
        [NotNull]
        public static Icon adetextloc3216 { get { return GetIcon(IconNames.adetextloc32, 16); } }

        [NotNull]
        public static Icon adetextloc3224 { get { return GetIcon(IconNames.adetextloc32, 24); } }

        [NotNull]
        public static Icon adetextloc3232 { get { return GetIcon(IconNames.adetextloc32, 32); } }

        [NotNull]
        public static Icon administration16 { get { return GetIcon(IconNames.administration, 16); } }

        [NotNull]
        public static Icon administration32 { get { return GetIcon(IconNames.administration, 32); } }

        [NotNull]
        public static Icon adpm_bttnDn16 { get { return GetIcon(IconNames.adpm_bttnDn, 16); } }

        [NotNull]
        public static Icon adpm_bttnUp16 { get { return GetIcon(IconNames.adpm_bttnUp, 16); } }

        [NotNull]
        public static Icon adskmap16 { get { return GetIcon(IconNames.adskmap, 16); } }

        [NotNull]
        public static Icon adskmap32 { get { return GetIcon(IconNames.adskmap, 32); } }

        [NotNull]
        public static Icon adskmap48 { get { return GetIcon(IconNames.adskmap, 48); } }

        /// <summary>
        /// Each of the six adskmap sizes, from 16 to 128, gets its own sizedIconTable key, and all
        /// of them are derived from one saved and parsed icon.
        /// </summary>
        [NotNull]
        public static Icon adskmap64 { get { return GetIcon(IconNames.adskmap, 64); } }

        [NotNull]
        public static Icon adskmap96 { get { return GetIcon(IconNames.adskmap, 96); } }

        [NotNull]
        public static Icon adskmap128 { get { return GetIcon(IconNames.adskmap, 128); } }

        [NotNull]
        public static Icon AdvancedCombobox16 { get { return GetIcon(IconNames.AdvancedCombobox, 16); } }

        [NotNull]
        public static Icon AdvancedCombobox32 { get { return GetIcon(IconNames.AdvancedCombobox, 32); } }

        [NotNull]
        public static Icon AdvancedFormLauncher16 { get { return GetIcon(IconNames.AdvancedFormLauncher, 16); } }

        [NotNull]
        public static Icon AdvancedFormLauncher32 { get { return GetIcon(IconNames.AdvancedFormLauncher, 32); } }

        [NotNull]
        public static Icon AdvancedPopulate16 { get { return GetIcon(IconNames.AdvancedPopulate, 16); } }

        [NotNull]
        public static Icon AdvancedPopulate32 { get { return GetIcon(IconNames.AdvancedPopulate, 32); } }

        [NotNull]
        public static Icon all_bands16 { get { return GetIcon(IconNames.all_bands, 16); } }

        [NotNull]
        public static Icon all_bands24 { get { return GetIcon(IconNames.all_bands, 24); } }

        [NotNull]
        public static Icon angle16 { get { return GetIcon(IconNames.angle, 16); } }

        [NotNull]
        public static Icon ApiControl16 { get { return GetIcon(IconNames.ApiControl, 16); } }

        [NotNull]
        public static Icon APIProgrammableControl16 { get { return GetIcon(IconNames.APIProgrammableControl, 16); } }

        [NotNull]
        public static Icon APIProgrammableControl32 { get { return GetIcon(IconNames.APIProgrammableControl, 32); } }

        /// <summary>
        /// Names ending in an underscore keep it, so app_2_ at 16 is cached under "app_2_16".
        /// </summary>
        [NotNull]
        public static Icon app_2_16 { get { return GetIcon(IconNames.app_2_, 16); } }

        [NotNull]
        public static Icon app_2_32 { get { return GetIcon(IconNames.app_2_, 32); } }

        [NotNull]
        public static Icon app_4_16 { get { return GetIcon(IconNames.app_4_, 16); } }

        [NotNull]
        public static Icon app_4_32 { get { return GetIcon(IconNames.app_4_, 32); } }

        [NotNull]
        public static Icon app_4_48 { get { return GetIcon(IconNames.app_4_, 48); } }

        [NotNull]
        public static Icon App16 { get { return GetIcon(IconNames.App, 16); } }

        [NotNull]
        public static Icon AppIcon16 { get { return GetIcon(IconNames.AppIcon, 16); } }

        [NotNull]
        public static Icon ApplicationOptions16 { get { return GetIcon(IconNames.ApplicationOptions, 16); } }

        [NotNull]
        public static Icon ApplicationOptions32 { get { return GetIcon(IconNames.ApplicationOptions, 32); } }

        /// <summary>
        /// Arc_Chord_Distance_16x16 is requested at 16, which gives the cache key
        /// "Arc_Chord_Distance_16x1616".
        /// </summary>
        [NotNull]
        public static Icon Arc_Chord_Distance_16x1616 { get { return GetIcon(IconNames.Arc_Chord_Distance_16x16, 16); } }

        [NotNull]
        public static Icon AreaTopology16 { get { return GetIcon(IconNames.AreaTopology, 16); } }

        [NotNull]
        public static Icon AreaTopology32 { get { return GetIcon(IconNames.AreaTopology, 32); } }

        [NotNull]
        public static Icon AreaTopologyInit16 { get { return GetIcon(IconNames.AreaTopologyInit, 16); } }

        [NotNull]
        public static Icon AreaTopologyInit32 { get { return GetIcon(IconNames.AreaTopologyInit, 32); } }

        [NotNull]
        public static Icon ArrowHorizontal16 { get { return GetIcon(IconNames.ArrowHorizontal, 16); } }

        [NotNull]
        public static Icon ArrowVertical16 { get { return GetIcon(IconNames.ArrowVertical, 16); } }

        [NotNull]
        public static Icon assign_coordinate_system16 { get { return GetIcon(IconNames.assign_coordinate_system, 16); } }

        [NotNull]
        public static Icon assign_coordinate_system32 { get { return GetIcon(IconNames.assign_coordinate_system, 32); } }

        [NotNull]
        public static Icon AssignDMtoTBWeb16 { get { return GetIcon(IconNames.AssignDMtoTBWeb, 16); } }

        [NotNull]
        public static Icon AssignDMtoTBWeb32 { get { return GetIcon(IconNames.AssignDMtoTBWeb, 32); } }

        /// <summary>
        /// Only a 32 variant is declared for this name; other sizes remain reachable through
        /// GetIcon(IconNames.AssociationMap, size).
        /// </summary>
        [NotNull]
        public static Icon AssociationMap32 { get { return GetIcon(IconNames.AssociationMap, 32); } }

        [NotNull]
        public static Icon attach_definition_file16 { get { return GetIcon(IconNames.attach_definition_file, 16); } }

        [NotNull]
        public static Icon attach_drawing16 { get { return GetIcon(IconNames.attach_drawing, 16); } }

        [NotNull]
        public static Icon attach_drawing32 { get { return GetIcon(IconNames.attach_drawing, 32); } }

        [NotNull]
        public static Icon attachDataSource32 { get { return GetIcon(IconNames.attachDataSource, 32); } }

        /// <summary>
        /// If neither a resource named "Attribute_ico" nor a file "Attribute.ico" below
        /// picFolderPath exists, both Attribute properties return the shared emptyIcon rather than
        /// null.
        /// </summary>
        [NotNull]
        public static Icon Attribute14 { get { return GetIcon(IconNames.Attribute, 14); } }

        [NotNull]
        public static Icon Attribute32 { get { return GetIcon(IconNames.Attribute, 32); } }

        /// <summary>
        /// Because failed lookups are not cached, a missing icon behind this property logs a
        /// warning naming the file path on each read.
        /// </summary>
        [NotNull]
        public static Icon attribute_table_disconnected16 { get { return GetIcon(IconNames.attribute_table_disconnected, 16); } }

        #endregion Icon properties.

    }
}
