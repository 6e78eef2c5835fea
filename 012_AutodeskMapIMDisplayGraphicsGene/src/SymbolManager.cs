using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Map.IM.Display.DisplayModelManagement;
using AcadApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    /// <summary>
    /// Moves the block symbols of a map's layers between the layers' block definition drawings and the active drawing.
    /// </summary>
    internal class SymbolManager
    {
        private readonly IList<IDisplayModelMapLayer> layers;

        public SymbolManager(IList<IDisplayModelMapLayer> layers)
        {
            this.layers = layers;
        }

        /// <summary>Inserts the blocks that the layers' symbols name from their block definition drawings into the active drawing.</summary>
        public void InsertMapSymbols()
        {
            Database database = AcadApplication.DocumentManager.MdiActiveDocument.Database;
            foreach (IDisplayModelMapLayer layer in layers)
            {
                if (layer.BlockDefinitionDwg != null)
                {
                    layer.BlockDefinitionDwg.InsertBlocksTo(layer.CollectBlockNames(), database);
                }
            }
        }

        /// <summary>Reads the blocks that the layers' symbols name from the active drawing into the layers.</summary>
        public void ImportSybmols()
        {
            Database database = AcadApplication.DocumentManager.MdiActiveDocument.Database;
            foreach (IDisplayModelMapLayer layer in layers)
            {
                layer.ReadBlockDefinitionDwg(database);
            }
        }
    }
}
