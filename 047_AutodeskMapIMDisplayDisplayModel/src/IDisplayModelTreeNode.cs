using System.Collections.Generic;

namespace Autodesk.Map.IM.Display.DisplayModelManagement
{
    /// <summary>
    /// A node of the display model tree: the model holds maps, a map holds layers.
    /// </summary>
    public interface IDisplayModelTreeNode
    {
        IDisplayModelTreeNode Parent { get; }

        IList<IDisplayModelTreeNode> Children { get; }

        IList<IDisplayModelTreeNode> GetChildren(DisplayModelTreeChildrenOrder ordering);

        string NodeName { get; set; }
    }
}
