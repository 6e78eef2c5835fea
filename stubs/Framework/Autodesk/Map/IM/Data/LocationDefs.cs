// Stand-in for the framework's location definitions of a document: the definitions (in memory), the default and the selected one (feature classes to leave out of the topobase relations are not kept).
using Autodesk.Map.IM.Data.Doc;
using Autodesk.Map.IM.Data.MetaData;

namespace Autodesk.Map.IM.Data
{
    public class LocationDefs : MetaDataList<LocationDef>
    {
        private readonly TBConnection connection;
        private LocationDef selected;

        internal LocationDefs(TBConnection connection)
        {
            this.connection = connection;
        }

        /// <summary>The definition used when none is selected; null when the document has none.</summary>
        public LocationDef DefaultLocationDef { get; set; }

        /// <summary>The selected definition; a new selection is told through the connection's LocationSelected event.</summary>
        public LocationDef Selected
        {
            get { return selected; }
            set
            {
                if (ReferenceEquals(selected, value))
                    return;
                selected = value;
                connection.OnLocationSelected(value);
            }
        }

        public void ExcludeFeatureClassesFromAddingToTBRelation(string featureClassName)
        {
        }
    }
}
