// Stand-in for the framework's handler of the application-activated event.
namespace Autodesk.Map.IM.Forms.Events
{
    public delegate void ApplicationActivatedHandler(object sender, ApplicationActivatedEventArgs e);
}
