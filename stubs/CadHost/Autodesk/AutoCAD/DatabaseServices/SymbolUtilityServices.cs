// Stand-in for the CAD host's symbol name services: the rules a block or layer name must follow.
using System;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public static class SymbolUtilityServices
    {
        public static ObjectId GetBlockModelSpaceId(Database database) => ((BlockTable)database.BlockTableId.GetObject(OpenMode.ForRead))[BlockTableRecord.ModelSpace];

        public static ObjectId GetBlockPaperSpaceId(Database database) => ((BlockTable)database.BlockTableId.GetObject(OpenMode.ForRead))[BlockTableRecord.PaperSpace];

        public static ObjectId GetLayerZeroId(Database database) => database.LayerZero;

        /// <summary>The drawing's Defpoints layer; null when the drawing has none.</summary>
        public static ObjectId GetLayerDefpointsId(Database database)
        {
            var layers = (LayerTable)database.LayerTableId.GetObject(OpenMode.ForRead);
            return layers.Has("Defpoints") ? layers["Defpoints"] : ObjectId.Null;
        }

        private const string ForbiddenCharacters = "<>/\\\":;?*=,`";

        /// <summary>
        /// Throws when the name is empty, longer than 255 characters, starts or ends with a blank, or
        /// holds a character that names may not hold ('|' only when not allowed).
        /// </summary>
        public static void ValidateSymbolName(string name, bool allowVerticalBar)
        {
            if (string.IsNullOrEmpty(name) || name.Length > 255 || name.Trim() != name)
                throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "Invalid symbol name length or blanks: \"" + name + "\"");
            foreach (char c in name)
            {
                if (ForbiddenCharacters.IndexOf(c) >= 0 || char.IsControl(c) || (c == '|' && !allowVerticalBar))
                    throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "Invalid character '" + c + "' in symbol name \"" + name + "\"");
            }
        }
    }
}
