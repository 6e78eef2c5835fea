/*
 * Maps an AutoCAD global command name to an ICEModficationCommands value, either from a string or
 * from the GlobalCmdName of an AcMapBulkCommandEventArgs. The name loses its underscores and
 * hyphens and is parsed without regard to case. It is then accepted only if it is one of the
 * listed modification commands. Every other outcome ends in an exception, not a fallback value, so
 * callers must catch it to treat a command as unrelated.
 */
using System;
using Autodesk.Gis.Map.Platform.Internal;
using JetBrains.Annotations;

namespace Autodesk.Map.IM.FeatureServiceListener
{
    internal static class AcMapBulkCommandEventArgsExtension
    {
        /// <summary>
        /// Passes the event's global command name to the string overload below.
        /// </summary>
        public static ICEModficationCommands GetCommandEnum([NotNull] this AcMapBulkCommandEventArgs args)
        {
            return GetCommandEnum(args.GlobalCmdName);
        }

        public static ICEModficationCommands GetCommandEnum([NotNull] string globalCommandName)
        {
            try
            {
                // A null name throws an ArgumentNullException naming this parameter before Replace
                // can be called on it.
                if (ReferenceEquals(null, globalCommandName))
                {
                    throw new ArgumentNullException("globalCommandName");
                }

                string localCommandName;

                // Removing the separators lets prefixed or split names match enum member names,
                // e.g. "_GRIP_STRETCH" becomes "GRIPSTRETCH", which then parses to GripStretch.
                localCommandName = globalCommandName.Replace("_", string.Empty);
                localCommandName = localCommandName.Replace("-", string.Empty);

                ICEModficationCommands cmd;

                // Ignoriere die Groß-/Kleinschreibung bei der Umwandlung
                cmd = (ICEModficationCommands)Enum.Parse(typeof(ICEModficationCommands), localCommandName, true);

                // Enum.Parse already throws for names that match no enum member; this switch
                // further limits the result to the accepted commands.
                switch (cmd)
                {
                    case ICEModficationCommands.Erase:
                    case ICEModficationCommands.Move:
                    case ICEModficationCommands.Undo:
                    case ICEModficationCommands.Rotate:
                    case ICEModficationCommands.Scale:
                    case ICEModficationCommands.Stretch:
                    case ICEModficationCommands.Mirror:
                    case ICEModficationCommands.Join:
                    case ICEModficationCommands.Mapfeaturesplit:
                    case ICEModficationCommands.Mapfeaturemerge:
                    case ICEModficationCommands.Copy:
                    case ICEModficationCommands.Copyclip:
                    case ICEModficationCommands.Copybase:
                    case ICEModficationCommands.Cutclip:
                    case ICEModficationCommands.Pasteclip:
                    case ICEModficationCommands.U:
                    case ICEModficationCommands.Redo:
                    case ICEModficationCommands.MRedo:
                    case ICEModficationCommands.Trim:
                    case ICEModficationCommands.Extend:
                    case ICEModficationCommands.Pedit:
                    case ICEModficationCommands.Array:
                    case ICEModficationCommands.Offset:
                    case ICEModficationCommands.Break:
                    case ICEModficationCommands.Overlay:
                    case ICEModficationCommands.GripStretch:
                    case ICEModficationCommands.GripMove:
                    case ICEModficationCommands.GripRotate:
                    case ICEModficationCommands.GripScale:
                    case ICEModficationCommands.GripMirror:

                        break;
                    default:

                        // Any parsed enum value not listed above is rejected here instead of being
                        // returned.
                        throw new ArgumentOutOfRangeException();
                }

                return cmd;
            }
            catch (System.Exception)
            {
                throw;
            }
        }
    }
}
