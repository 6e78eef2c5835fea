// Stand-in for the framework's toolbars of a document, one per kind.
using System.Collections.Generic;

namespace Autodesk.Map.IM.Forms
{
    public class ToolBars
    {
        private readonly Dictionary<DocumentToolbarType, ToolBar> toolBars = new Dictionary<DocumentToolbarType, ToolBar>();

        public ToolBar Item(DocumentToolbarType type)
        {
            ToolBar toolBar;
            if (!toolBars.TryGetValue(type, out toolBar))
                toolBars.Add(type, toolBar = new ToolBar());
            return toolBar;
        }
    }
}
