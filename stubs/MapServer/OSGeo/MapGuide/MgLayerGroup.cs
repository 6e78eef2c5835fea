// Stand-in for the map server's layer group of a map: a name, its visibility and legend settings and its parent group.
namespace OSGeo.MapGuide
{
    public class MgLayerGroup : MgDisposable
    {
        public MgLayerGroup(string name)
        {
            Name = name;
            LegendLabel = name;
        }

        public string Name { get; set; }

        public bool Visible { get; set; } = true;

        public string LegendLabel { get; set; }

        public bool ExpandInLegend { get; set; }

        /// <summary>The parent group; null for a group at the top.</summary>
        public MgLayerGroup Group { get; set; }
    }
}
