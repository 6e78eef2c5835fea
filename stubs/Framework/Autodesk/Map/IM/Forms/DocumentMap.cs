// Stand-in for the framework's map of a document: keeps the extent it was zoomed to and the features selected in it, and asks the user yes/no questions.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.DAL.Queries;
using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.Forms
{
    public class DocumentMap
    {
        /// <summary>The extent the map was last zoomed to; null before the first zoom.</summary>
        public BoundingCube View { get; private set; }

        /// <summary>The extent of the graphics drawn in the map; null while nothing is drawn.</summary>
        public Geometry DrawingExtrems { get; set; }

        /// <summary>Whether a map shows the document; no CAD map is rebuilt here, so none does until the host's map is connected.</summary>
        public bool Connected { get; set; }

        /// <summary>The features selected in the map.</summary>
        public FeatureList Selection { get; } = new FeatureList();

        /// <summary>Shows the box between the two corners.</summary>
        public void ZoomGoTo(Point corner1, Point corner2)
        {
            View = new BoundingCube(corner1.X, corner1.Y, corner2.X, corner2.Y);
        }

        public bool GetYesNo(string question)
        {
            return MessageBox.Show(question, Config.ProductInfo.CurrentProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        /// <summary>Whether a map shows the document; when not, the user is told so if <paramref name="showMessage"/> is set.</summary>
        public bool IsConnected(bool showMessage)
        {
            if (!Connected && showMessage)
                MessageBox.Show("No map shows this document.", Config.ProductInfo.CurrentProductName);
            return Connected;
        }

        /// <summary>The number of draw bursts open: while above zero the map holds its redraw.</summary>
        public int DrawBurstCount { get; internal set; }

        /// <summary>The FIDs last highlighted in the map.</summary>
        public ICollection<long> HighlightedFeatures { get; private set; } = new List<long>();

        /// <summary>Holds the map's redraw until the returned burst is disposed.</summary>
        public Desktop.MapDrawBurst InitiateDrawBurst()
        {
            return new Desktop.MapDrawBurst(this);
        }

        /// <summary>Highlights the features; zooming is left to the map, which is not rebuilt here.</summary>
        public void HighlightFeatures(ICollection<long> fids, bool zoom)
        {
            HighlightedFeatures = new List<long>(fids);
        }

        /// <summary>The features selected in the map.</summary>
        public FeatureList GetFeatures()
        {
            var features = new FeatureList();
            features.AddRange(Selection);
            return features;
        }

        /// <summary>The features of the class that share a point with a feature selected in the map; each once.</summary>
        public FeatureList GetGeometricRelatedFeatures(FeatureClass featureClass)
        {
            var features = new FeatureList();
            foreach (Feature selected in Selection.Where(f => f.Geometry != null))
                features.AddRange(featureClass.GetFeatures(Condition.AnyInteract(new QField("GEOM"), selected.Geometry))
                    .Where(f => !features.Any(known => known.FID == f.FID)));
            return features;
        }
    }
}
