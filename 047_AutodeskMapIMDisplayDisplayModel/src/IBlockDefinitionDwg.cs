using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Map.IM.Display.DisplayModelManagement
{
    /// <summary>
    /// The drawing file that holds the block definitions the symbols of a layer use.
    /// </summary>
    public interface IBlockDefinitionDwg : IDisplayModelItem, ISavable, ICloneable, IDisposable
    {
        Database Database { get; }

        IDisplayModelMapLayer DisplayModelMapLayer { get; set; }

        void AddBlock(BlockTableRecord rec);

        void InsertBlocksTo(IList<string> blockNames, Database insertToDatabase);

        string SetResourceIdToNull();
    }
}
