using System.Collections.Generic;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Forms;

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

        /// <summary>
        /// True when the document is shown in a graphic: its application runs inside the CAD host
        /// (embedded or enterprise application), not in the standalone editor.
        /// </summary>
        internal bool IsGraphicConnected()
        {
            Document document = Document;
            return document != null && (document.Application is EmbeddedApplication || document.Application is EnterpriseApplication);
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
