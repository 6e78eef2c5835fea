// Stand-in for the map platform's style preview context: what a host gives the previews to customise them; no member is called.
namespace Autodesk.Gis.StylePreview
{
    public interface IStylePreviewContext
    {
    }
}
