// Stand-in for the framework's dialog window frame: docked into the application's desktop or floating; shows the form it frames.
namespace Autodesk.Map.IM.Forms.Desktop
{
    public class DialogDesktop
    {
        private readonly System.Windows.Forms.Form form;

        public DialogDesktop()
        {
        }

        internal DialogDesktop(System.Windows.Forms.Form form)
        {
            this.form = form;
        }

        /// <summary>Shows the framed form modally; the answer the user closed it with.</summary>
        public System.Windows.Forms.DialogResult ShowDialog()
        {
            if (form == null)
                throw new System.InvalidOperationException("The dialog frames no form.");
            return form.ShowDialog();
        }
    }
}
