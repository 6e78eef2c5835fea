// Stand-in for the map platform style editor's context, which the editor hands to its view models: the symbol library, the preview context and the screen's resolution.
using Autodesk.Gis.StylePreview;
using Autodesk.Gis.Utility;

namespace Autodesk.Gis.UI.StyleEditor
{
    public interface IStyleEditorContext
    {
        UtilityContext UtilityContext { get; }

        IStylePreviewContext StylePreviewContext { get; }

        int ScreenDpi { get; }
    }
}
