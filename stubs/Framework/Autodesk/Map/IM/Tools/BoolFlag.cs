// Stand-in for the framework's switchable flag: a bool value that callers read as a bool and set through Value.
namespace Autodesk.Map.IM.Tools
{
    public class BoolFlag
    {
        public BoolFlag(bool value)
        {
            Value = value;
        }

        public bool Value { get; set; }

        public static implicit operator bool(BoolFlag flag) => flag != null && flag.Value;
    }
}
