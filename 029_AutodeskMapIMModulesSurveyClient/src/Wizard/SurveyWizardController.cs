/*
 * Drives the survey wizard's page flow and keeps its navigation panel in step with the project
 * selection cache. The constructor subscribes to cache property changes. When a list of project
 * groups, projects or calculation projects holds exactly one entry, that entry is selected through
 * a deferred dispatcher call, and the resulting selection change enables links, updates link texts
 * and the title, and moves the panel to the deepest reachable link. Finish sets the FinishRunMode
 * flag and hooks PageLoaded, so each complete page that loads calls NavigateToNextPage again. This
 * chains tasks and navigation until a page is incomplete, needs user interaction or has no next
 * link, and DisableFinishMode then unhooks the handler. Shared state is reached through the
 * WeakSingleton SurveyApplication rather than through fields of this instance.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Autodesk.Map.IM.Data.Util;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Forms.WpfControls.Navigation;
using Autodesk.Map.IM.Forms.WpfControls.Wizard;
using Autodesk.Map.IM.Forms.WpfControls.Wizard.Pages;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.Client;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.Client.Wizard.Dialogs;
using Autodesk.Map.IM.Modules.Survey.Client.Wizard.Pages;
using E=Autodesk.Map.IM.Modules.Survey.Client.Properties;

namespace Autodesk.Map.IM.Modules.Survey.Client.Wizard
{
    using Exception = System.Exception;
    /// <summary>
    /// Wizard controller for the survey client that adds automatic selection of single entries, a
    /// chained Finish run and navigation link updates on top of the default controller.
    /// </summary>
    public class SurveyWizardController: DefaultWizardController
    {
        /// <summary>
        /// These names must match the PropertyName strings raised by the selection cache. The first
        /// three are single selections that lead to a link refresh; the last three are lists that
        /// only trigger automatic selection.
        /// </summary>
        private const string PropNameSurveyProjectGroup = "SurveyProjectGroup";
        private const string PropNameSurveyProject = "SurveyProject";
        private const string PropNameSurveyCalculationProject = "SurveyCalculationProject";
        private const string PropNameSurveyProjectGroups = "SurveyProjectGroups";
        private const string PropNameSurveyProjects = "SurveyProjects";
        private const string PropNameSurveyCalculationProjects = "SurveyCalculationProjects";

        internal SurveyWizardController(Autodesk.Map.IM.Forms.Application application, SurveyWizardDataObject dataObject)
            : base(application, dataObject)
        {
            // The subscription is made before the automatic selection below, so the deferred
            // assignment of the group is seen by ProjectSelection_Changed.
            dataObject.Cache.PropertyChanged += ProjectSelection_Changed;
            if(dataObject.Cache.SurveyProjectGroups != null && dataObject.Cache.SurveyProjectGroups.Count == 1)
            {
                    // With exactly one project group loaded, it is chosen for the user; with zero
                    // or several groups, the choice is left open.
                    GenericDelegate selectProjectGroup = () => dataObject.Cache.SurveyProjectGroup = dataObject.Cache.SurveyProjectGroups[0];
                    // The assignment is queued at Normal priority instead of run directly, so it
                    // executes after the constructor and the current dispatcher work have
                    // finished.
                    this.SurveyApplication.Dispatcher.BeginInvoke(DispatcherPriority.Normal, selectProjectGroup);
            }
        }

        /// <summary>
        /// Resolved through WeakSingleton on every access; finish mode reads and writes the flag on
        /// SurveyApplication.WizardController through this property, not through this instance
        /// directly.
        /// </summary>
        private SurveyApplication SurveyApplication
        {
            get { return Autodesk.Map.IM.Modules.Survey.Client.Utils.WeakSingleton<SurveyApplication>.Instance; }
        }

        /// <summary>
        /// True while a Finish run is chaining pages; the background task in NavigateToNextPage
        /// checks it before every automatic navigation.
        /// </summary>
        internal bool FinishRunMode { get; set; }

        public override void OnFinish(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // Finish mode is enabled first, so the PageLoaded handler is already attached when the
            // navigation below loads the next page.
            EnableFinishMode();
            NavigateToNextPage();
        }

        public override void NavigateToNextPage()
        {
                // Only a complete SurveyWizardBasePage shown in the content frame starts work; any
                // other content ends finish mode at the final else branch.
                SurveyWizardBasePage page = SurveyApplication.DataObject.WizardControl.ContentFrame.Content as SurveyWizardBasePage;
                if(page != null && page.IsPageComplete())
                {
                    SurveyApplication.DataObject.NavigationPanel.ForceCanNavigateRequery(false);
                    // The work is queued at Background priority on the wizard control's
                    // dispatcher, so it runs only after pending higher-priority dispatcher work
                    // has been processed.
                    GenericDelegate backgroundTask = delegate()
                    {
                        try
                        {
                            // ImportMeasurements only navigates. FindReferencePoints,
                            // ComputeApproximation, FindConnectingPoints and FindExistingPoints
                            // run their task and then navigate. Compute runs its task and stops.
                            // Any other page ends finish mode. For example, on FindReferencePoints
                            // with finish mode on and a next link, the task runs, the panel moves
                            // on, PageLoaded calls Finish_PageLoaded, and that calls this method
                            // again for the new page.
                            bool navigate = false;
                            bool runTask = false;
                            if (page is ImportMeasurements)
                            {
                                navigate = true;
                            }
                            else if (page is FindReferencePoints || page is ComputeApproximation || page is FindConnectingPoints || page is FindExistingPoints)
                            {
                                navigate = true;
                                runTask = true;
                            }
                            else if (page is Pages.Compute)
                            {
                                runTask = true;
                            }
                            else
                            {
                                DisableFinishMode();
                                return;
                            }
                            if (runTask)
                            {
                                // The flag is cleared before the task starts; if it is true again
                                // after StartTaskCommand, the check below stops the automatic
                                // navigation.
                                if (page.IsUserInteraction)
                                {
                                    page.IsUserInteraction = false;
                                }
                                // The routed StartTaskCommand is executed with the page as target,
                                // so the page's own task handler runs.
                                BasePage.StartTaskCommand.Execute(null, page);
                            }
                            if (navigate)
                            {
                                // Navigation continues only when no user interaction is pending,
                                // the Finish run is still active and a next link exists; if any of
                                // these fails, the run ends here.
                                if (!page.IsUserInteraction && SurveyApplication.WizardController.FinishRunMode && SurveyApplication.DataObject.NavigationPanel.NextNavigationLink != null)
                                {
                                    SurveyApplication.DataObject.NavigationPanel.NavigateTo(SurveyApplication.DataObject.NavigationPanel.NextNavigationLink);
                                }
                                else
                                {
                                    DisableFinishMode();
                                }
                            }
                            else
                            {
                                // Compute reaches this branch because navigate stays false, so a
                                // Finish run always stops after the Compute task.
                                DisableFinishMode();
                            }
                        }
                        catch (Exception)
                        {
                            // Finish mode is ended before rethrowing, so a failed task cannot
                            // trigger further chained navigation through PageLoaded.
                            DisableFinishMode();
                            throw;
                        }
                        finally
                        {
                            // Runs on every path, including the early return and a rethrow, so
                            // IsUserInteraction is false once this pass ends.
                            if(page.IsUserInteraction)
                            {
                                page.IsUserInteraction = false;
                            }
                        }

                    };
                    SurveyApplication.DataObject.WizardControl.Dispatcher.BeginInvoke(DispatcherPriority.Background, backgroundTask);
                }
                else
                {
                    DisableFinishMode();
                }
            }

        protected override void ConfigureWizardControl()
        {
            // The only customisation is the text of the wizard's CancelButton, taken from the
            // client resources.
            RenameButton("CancelButton", Autodesk.Map.IM.Modules.Survey.Client.Properties.Resources.CancelButtonWizardText);
        }

        /// <summary>
        /// Called on every path that ends a Finish run; it clears the flag and detaches
        /// Finish_PageLoaded, so loading further pages no longer continues the chain.
        /// </summary>
        private void DisableFinishMode()
        {
            SurveyApplication.WizardController.FinishRunMode = false;
            SurveyApplication.WizardController.PageLoaded -= Finish_PageLoaded;
        }

        private void EnableFinishMode()
        {
            // The flag is set before the handler is attached, so the first page loaded already
            // sees an active run.
            SurveyApplication.WizardController.FinishRunMode = true;
            SurveyApplication.WizardController.PageLoaded += Finish_PageLoaded;
        }

        /// <summary>
        /// Enables links one level at a time down the chain of group, project, calculation project
        /// and settings, and returns in currentLink the deepest selection link reached. For
        /// example, with a group and a project but no calculation project, SelectProject and
        /// SelectCalculationProject are enabled, the settings link is disabled, and currentLink is
        /// SelectCalculationProject. With nothing selected, only the group link stays reachable and
        /// is returned.
        /// </summary>
        private void UpdateNavigationLinks(out NavigationLink currentLink)
        {
            if (SurveyApplication.DataObject.Cache.SurveyProjectGroup == null)
            {
                DisableLink(SurveyApplication.DataObject.NavigationPanel.SelectProject.Name);
                DisableLink(SurveyApplication.DataObject.NavigationPanel.SelectCalculationProject.Name);
                currentLink = SurveyApplication.DataObject.NavigationPanel.SelectProjectGroup;
            }
            else
            {
                EnableLink(SurveyApplication.DataObject.NavigationPanel.SelectProject.Name);
                currentLink = SurveyApplication.DataObject.NavigationPanel.SelectProject;
            }
            // Each later check can override currentLink from the check before, so the deepest
            // satisfied level decides the result.
            if (SurveyApplication.DataObject.Cache.SurveyProjectGroup == null || SurveyApplication.DataObject.Cache.SurveyProject == null)
            {
                DisableLink(SurveyApplication.DataObject.NavigationPanel.SelectCalculationProject.Name);
            }
            else
            {
                EnableLink(SurveyApplication.DataObject.NavigationPanel.SelectCalculationProject.Name);
                currentLink = SurveyApplication.DataObject.NavigationPanel.SelectCalculationProject;
            }
            if (SurveyApplication.DataObject.Cache.SurveyProjectGroup == null || SurveyApplication.DataObject.Cache.SurveyProject == null ||
                SurveyApplication.DataObject.Cache.SurveyCalculationProject == null)
            {
                DisableLink(SurveyApplication.DataObject.NavigationPanel.CalculationProjectSettings.Name);
            }
            else
            {
                EnableLink(SurveyApplication.DataObject.NavigationPanel.CalculationProjectSettings.Name);
                // When all three are selected, the settings link is enabled and currentLink stays
                // SelectCalculationProject.
                currentLink = SurveyApplication.DataObject.NavigationPanel.SelectCalculationProject;
            }
        }

        /// <summary>
        /// Changes to the three single selections fall through to the refresh below. Changes to the
        /// three lists only queue an automatic selection and return; the queued assignment later
        /// raises the matching single-selection change, which then refreshes. Any other property
        /// name is ignored.
        /// </summary>
        private void ProjectSelection_Changed(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            SurveyApplication.ModelType changedModelType;
            if (e.PropertyName == PropNameSurveyProjectGroup)
            {
                changedModelType = SurveyApplication.ModelType.ProjectGroup;
            }
            else if (e.PropertyName == PropNameSurveyProject)
            {
                changedModelType = SurveyApplication.ModelType.Project;
            }
            else if (e.PropertyName == PropNameSurveyCalculationProject)
            {
                changedModelType = SurveyApplication.ModelType.CalculationProject;
            }
            else if (e.PropertyName == PropNameSurveyProjectGroups)
            {
                // Same rule as in the constructor: exactly one entry is selected for the user,
                // zero or several leave the choice open.
                if(SurveyApplication.DataObject.Cache.SurveyProjectGroups != null && SurveyApplication.DataObject.Cache.SurveyProjectGroups.Count == 1)
                {
                    GenericDelegate selectProjectGroup = () => SurveyApplication.DataObject.Cache.SurveyProjectGroup = SurveyApplication.DataObject.Cache.SurveyProjectGroups[0];
                    this.SurveyApplication.Dispatcher.BeginInvoke(DispatcherPriority.Normal, selectProjectGroup);
                }
                return;
            }
            else if (e.PropertyName == PropNameSurveyProjects)
            {
                if(SurveyApplication.DataObject.Cache.SurveyProjects != null && SurveyApplication.DataObject.Cache.SurveyProjects.Count == 1)
                {
                    GenericDelegate selectProject = () => SurveyApplication.DataObject.Cache.SurveyProject = SurveyApplication.DataObject.Cache.SurveyProjects[0];
                    this.SurveyApplication.Dispatcher.BeginInvoke(DispatcherPriority.Normal, selectProject);
                }
                return;
            }
            else if (e.PropertyName == PropNameSurveyCalculationProjects)
            {
                    if(SurveyApplication.DataObject.Cache.SurveyCalculationProjects != null && SurveyApplication.DataObject.Cache.SurveyCalculationProjects.Count == 1)
                    {
                        GenericDelegate selectCalculationProject = () => SurveyApplication.DataObject.Cache.SurveyCalculationProject = SurveyApplication.DataObject.Cache.SurveyCalculationProjects[0];
                        this.SurveyApplication.Dispatcher.BeginInvoke(DispatcherPriority.Normal, selectCalculationProject);
                    }
                    return;
            }
            else
            {
                return;
            }

            // Refresh order: link states and target link first, then the title, then the
            // visibility of the calculation project menus, then the text of the link whose
            // selection changed, and finally navigation.
            NavigationLink currentLink;
            UpdateNavigationLinks(out currentLink);
            SurveyApplication.UpdateTitle();
            // Calculation project menus are shown only while a calculation project is selected,
            // and the property is written only when the value actually changes.
            System.Windows.Visibility newVisibility = SurveyApplication.DataObject.Cache.SurveyCalculationProject != null ?
              Visibility.Visible : Visibility.Collapsed;
            if (SurveyApplication.CalculationProjectMenusVisibility != newVisibility)
            {
                SurveyApplication.CalculationProjectMenusVisibility = newVisibility;
            }

            // Selected: DisplayText uses the "selected" resource and Description is bound one-way
            // to the selected item's Name, so a rename of the item shows up in the link. Cleared:
            // DisplayText returns to the prompt text and Description is set to null.
            switch (changedModelType)
            {
                case SurveyApplication.ModelType.ProjectGroup:
                    {
                        var selectProjectGroup = SurveyApplication.DataObject.NavigationPanel.SelectProjectGroup;
                        if (selectProjectGroup == null)
                        {
                            // A missing link returns early, which also skips the NavigateTo at the
                            // end of the method.
                            return;
                        }
                        if (SurveyApplication.DataObject.Cache.SurveyProjectGroup != null)
                        {
                            selectProjectGroup.DisplayText = Autodesk.Map.IM.Modules.Survey.Client.Properties.Resources.ProjectGroupSelected;
                            System.Windows.Data.Binding descBinding = new System.Windows.Data.Binding("Name") { Source = SurveyApplication.DataObject.Cache.SurveyProjectGroup, Mode = System.Windows.Data.BindingMode.OneWay};
                            selectProjectGroup.SetBinding(Autodesk.Map.IM.Forms.WpfControls.Navigation.NavigationLink.DescriptionProperty, descBinding);
                        }
                        else
                        {
                            selectProjectGroup.DisplayText = Autodesk.Map.IM.Modules.Survey.Client.Properties.Resources.SelectProjectGroup;
                            selectProjectGroup.Description = null;
                        }
                        break;
                    }
                case SurveyApplication.ModelType.Project:
                    {
                        var selectProject = SurveyApplication.DataObject.NavigationPanel.SelectProject;
                        if (selectProject == null)
                        {
                            return;
                        }
                        if (SurveyApplication.DataObject.Cache.SurveyProject != null)
                        {
                            selectProject.DisplayText = Autodesk.Map.IM.Modules.Survey.Client.Properties.Resources.ProjectSelected;
                            System.Windows.Data.Binding descBinding = new System.Windows.Data.Binding("Name") { Source = SurveyApplication.DataObject.Cache.SurveyProject, Mode = System.Windows.Data.BindingMode.OneWay };
                            selectProject.SetBinding(Autodesk.Map.IM.Forms.WpfControls.Navigation.NavigationLink.DescriptionProperty, descBinding);
                        }
                        else
                        {
                            selectProject.DisplayText = Autodesk.Map.IM.Modules.Survey.Client.Properties.Resources.SelectProject;
                            selectProject.Description = null;
                        }
                        break;
                    }
                case SurveyApplication.ModelType.CalculationProject:
                    {
                        var selectCalculationProject = SurveyApplication.DataObject.NavigationPanel.SelectCalculationProject;
                        if (selectCalculationProject == null)
                        {
                            return;
                        }
                        if (SurveyApplication.DataObject.Cache.SurveyCalculationProject != null)
                        {
                            selectCalculationProject.DisplayText = Autodesk.Map.IM.Modules.Survey.Client.Properties.Resources.CalculationProjectSelected;
                            System.Windows.Data.Binding descBinding = new System.Windows.Data.Binding("Name") { Source = SurveyApplication.DataObject.Cache.SurveyCalculationProject, Mode = System.Windows.Data.BindingMode.OneWay};
                            selectCalculationProject.SetBinding(Autodesk.Map.IM.Forms.WpfControls.Navigation.NavigationLink.DescriptionProperty, descBinding);
                        }
                        else
                        {
                            selectCalculationProject.DisplayText = Autodesk.Map.IM.Modules.Survey.Client.Properties.Resources.SelectCalculationProject;
                            selectCalculationProject.Description = null;
                        }
                        // Only a change of calculation project also sets the project user variable
                        // and calls the application's own UpdateNavigationLinks.
                        SurveyApplication.SetProjectUserVariable();
                        SurveyApplication.UpdateNavigationLinks();
                        break;
                    }
            }
            // Navigation happens only when the target link differs from the current one, so the
            // page already shown is not loaded again.
            if (SurveyApplication.DataObject.NavigationPanel.CurrentLink != currentLink)
            {
                SurveyApplication.DataObject.NavigationPanel.NavigateTo(currentLink);
            }
        }

        /// <summary>
        /// Attached only while finish mode is on: each complete survey page that loads continues
        /// the chain through NavigateToNextPage, and any other page ends the run.
        /// </summary>
        private void Finish_PageLoaded(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            SurveyWizardBasePage page = e.Content as SurveyWizardBasePage;
            if (page!= null && page.IsPageComplete())
            {                
                NavigateToNextPage();
            } 
            else
            {
                DisableFinishMode();
            }
        }

    }
}
