// Stand-in for the framework's plot or plot template: its values kept as set, its map place holders in draw order.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.Plot.Data
{
    public abstract class PlotBase : IPlotBase
    {
        private readonly List<PlotMap> maps = new List<PlotMap>();

        internal PlotBase(PlotLibrary library, PlotGroup group, string name)
        {
            Library = library;
            ParentGroup = group;
            Name = name;
            Feature = library.NewFeature("PLT_PLOT");
        }

        internal PlotLibrary Library { get; }

        public string Name { get; set; }

        public IPlotLibraryGroup ParentGroup { get; }

        public Feature Feature { get; }

        public IPlotConnection Connection => Library.Connection;

        public ICollection<IPlotMap> Maps => maps.OrderBy(m => m.DrawIndex).Cast<IPlotMap>().ToList();

        public IPlotMap MainMap => maps.FirstOrDefault(m => m.IsMainMap());

        public Polygon PaperCover { get; set; }

        public Scale PlotScale { get; set; }

        public double Rotation { get; set; }

        public IPlotInfo PlotInfo { get; set; } = new PlotOutputInfo();

        public bool InUse { get; set; }

        /// <summary>The values are held in memory, so they are always current.</summary>
        public void Refresh()
        {
        }

        /// <summary>Adds a map place holder with the draw index (0: the plot's cover map).</summary>
        public PlotMap AddMap(long drawIndex)
        {
            var map = new PlotMap(this, drawIndex);
            maps.Add(map);
            return map;
        }

        /// <summary>Takes the other plot's values and copies of its map place holders.</summary>
        public void CopyFrom(PlotBase other)
        {
            PaperCover = other.PaperCover;
            PlotScale = other.PlotScale;
            Rotation = other.Rotation;
            PlotInfo = ((PlotOutputInfo)other.PlotInfo).Copy();
            foreach (PlotMap map in other.maps)
                AddMap(map.DrawIndex).CopyFrom(map);
        }

        public override string ToString() => Name;
    }
}
