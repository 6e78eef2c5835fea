// Stand-in for the framework's tree explorer of a document: the groups its classes are shown in.
namespace Autodesk.Map.IM.Data.Explorer
{
    public class TreeExplorer
    {
        public GroupViewList GroupViewList { get; } = new GroupViewList();
    }
}
