using Res = Autodesk.Map.IM.Display.DisplayModelManagement.Properties.Resources;

namespace Autodesk.Map.IM.Display.DisplayModelManagement
{
    /// <summary>
    /// Helper class for error reporting.
    /// </summary>
    // ReSharper disable RedundantNameQualifier
    // ReSharper disable InconsistentNaming
    static class ErrorReport
    {
        /// <summary>
        /// Print out a warning to the AutoCAD prompt line.
        /// </summary>
        /// <param name="warning"></param>
        public static void WriteWarningToPrompt(string warning)
        {
            // No document may be active, for example when all drawings are closed; the warning is
            // then dropped silently.
            Autodesk.AutoCAD.ApplicationServices.Document _ = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (null != _)
            {
                _.Editor.WriteMessage(warning + "\n");
            }
        }

        // ReSharper restore InconsistentNaming
        // ReSharper restore RedundantNameQualifier
    }
}
