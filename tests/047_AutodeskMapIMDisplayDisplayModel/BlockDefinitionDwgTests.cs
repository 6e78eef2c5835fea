/*
 * Tests a display model layer whose point style draws a block. The layer keeps the block
 * definitions in a drawing saved with the model, and copies them into another drawing.
 * DrawingWithBlocks opens a new document and adds named block records. BlockNames lists the
 * non-layout blocks in table order.
 */
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Map.IM.Display.DisplayModelManagement.Schema;
using Xunit;
using CadApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Tests.DisplayModelManagement
{
    [Collection("Framework start")]
    public class BlockDefinitionDwgTests
    {
        private static Database DrawingWithBlocks(params string[] names)
        {
            Database database = CadApplication.DocumentManager.Add(null).Database;
            using (Transaction transaction = database.TransactionManager.StartTransaction())
            {
                var blockTable = (BlockTable)transaction.GetObject(database.BlockTableId, OpenMode.ForWrite);
                foreach (string name in names)
                    blockTable.Add(new BlockTableRecord { Name = name });
            }
            return database;
        }

        private static string[] BlockNames(Database database)
        {
            var blockTable = (BlockTable)database.BlockTableId.GetObject(OpenMode.ForRead);
            return blockTable.Select(id => (BlockTableRecord)id.GetObject(OpenMode.ForRead)).Where(b => !b.IsLayout).Select(b => b.Name).ToArray();
        }

        [Fact]
        public void BlocksOfALayerAreSavedWithItsModelAndInsertedIntoTheDrawingItIsDrawnIn()
        {
            using (var town = new TownFixture())
            {
                // The point rule draws block TREE from a drawing source; the layer reads
                // definitions from a drawing holding both TREE and HOUSE.
                IDisplayModel model = DisplayModelFactory.Create(town.Settings);
                var symbol = new BlockSymbolType { BlockName = "TREE", DrawingName = "Library://Symbols.DrawingSource" };
                var style = new PointTypeStyleType { PointRule = new[] { new PointRuleType { Item = new PointSymbolization2DType { Item = symbol } } } };
                var definition = new LayerDefinition
                {
                    Item = new VectorLayerDefinitionType { FeatureName = "Town:POLE", Geometry = "GEOM", VectorScaleRange = new[] { new VectorScaleRangeType { Items = new object[] { style } } } }
                };
                IDisplayModelMapLayer layer = model.AddMap("Town").AddLayer("Trees", definition, null, true, true, false);
                layer.ReadBlockDefinitionDwg(DrawingWithBlocks("TREE", "HOUSE"));

                IDisplayModelRepository repository = town.CreateRepository();
                repository.SaveAs(model, "/Trees/Trees.tbdm", false);
                IDisplayModelMapLayer loaded = repository.Load("/Trees/Trees.tbdm").Maps[0].Layers[0];

                // The block drawing is stored beside the model and named after the feature class.
                // With the model at /Trees/Trees.tbdm and feature Town:POLE, it is
                // /Trees/POLE.dwg.
                Assert.Equal("/Trees/POLE.dwg", loaded.BlockDefinitionDwg.ResourceId);
                Database drawing = DrawingWithBlocks("HOUSE");
                loaded.BlockDefinitionDwg.InsertBlocksTo(loaded.CollectBlockNames(), drawing);
                loaded.SetDrawingName(null);

                // HOUSE was already in the target drawing and is not added twice; TREE follows it.
                Assert.Equal(new[] { "HOUSE", "TREE" }, BlockNames(drawing));
                // A symbol that is not a block yields "none", so the assertion fails instead of
                // passing by accident. A block symbol must have had its drawing name cleared by
                // SetDrawingName(null).
                Assert.Null(((PointTypeStyleType)loaded.VectorLayerDefinition.VectorScaleRange[0].Items[0]).PointRule[0].Item.Item is BlockSymbolType block ? block.DrawingName : "none");
            }
        }
    }
}
