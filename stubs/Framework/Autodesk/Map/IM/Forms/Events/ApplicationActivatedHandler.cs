// Stand-in for the framework's application-activated handler type.
namespace Autodesk.Map.IM.Forms.Events
{
    public delegate void ApplicationActivatedHandler(object sender, ApplicationActivatedEventArgs e);
}
