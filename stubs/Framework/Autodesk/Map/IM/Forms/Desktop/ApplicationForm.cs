// Stand-in for the framework's window of an application: a form that knows the application it belongs to.
namespace Autodesk.Map.IM.Forms.Desktop
{
    public class ApplicationForm : System.Windows.Forms.Form
    {
        public ApplicationForm(Application application)
        {
            Application = application;
        }

        public Application Application { get; }
    }
}
