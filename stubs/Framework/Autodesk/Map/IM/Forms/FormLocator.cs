// Stand-in for the framework's form locator: ties a window of a plug-in to the connection of its document, to be placed with it; window placement is not kept here.
using System.Data;

namespace Autodesk.Map.IM.Forms
{
    public class FormLocator
    {
        public FormLocator(IDbConnection connection, object window, string name = "", bool savePosition = true)
        {
        }
    }
}
