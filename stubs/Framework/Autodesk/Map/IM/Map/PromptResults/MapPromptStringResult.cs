// Stand-in for the framework's result of a text prompt; an outcome of another kind (the host's) maps by name.
using System;

namespace Autodesk.Map.IM.Map.PromptResults
{
    public class MapPromptStringResult
    {
        public MapPromptStringResult(MapPromptStatus status)
            : this(status, null)
        {
        }

        public MapPromptStringResult(MapPromptStatus status, string value)
        {
            Status = status;
            Value = value;
        }

        public MapPromptStringResult(Enum status, string value)
            : this((MapPromptStatus)Enum.Parse(typeof(MapPromptStatus), status.ToString()), value)
        {
        }

        public MapPromptStatus Status { get; }

        public string Value { get; }
    }
}
