// Stand-in for the framework's map of a document: keeps the extent it was zoomed to and asks the user yes/no questions.
using System.Windows.Forms;
using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.Forms
{
    public class DocumentMap
    {
        /// <summary>The extent the map was last zoomed to; null before the first zoom.</summary>
        public BoundingCube View { get; private set; }

        /// <summary>The extent of the graphics drawn in the map; null while nothing is drawn.</summary>
        public Geometry DrawingExtrems { get; set; }

        /// <summary>Shows the box between the two corners.</summary>
        public void ZoomGoTo(Point corner1, Point corner2)
        {
            View = new BoundingCube(corner1.X, corner1.Y, corner2.X, corner2.Y);
        }

        public bool GetYesNo(string question)
        {
            return MessageBox.Show(question, Config.ProductInfo.CurrentProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }
    }
}
