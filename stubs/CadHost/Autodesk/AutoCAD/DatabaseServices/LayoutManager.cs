// Stand-in for the CAD host's layout manager: the layouts of the active drawing and which one is current.
using System;
using Autodesk.AutoCAD.ApplicationServices.Core;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class LayoutManager
    {
        private LayoutManager()
        {
        }

        public static LayoutManager Current { get; } = new LayoutManager();

        private static Database Working => Application.DocumentManager.MdiActiveDocument.Database;

        /// <summary>The name of the active drawing's current layout; setting switches to it (Model sets TILEMODE).</summary>
        public string CurrentLayout
        {
            get
            {
                Database database = Working;
                if (database.TileMode)
                    return "Model";
                return database.CurrentPaperLayout ?? "Layout1";
            }
            set
            {
                Database database = Working;
                if (!LayoutExists(value))
                    throw new Runtime.Exception(Runtime.ErrorStatus.InvalidLayout, "eInvalidLayout");
                var layout = (Layout)GetLayoutId(value).GetObject(OpenMode.ForRead);
                database.TileMode = layout.ModelSpace;
                if (!layout.ModelSpace)
                    database.CurrentPaperLayout = layout.LayoutName;
            }
        }

        public bool LayoutExists(string name) => ((DBDictionary)Working.LayoutDictionaryId.GetObject(OpenMode.ForRead)).Contains(name);

        /// <summary>The id of the layout of the name; null when the drawing has none.</summary>
        public ObjectId GetLayoutId(string name)
        {
            var layouts = (DBDictionary)Working.LayoutDictionaryId.GetObject(OpenMode.ForRead);
            return layouts.Contains(name) ? layouts.GetAt(name) : ObjectId.Null;
        }

        /// <summary>Makes a new paper space layout with a block of its own; a name in use throws.</summary>
        public ObjectId CreateLayout(string newName)
        {
            Database database = Working;
            if (LayoutExists(newName))
                throw new Runtime.Exception(Runtime.ErrorStatus.DuplicateRecordName, "eDuplicateRecordName");
            var blocks = (BlockTable)database.BlockTableId.GetObject(OpenMode.ForWrite);
            int count = Layout.Count(database);
            ObjectId blockId = blocks.Add(new BlockTableRecord { Name = BlockTableRecord.PaperSpace + (count - 1) });
            return Layout.Create(database, newName, blockId, count);
        }
    }
}
