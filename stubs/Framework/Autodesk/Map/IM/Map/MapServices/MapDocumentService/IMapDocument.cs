// Stand-in for the framework's map document contract: a document of the map, its window, and commands sent to it.
namespace Autodesk.Map.IM.Map.MapServices.MapDocumentService
{
    public interface IMapDocument
    {
        void SendStringToExecute(string command, bool activeInternalDoc);

        IMapDocumentWindow Window { get; }

        string Name { get; }
    }
}
