// Stand-in for the framework's names of the plot data model: its feature classes (PLT_*), views and label classes.
using System;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Plot.Data
{
    public static class DMConst
    {
        /// <summary>The plot data model's own feature classes: PLT_PLOT, PLT_PLOT_MAP, PLT_PLOT_COVER and the other PLT_ tables.</summary>
        public static bool IsPlotFeatureClass(string featureClassName)
        {
            return !string.IsNullOrEmpty(featureClassName) && featureClassName.StartsWith("PLT_", StringComparison.OrdinalIgnoreCase)
                && !IsPlotView(featureClassName) && !IsPlotLabelFeatureClass(featureClassName);
        }

        /// <summary>The views of the plot data model (PLT_..._V).</summary>
        public static bool IsPlotView(string featureClassName)
        {
            return !string.IsNullOrEmpty(featureClassName) && featureClassName.StartsWith("PLT_", StringComparison.OrdinalIgnoreCase)
                && featureClassName.EndsWith("_V", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The label classes of the plot data model (PLT_..._TBL).</summary>
        public static bool IsPlotLabelFeatureClass(string featureClassName)
        {
            return !string.IsNullOrEmpty(featureClassName) && featureClassName.StartsWith("PLT_", StringComparison.OrdinalIgnoreCase)
                && featureClassName.EndsWith("_TBL", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>A feature class of the document's plot topic (PLOT) that is not one of the plot data model's own.</summary>
        public static bool IsPlotTopicFeatureClass(string featureClassName, TBConnection connection)
        {
            FeatureClass featureClass = connection.FeatureClasses[featureClassName];
            return featureClass != null && !featureClassName.StartsWith("PLT_", StringComparison.OrdinalIgnoreCase)
                && featureClass.ParentTopic != null && string.Equals(featureClass.ParentTopic.Name, "PLOT", StringComparison.OrdinalIgnoreCase);
        }
    }
}
