using System.Collections.Generic;
using Autodesk.Map.IM.Display.GraphicsGeneration.Properties;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    /// <summary>
    /// Collects what went wrong while the layers of a map were drawn and writes it out once the map is done.
    /// </summary>
    internal class ErrorReport
    {
        private readonly IDocumentManager documentManager;
        private readonly List<string> ambiguousFeatureClasses = new List<string>();

        public ErrorReport(IDocumentManager documentManager)
        {
            this.documentManager = documentManager;
        }

        /// <summary>Set once a layer of the map found its feature class (or needs none).</summary>
        public bool FeatureClassFound { get; set; }

        /// <summary>Notes a feature class name that more than one document holds.</summary>
        public void MultipleFeatureClassesFound(string featureClassName)
        {
            if (!ambiguousFeatureClasses.Contains(featureClassName))
            {
                ambiguousFeatureClasses.Add(featureClassName);
            }
        }

        /// <summary>Writes one line for each ambiguous feature class, and a warning when no layer found its class.</summary>
        public void WriteErrorReport()
        {
            foreach (string featureClassName in ambiguousFeatureClasses)
            {
                documentManager.WriteMessage("\n" + string.Format(Resources.FoundMoreThanOneFeatureClassForLayer, featureClassName) + "\n");
            }

            if (!FeatureClassFound)
            {
                documentManager.WriteMessage("\n" + Resources.WarningNoFeatureClassesFoundForDisplayModelMap + "\n");
            }
        }
    }
}
