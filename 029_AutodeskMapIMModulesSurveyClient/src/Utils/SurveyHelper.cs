using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.PlaneGeometry;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Forms.Desktop;

namespace Autodesk.Map.IM.Modules.Survey.Client.Utils
{
    /// <summary>
    /// Map services of the survey client for the document of one connection: draw bursts around
    /// bulk changes and highlighting of survey features.
    /// </summary>
    internal class SurveyHelper
    {
        private readonly TBConnection connection;

        internal SurveyHelper(TBConnection connection)
        {
            this.connection = connection;
        }

        private Document Document
        {
            get { return connection.GetDocument(); }
        }

        /// <summary>Holds the map's redraw until the returned burst is disposed.</summary>
        internal MapDrawBurst InitiateDrawBurst()
        {
            return Document.Map.InitiateDrawBurst();
        }

        /// <summary>True when the document's map is connected to a graphic.</summary>
        internal bool IsGraphicConnected()
        {
            return Document.Map.IsConnected(false);
        }

        /// <summary>
        /// Lets the user pick a point in the map: the next point feature selected in the document's
        /// map (it leaves the selection). False when no point is selected (the pick is cancelled).
        /// </summary>
        internal bool SelectTolerantPointFeatureFromMap(string prompt, out Feature feature, out Point2D? point)
        {
            ShowMessageToCommandline(prompt);
            DocumentMap map = Document.Map;
            feature = map.Selection.FirstOrDefault(f => f.Geometry is Graphic.Point);
            point = null;
            if (feature == null)
            {
                return false;
            }

            map.Selection.Remove(feature);
            point = ((Graphic.Point)feature.Geometry).ToPoint2D();
            return true;
        }

        /// <summary>Writes a message to the command line (the host's console).</summary>
        internal void ShowMessageToCommandline(string message)
        {
            Console.WriteLine(message);
        }

        internal void HighlightFeatures(FeatureList features, bool zoom)
        {
            HighlightFeatures(features.FIDs, zoom);
        }

        internal void HighlightFeatures(ICollection<long> fids, bool zoom)
        {
            Document.Map.HighlightFeatures(fids, zoom);
        }
    }

    internal static class SurveyHelperExtensions
    {
        /// <summary>The survey helper of the connection's document.</summary>
        internal static SurveyHelper GetSurveyHelper(this TBConnection connection)
        {
            return new SurveyHelper(connection);
        }
    }
}
