// Stand-in for the framework's product list: the products the framework can run as.
namespace Autodesk.Map.IM.Config
{
    public enum Product
    {
        Genuine,
        IndustryModelData,
        Desktop,
        Topobase_Client,
        AutocadMapCore,
        View,
        ADVANCE,
        VisualNext,
        TopobaseInfrastructureManager
    }
}
