/*
 * Pairs a name with a layer name. Because ToString returns the layer name, any list control that
 * shows this item displays the layer name, while Name stays available to code that reads the
 * selected item.
 */
using System;

namespace Autodesk.Gis.Map.Survey.UI.Utils
{
    class SurveyDataStoreComboboxItem
    {
        String fsdName;
        String layerName;

        public SurveyDataStoreComboboxItem(String fsdName, String layerName)
        {
            this.fsdName = fsdName;
            this.layerName = layerName;
        }

        public String Name
        {
            set { fsdName = value; }
            get { return fsdName; }
        }

        public String LayerName
        {
            set { layerName = value; }
            get { return layerName; }
        }

        /// <summary>
        /// Only the layer name is shown; Name is not part of the displayed text.
        /// </summary>
        public override string ToString() 
        {
            return layerName;
        }
    }
}
