// Stand-in for the CAD host's layout: the model or a paper space sheet, with its own block of entities and its plot settings.
using System.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Layout : PlotSettings
    {
        public Layout()
            : base(false)
        {
        }

        public string LayoutName { get; set; }

        /// <summary>The block table record holding the layout's entities.</summary>
        public ObjectId BlockTableRecordId { get; internal set; }

        public int TabOrder { get; set; }

        public bool ModelSpace => TabOrder == 0;

        /// <summary>The viewports of a paper space layout in the order made; the paper space viewport first.</summary>
        public ObjectIdCollection GetViewports()
        {
            var ids = new ObjectIdCollection();
            var block = (BlockTableRecord)BlockTableRecordId.GetObject(OpenMode.ForRead);
            foreach (ObjectId id in block)
            {
                if (id.GetObject(OpenMode.ForRead) is Viewport && !id.IsErased)
                    ids.Add(id);
            }
            return ids;
        }

        /// <summary>Makes a layout of the drawing on the block; a paper space layout gets its paper space viewport.</summary>
        internal static ObjectId Create(Database database, string name, ObjectId blockId, int tabOrder)
        {
            var layouts = (DBDictionary)database.LayoutDictionaryId.GetObject(OpenMode.ForWrite);
            var layout = new Layout { LayoutName = name, BlockTableRecordId = blockId, TabOrder = tabOrder };
            ObjectId id = layouts.SetAt(name, layout);
            var block = (BlockTableRecord)blockId.GetObject(OpenMode.ForWrite);
            block.LayoutId = id;
            if (tabOrder > 0)
                block.AppendEntity(new Viewport());
            return id;
        }

        internal static int Count(Database database) => ((DBDictionary)database.LayoutDictionaryId.GetObject(OpenMode.ForRead)).Entries.Count();
    }
}
