// Stand-in for the map platform's data connect palette contract: what plug-ins and feature source events tell the palette.
namespace Autodesk.Gis.Map.DataConnect
{
    public interface IDataConnectUI
    {
        void RefreshState();

        void SelectProvider(string name);

        void FeatureSourceAdded(string name);

        void SelectFeatureSource(string name);

        void FeatureSourceRenamed(string nameOld, string nameNew);

        void FeatureSourceRemoved(string name);

        void LayerSourceAdded(string name);

        void SelectLayerSource(string name);

        void LayerSourceRenamed(string nameOld, string nameNew);

        void LayerSourceRemoved(string name);

        void ConnectedToFeatureSource(string name);

        void DisconnectedFromFeatureSource(string name);
    }
}
