// Stand-in for the framework's input box answer: the text entered, null when cancelled.
using System;

namespace Autodesk.Map.IM.Forms.Events
{
    public class InputBoxEventArgs : EventArgs
    {
        public InputBoxEventArgs(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}
