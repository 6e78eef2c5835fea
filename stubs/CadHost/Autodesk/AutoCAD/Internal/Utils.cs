// Stand-in for the CAD host's internal utilities: running a command string in the active drawing.
namespace Autodesk.AutoCAD.Internal
{
    public static class Utils
    {
        public static void Do_Cmd(string cmd, bool echo, bool quiet, bool showAsDialog, bool transparent)
        {
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument?.SendStringToExecute(cmd + "\n", true, false, echo);
        }
    }
}
