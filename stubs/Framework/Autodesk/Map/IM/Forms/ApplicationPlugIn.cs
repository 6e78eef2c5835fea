// Stand-in for the framework's application plug-in base: made once per application by the framework start.
namespace Autodesk.Map.IM.Forms
{
    public abstract class ApplicationPlugIn : PlugIn
    {
        public Application Application { get; internal set; }
    }
}
