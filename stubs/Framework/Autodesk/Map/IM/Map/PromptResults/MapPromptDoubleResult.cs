// Stand-in for the framework's result of a number prompt; an outcome of another kind (the host's) maps by name.
using System;

namespace Autodesk.Map.IM.Map.PromptResults
{
    public class MapPromptDoubleResult
    {
        public MapPromptDoubleResult(MapPromptStatus status)
            : this(status, null)
        {
        }

        public MapPromptDoubleResult(MapPromptStatus status, double? value)
        {
            Status = status;
            Value = value;
        }

        public MapPromptDoubleResult(Enum status, double? value)
            : this((MapPromptStatus)Enum.Parse(typeof(MapPromptStatus), status.ToString()), value)
        {
        }

        public MapPromptStatus Status { get; }

        public double? Value { get; }
    }
}
