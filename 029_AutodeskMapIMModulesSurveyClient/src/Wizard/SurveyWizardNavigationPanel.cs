/*
 * Builds the survey wizard's navigation panel by creating one link per wizard step and passing
 * each to AddLink. Each link pairs an identifier string, a caption and the page type that the step
 * opens. The three project selection steps all open the same Open page and take their captions
 * from resources. Later steps use fixed English captions. Every link AddLink returns is kept in a
 * read-only property, so other wizard code can reach a particular step directly.
 */
using Autodesk.Map.IM.Forms.WpfControls.Navigation;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Modules.Survey.Client.Wizard.Pages;

namespace Autodesk.Map.IM.Modules.Survey.Client.Wizard
{
    /// <summary>
    /// The steps of the survey wizard, in their order: the three-level project selection, the
    /// calculation project settings, the import, the point searches and calculations, the net
    /// plan, the distribution and the report.
    /// </summary>
    internal class SurveyWizardNavigationPanel : NavigationPanel
    {
        /// <summary>
        /// The links are created in the order the wizard lists its steps, from project selection
        /// through to the report.
        /// </summary>
        public SurveyWizardNavigationPanel()
        {
            // These three links share typeof(Open), so only their identifiers and captions tell
            // them apart.
            SelectProjectGroup = AddLink(new NavigationLink("SelectProjectGroup", Properties.Resources.SelectProjectGroup, typeof(Open)));
            SelectProject = AddLink(new NavigationLink("SelectProject", Properties.Resources.SelectProject, typeof(Open)));
            SelectCalculationProject = AddLink(new NavigationLink("SelectCalculationProject", Properties.Resources.SelectCalculationProject, typeof(Open)));
            // From here on the captions are literal strings rather than resource lookups.
            CalculationProjectSettings = AddLink(new NavigationLink("CalculationProjectSettings", "Calculation project settings", typeof(Pages.CalculationProjectSettings)));
            ImportMeasurements = AddLink(new NavigationLink("ImportMeasurements", "Import measurements", typeof(Pages.ImportMeasurements)));
            FindReferencePoints = AddLink(new NavigationLink("FindReferencePoints", "Find reference points", typeof(Pages.FindReferencePoints)));
            ComputeApproximation = AddLink(new NavigationLink("ComputeApproximation", "Compute approximate coordinates", typeof(Pages.ComputeApproximation)));
            FindConnectingPoints = AddLink(new NavigationLink("FindConnectingPoints", "Find connecting points", typeof(Pages.FindConnectingPoints)));
            FindExistingPoints = AddLink(new NavigationLink("FindExistingPoints", "Find existing points", typeof(Pages.FindExistingPoints)));
            Compute = AddLink(new NavigationLink("Compute", "Compute", typeof(Pages.Compute)));
            // The identifier of this link is "CreateNetworkPlan", while code reaches it through
            // the CretateNetworkPlan property.
            CretateNetworkPlan = AddLink(new NavigationLink("CreateNetworkPlan", "Create network plan", typeof(CreateNetworkPlan)));
            DistributePoints = AddLink(new NavigationLink("DistributePoints", "Distribute points", typeof(Pages.DistributePoints)));
            GenerateReport = AddLink(new NavigationLink("GenerateReport", "Generate report", typeof(Pages.GenerateReport)));
        }

        /// <summary>
        /// Each of these properties is get-only and set once in the constructor, holding the link
        /// AddLink returned.
        /// </summary>
        public NavigationLink SelectProjectGroup { get; }

        public NavigationLink SelectProject { get; }

        public NavigationLink SelectCalculationProject { get; }

        public NavigationLink CalculationProjectSettings { get; }

        public NavigationLink ImportMeasurements { get; }

        public NavigationLink FindReferencePoints { get; }

        public NavigationLink ComputeApproximation { get; }

        public NavigationLink FindConnectingPoints { get; }

        public NavigationLink FindExistingPoints { get; }

        public NavigationLink Compute { get; }

        public NavigationLink CretateNetworkPlan { get; }

        public NavigationLink DistributePoints { get; }

        public NavigationLink GenerateReport { get; }
    }
}
