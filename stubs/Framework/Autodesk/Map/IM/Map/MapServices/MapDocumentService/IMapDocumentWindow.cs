// Stand-in for the framework's map document window contract: size, state and place.
using System.Drawing;

namespace Autodesk.Map.IM.Map.MapServices.MapDocumentService
{
    public interface IMapDocumentWindow
    {
        Size Size { get; set; }

        State State { get; set; }

        Point Location { get; set; }
    }
}
