using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.MapConnector.InvisibleFeaturesHighlighting
{
    [SuppressMessage("Major Code Smell", "S2092:Change this class so that it is instantiable only inside its own \"nest\".", Justification = "Feature class to containing views relationship tracker." )]
    internal class FeatureClassViewRelationTracker
    {
        #region Private member fields
        private Dictionary<string, HashSet<string>> fcToContainerViews;
        private Views viewUtil; 
        #endregion


        #region Constructors
        /// <summary>
        /// Initializes an instance of FeatureClassViewRelationTracker by providing a connection to the FDO schema.
        /// </summary>
        internal FeatureClassViewRelationTracker(TBConnection connection)
        {
            viewUtil = new Views(connection);
            fcToContainerViews = new Dictionary<string, HashSet<string>>();
        } 
        #endregion


        #region Internal APIs
        /// <summary>
        /// Tracks relationship between the provided feature class name and the views that contain it.
        /// </summary>
        internal void TrackByFeatureClassName(string featureClassName)
        {
            // Keys are upper-cased here and in GetViewNames so lookups ignore case; both must use
            // the same conversion.
            string fcNameU = featureClassName.ToUpper();
            //---------------------------------------------------
            // If the featureClassName has already been marked
            // for containing views, there is nothing to do.
            //---------------------------------------------------
            if(fcToContainerViews.ContainsKey(fcNameU))
                return;
            //---------------------------------------------------
            // Get the containing views.
            //---------------------------------------------------
            string[] containerViews = viewUtil.GetViews(fcNameU);
            // A null result stores nothing, so a later call queries the views again and
            // GetViewNames returns null for this name.
            if (containerViews == null)
                return;
            //---------------------------------------------------
            // View names are case insensitive.
            //---------------------------------------------------
            fcToContainerViews.Add(fcNameU, new HashSet<string>());
            // An empty array still records an empty set, which GetViewNames returns instead of
            // null.
            foreach(string viewName in containerViews)
            {
                // View names differing only by case collapse into one entry.
                string viewNameU = viewName.ToUpper();
                fcToContainerViews[fcNameU].Add(viewNameU);
            }
        }

        /// <summary>
        /// Given a feature class name, return a list of view names that contain the feature class.
        /// </summary>
        internal HashSet<string> GetViewNames(string featureClassName)
        {
            string fcNameU = featureClassName.ToUpper();
            //---------------------------------------------------
            // If the feature class has not been registered for 
            // tracking of containing views, return null.
            //---------------------------------------------------
            if (!fcToContainerViews.ContainsKey(fcNameU))
                return null;
            // This is the stored set itself, so a caller's changes alter what is tracked.
            return fcToContainerViews[fcNameU];            
        }
        #endregion
    }
}
