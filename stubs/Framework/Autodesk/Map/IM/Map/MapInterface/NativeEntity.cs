// Stand-in for the framework's native entity of the map interface: a drawing entity's geometry and attributes.
namespace Autodesk.Map.IM.Map.MapInterface
{
    public class NativeEntity
    {
        /// <summary>The type of an attribute value, kept as text.</summary>
        public enum NativeDataType
        {
            NativeDataTypeString,
            NativeDataTypeInt64,
            NativeDataTypeDouble
        }
    }
}
