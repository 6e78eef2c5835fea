using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.Util;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.ImportAPI;

namespace Autodesk.Map.IM.Modules.Survey.Client.Utils.PlugInCaller
{
    /// <summary>
    /// Calls the field data import plug-ins: the <see cref="FileFormatPlugIn"/> classes of the
    /// loaded part assemblies, each made with the document connection, import one file into a
    /// calculation project.
    /// </summary>
    internal static class ImportPlugInCaller
    {
        /// <summary>The import plug-in classes of the loaded assemblies (non-abstract, with a (TBConnection) constructor).</summary>
        internal static IList<Type> FindFormats()
        {
            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic)
                .SelectMany(LoadableTypes)
                .Where(IsFormat)
                .ToList();
        }

        /// <summary>A class the runtime cannot load (e.g. one with a field of a missing WPF or interop type) is no format.</summary>
        private static bool IsFormat(Type type)
        {
            try
            {
                return typeof(FileFormatPlugIn).IsAssignableFrom(type) && !type.IsAbstract &&
                       type.GetConstructor(new[] { typeof(TBConnection) }) != null;
            }
            catch (TypeLoadException)
            {
                return false;
            }
        }

        /// <summary>Makes an import plug-in of the format for the connection.</summary>
        internal static FileFormatPlugIn Create(Type format, TBConnection connection)
        {
            return (FileFormatPlugIn)Activator.CreateInstance(format, connection);
        }

        /// <summary>
        /// Imports the file into the calculation project, measured by the operator with the
        /// instrument; true when the plug-in reports no errors. The plug-in's messages are returned.
        /// </summary>
        internal static bool Import(FileFormatPlugIn plugIn, FileInfo file, SurveyCalculationProject project,
                                    SurveyOperator surveyOperator, SurveyInstrument instrument, IStatusDisplay progress, out string message)
        {
            var metadata = new ImportMetadata
            {
                CalculationProjectID = project.FID,
                OperatorID = surveyOperator.FID,
                Instrument = instrument,
                FieldDate = file.LastWriteTime
            };
            return plugIn.ImportFile(file, metadata, progress, out message);
        }

        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
            catch (FileNotFoundException)
            {
                return Type.EmptyTypes;
            }
        }
    }
}
