// Stand-in for the framework's application-initialized handler type.
namespace Autodesk.Map.IM.Forms.Events
{
    public delegate void ApplicationInitializedHandler(object sender, ApplicationInitializedEventArgs e);
}
