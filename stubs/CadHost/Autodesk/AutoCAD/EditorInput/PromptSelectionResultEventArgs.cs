// Stand-in for the CAD host's event data of an answered selection prompt: the result.
using System;

namespace Autodesk.AutoCAD.EditorInput
{
    public class PromptSelectionResultEventArgs : EventArgs
    {
        public PromptSelectionResultEventArgs(PromptSelectionResult result)
        {
            Result = result;
        }

        public PromptSelectionResult Result { get; }
    }
}
