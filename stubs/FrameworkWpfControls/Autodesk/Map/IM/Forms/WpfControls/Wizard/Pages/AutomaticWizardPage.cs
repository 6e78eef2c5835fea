// Stand-in for the framework's automatic wizard page: a page whose work starts as soon as it is shown.
namespace Autodesk.Map.IM.Forms.WpfControls.Wizard.Pages
{
    public class AutomaticWizardPage : BasePage
    {
    }
}
