// Stand-in for the CAD host's viewport of a paper space layout: its place and size on the sheet, the model view it shows and the layers frozen in it.
using System.Collections;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Viewport : Entity
    {
        private readonly ObjectIdCollection frozenLayers = new ObjectIdCollection();

        /// <summary>The viewport's number in its layout, counted in the order made: 1 is the paper space viewport.</summary>
        public int Number
        {
            get
            {
                if (BlockId.IsNull) return 0;
                var block = (BlockTableRecord)BlockId.GetObject(OpenMode.ForRead);
                var layout = (Layout)block.LayoutId.GetObject(OpenMode.ForRead);
                return layout.GetViewports().IndexOf(ObjectId) + 1;
            }
        }

        public Point3d CenterPoint { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        /// <summary>The model space point shown in the viewport's centre.</summary>
        public Point2d ViewCenter { get; set; }

        /// <summary>The model space height shown in the viewport.</summary>
        public double ViewHeight { get; set; }

        /// <summary>The turn of the view (radians).</summary>
        public double TwistAngle { get; set; }

        public bool On { get; set; }

        public bool Locked { get; set; }

        public bool UcsFollowModeOn { get; set; }

        public bool UcsPerViewport { get; set; }

        /// <summary>Number of times the viewport's content was drawn again.</summary>
        public int DisplayUpdates { get; private set; }

        /// <summary>Takes the drawing's current layer for the new viewport.</summary>
        public void SetDatabaseDefaults(Database database)
        {
            LayerId = database.Clayer;
        }

        public void SetUcsToWorld()
        {
        }

        public void UpdateDisplay()
        {
            DisplayUpdates++;
        }

        public ObjectIdCollection GetFrozenLayers()
        {
            var ids = new ObjectIdCollection();
            foreach (ObjectId id in frozenLayers)
                ids.Add(id);
            return ids;
        }

        public void FreezeLayersInViewport(IEnumerator layerIds)
        {
            while (layerIds.MoveNext())
            {
                var id = (ObjectId)layerIds.Current;
                if (!frozenLayers.Contains(id))
                    frozenLayers.Add(id);
            }
        }

        public void ThawLayersInViewport(IEnumerator layerIds)
        {
            while (layerIds.MoveNext())
                frozenLayers.Remove((ObjectId)layerIds.Current);
        }
    }
}
