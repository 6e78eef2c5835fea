/*
 * Holds string constants that the loader refers to by name: command names, some marked obsolete
 * and pointing to their replacements, and setting keys that all share the
 * EditSetModeAndOfflineEditing prefix.
 */
using System;

namespace Autodesk.Map.IM.Loader
{
    /// <summary>
    /// Class for constant values.
    /// </summary>
    public class Constants
    {

        /// <summary>
        /// This is static readonly rather than const, so callers read the value at run time instead
        /// of having it copied into their own assemblies when they are compiled.
        /// </summary>
        public static readonly string TOPOBASENAME = "Topobase";

        /// <summary>
        /// With the second Obsolete argument set to false, code that uses this constant gets a
        /// compiler warning, not an error.
        /// </summary>
        [Obsolete("Does this still have a use case?", false)]
        public const string TBREGISTERCOMMAND = "TBRegister";

        [Obsolete("Does this still have a use case?", false)]
        public const string TBUNREGISTERCOMMAND = "TBUnregister";

        /// <summary>
        /// The replacement named in this message is held below as MAPDBCONNECTCOMMAND. This
        /// constant has the same value as TOPOBASENAME but is a separate member.
        /// </summary>
        [Obsolete("This command has been obsoleted by MAPDBCONNECT.", false)]
        public const string TOPOBASECOMMAND = "Topobase";

        [Obsolete("This command has been obsoleted by MAPDBDISCONNECT.", false)]
        public const string TOPOBASECLOSECOMMAND = "Topobaseclose";

        public const string TBACTIVATEPUBLISHING = "TBActivatePublishing";

        public const string TBDEACTIVATEPUBLISHING = "TBDeactivatePublishing";

        public const string MAPDBCONNECTCOMMAND = "MAPDBCONNECT";

        public const string MAPDBDISCONNECTCOMMAND = "MAPDBDISCONNECT";

        public const string MAPUUDMENABLECOMMAND = "MAPUUDMENABLE";

        public const string MAPUUDMDISABLECOMMAND = "MAPUUDMDISABLE";

        /// <summary>
        /// The constant names in this group start with TB while their values start with IM, so
        /// search by value when tracing usages.
        /// </summary>
        public const string TBEDITSETMODECOMMAND = "IMEDITSETMODE";

        public const string TBDIRECTUPDATEMODECOMMAND = "IMDIRECTUPDATEMODE";

        public const string TBWORKOFFLINECOMMAND = "IMWORKOFFLINE";

        public const string TBWORKONLINECOMMAND = "IMWORKONLINE";

        public const string IMMERGECHANGESCOMMAND = "IMMERGECHANGES";

        public const string IMCHECKIN = "IMCHECKIN";

        public const string IMCHECKINALL = "IMCHECKINALL";

        public const string INTERNALIMREFRESHEDB = "InternalIMRefreshEDB";

        /// <summary>
        /// This value is also the prefix of every key below, so the keys can be grouped under it.
        /// </summary>
        public const string EDITSETMODEOFFLINEEDITINGTHEMA = "EditSetModeAndOfflineEditing";

        public const string EDITSETMODEOFFLINEEDITINGDISPLAYMODELKEY = "EditSetModeAndOfflineEditingDisplayModelResourceID";

        public const string EDITSETMODEOFFLINEEDITINGJOBIDKEY = "EditSetModeAndOfflineEditingJobID";

        public const string EDITSETMODEOFFLINEEDITINGWORKSPACEIDKEY = "EditSetModeAndOfflineEditingWorkspaceID";

        public const string EDITSETMODEOFFLINEEDITINGWORKSPACENAMEKEY = "EditSetModeAndOfflineEditingWorkspaceName";

        public const string EDITSETMODEOFFLINEEDITINGDOCUMENTNAMEKEY = "EditSetModeAndOfflineEditingDocumentName";
        /// <summary>
        /// These two keys are the flag entries of the group; the keys above hold an ID, a name or a
        /// resource ID.
        /// </summary>
        public const string EDITSETMODEOFFLINEEDITINGINEDITSETMODEFLAG = "EditSetModeAndOfflineEditingIsInEditSetMode";
        public const string EDITSETMODEOFFLINEEDITINGINOFFLINEMODEFLAG = "EditSetModeAndOfflineEditingIsInOfflineMode";
    }
}
