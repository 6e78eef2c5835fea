// Stand-in for the CAD host's hidden task dialogs ("don't show me again"): dialog id -> the remembered answer.
using System.Collections.Generic;

namespace Autodesk.Internal.Windows
{
    public class HideableDialogSettingsDictionary : Dictionary<string, int>
    {
    }
}
