// Stand-in for the CAD host's drawing layer: its name and states.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class LayerTableRecord : SymbolTableRecord
    {
        public bool IsFrozen { get; set; }

        public bool IsLocked { get; set; }

        public bool IsOff { get; set; }

        /// <summary>Whether entities are on the layer, as of the last <see cref="LayerTable.GenerateUsageData"/>.</summary>
        public bool IsUsed { get; internal set; }

        /// <summary>Whether the layer comes from an external reference (its name holds a '|').</summary>
        public bool IsDependent => (Name ?? string.Empty).Contains("|");
    }
}
