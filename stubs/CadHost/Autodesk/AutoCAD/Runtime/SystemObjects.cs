// Stand-in for the CAD host's system objects: its module linker.
namespace Autodesk.AutoCAD.Runtime
{
    public static class SystemObjects
    {
        public static DynamicLinker DynamicLinker { get; } = new DynamicLinker();
    }
}
