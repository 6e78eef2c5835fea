// Stand-in for the framework's map document service contract: the map's active document.
namespace Autodesk.Map.IM.Map.MapServices.MapDocumentService
{
    public interface IMapDocumentService : IMapService
    {
        bool IsQuiescent { get; }

        IMapDocument ActiveDocument { get; set; }
    }
}
