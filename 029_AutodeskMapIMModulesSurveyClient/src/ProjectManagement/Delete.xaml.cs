using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Collections;
using System.Windows.Media.Animation;
using System.ComponentModel;
using System.Windows.Input; // Used for cursors during long progresses

using Autodesk.Map.IM.Modules.Survey.API.Exceptions;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Data.Util;
using Autodesk.Map.IM.Forms.WpfControls.AutoCadStyleDataGrid.ColumnDefinitions;
using Autodesk.Map.IM.Forms.WpfControls.Validation;
using Autodesk.Map.IM.Forms.Desktop;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;

namespace Autodesk.Map.IM.Modules.Survey.Client.ProjectManagement
{
    using Exception = System.Exception;
    /// <summary>
    /// Interaction logic for Delete.xaml
    /// </summary>
    internal partial class Delete : Window
    {
        /// <summary>
        /// Decides which list box gets the selection, which cache list the items are removed from,
        /// and which list the worker saves.
        /// </summary>
        private readonly SurveyApplication.ModelType modelType;
        /// <summary>
        /// A private copy of the selection, so later changes to the caller's list do not change
        /// what gets deleted.
        /// </summary>
        private readonly object[] itemsToDelete;
        
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="modelType">The type of the model contained in the itemsToDelete list.</param>
        /// <param name="itemsToDelete">The items to be deleted.</param>
        public Delete(SurveyApplication.ModelType modelType, System.Collections.IList itemsToDelete)
        {
            InitializeComponent();

            // Set the Dialog Icon
            Icon = SurveyApplication.SurveyIcon;
            
            SurveyApplication app = SurveyApplication.Instance;
            if (app != null)
            {
                // Make the width of the dialog be the width of the autocad window.
                this.MaxWidth = app.MaxWidth;
                this.MaxHeight = app.MaxHeight;
            }
            this.SizeToContent = SizeToContent.WidthAndHeight;

            // Set the modeltype, add the items and expand the treeview
            this.modelType = modelType;
            // Copied before any removal because the caller's list may be the cache list that
            // OnDelete removes items from.
            this.itemsToDelete = new object[itemsToDelete.Count];
            itemsToDelete.CopyTo(this.itemsToDelete, 0);
            switch (modelType)
            {
                case SurveyApplication.ModelType.ProjectGroup:
                   // The list boxes bind to the caller's list, not the copy, so they reflect later
                   // changes to it.
                   projectGroupLBox.ItemsSource = itemsToDelete;
                   // Create a target for a composite where all the projects are present for being deleted.
                   CompositeCollection Projects = new CompositeCollection();
                   // Create a target for a composite where all the calculation projects are present for being deleted.
                   CompositeCollection CalculationProjects = new CompositeCollection();
                   // Every element must be a SurveyProjectGroup; any other element makes the
                   // foreach cast throw in the constructor.
                   foreach (SurveyProjectGroup group in itemsToDelete)
                   {
                       // Add the collection of projects which the project group owns.
                       CollectionContainer projectContainer = new CollectionContainer();
                       // CollectionContainer wraps the live collection, so a project added to a
                       // group while the dialog is open also shows up.
                       projectContainer.Collection = group.Projects;
                       Projects.Add(projectContainer);
                       // Add the collection of calculation projects the project owns.
                       foreach (SurveyProject project in group.Projects)
                       {
                           CollectionContainer calcProjectContainer = new CollectionContainer();
                           calcProjectContainer.Collection = project.CalculationProjects;
                           CalculationProjects.Add(calcProjectContainer);
                       }
                   }
                   projectLBox.ItemsSource = Projects;
                   calculationProjectLBox.ItemsSource = CalculationProjects;
                   projectGroupExpander.IsExpanded = true;
                   TextBlock_Groups.Visibility = Visibility.Visible;
                   break;
                case SurveyApplication.ModelType.Project:
                   // Every element must be a SurveyProject here, or the cast in the loop below
                   // throws.
                   projectLBox.ItemsSource = itemsToDelete;
                   
                   // Create a target for a composite with all the calculation projects included for being deleted.
                   CalculationProjects = new CompositeCollection();
                   foreach (SurveyProject project in itemsToDelete)
                   {
                       // Add the collection of calculation projects the project owns.
                       CollectionContainer calcProjectContainer = new CollectionContainer();
                       calcProjectContainer.Collection = project.CalculationProjects;
                       CalculationProjects.Add(calcProjectContainer);
                   }
                   calculationProjectLBox.ItemsSource = CalculationProjects;
                   projectExpander.IsExpanded = true;
                   TextBlock_Project.Visibility = Visibility.Visible;
                   projectGroupExpander.Visibility = Visibility.Collapsed;
                   TextBlock_Groups.Visibility = Visibility.Collapsed;
                   break;
                case SurveyApplication.ModelType.CalculationProject:
                   // No child lists are built; deleting a calculation project shows only the
                   // selected items.
                   calculationProjectLBox.ItemsSource = itemsToDelete;
                   calculationProjectExpander.IsExpanded = true;
                   TextBlock_CalcProject.Visibility = Visibility.Visible;
                   projectGroupExpander.Visibility = Visibility.Collapsed;
                   TextBlock_Groups.Visibility = Visibility.Collapsed;
                   projectExpander.Visibility = Visibility.Collapsed;
                   TextBlock_Project.Visibility = Visibility.Collapsed;
                   break;
            }
        }

        #region EventHandlers

        /// <summary>
        /// Event Handler for the Delete button.
        /// </summary>
        /// <param name="sender">The object throwing the event.</param>
        /// <param name="args">The arguments for the event.</param>
        private void OnDelete(object sender, RoutedEventArgs args)
        {
            try
            {
                SurveyApplication app = SurveyApplication.Instance;
                if (app == null)
                {
                    return;
                }
                // Kept so the finally block restores the cursor whether the deletion succeeds or
                // fails.
                Cursor previousCursor = Cursor;
                try
                {
                    // Change cursor to inform the user that the application is now working.
                    this.Cursor = Cursors.Wait;

                    // Create the BackgroundJob implementing the work that should be executed.
                    BackgroundJob<object> job = new BackgroundJob<object>(Delete_WorkerThread);
                    // Create the Status form which will monitor the job while it's executing.
                    StatusForm<object> statForm = StatusForm<object>.CreateContinuousForm(job);
                    // No support for cancellation of this job. It should be quick process anyways,
                    // so any cancellation should not be necessary.
                    statForm.CancelButtonEnabled = false;

                    // The parameter to the background job will vary with the modeltype.
                    // To the backgrounjob model type and a list of the items is passed.
                    IEnumerable itemsList = null;
                    // The whole cache list is passed on rather than the selection, because saving
                    // that list writes the removals made here.
                    switch (modelType)
                    {
                        case SurveyApplication.ModelType.ProjectGroup:
                            itemsList = app.DataObject.Cache.SurveyProjectGroups;
                            // Remove the items from the cache list.
                            foreach (SurveyProjectGroup group in itemsToDelete)
                            {
                                // Removal happens on the UI thread before the job starts; only the
                                // saving runs on the worker.
                                app.DataObject.Cache.SurveyProjectGroups.Remove(group);
                            }
                            break;
                        case SurveyApplication.ModelType.Project:
                            // Remove the items from the cache list.
                            foreach (SurveyProject project in itemsToDelete)
                            {
                                app.DataObject.Cache.SurveyProjects.Remove(project);
                            }
                            // Assigned after the loop here, but it is the same list object either
                            // way, so the order does not matter.
                            itemsList = app.DataObject.Cache.SurveyProjects;
                            break;
                        case SurveyApplication.ModelType.CalculationProject:
                            // Remove the items from the cache list.
                            foreach (SurveyCalculationProject project in itemsToDelete)
                            {
                                // If the save later fails, these items are already gone from the
                                // cache even though they remain in the database.
                                app.DataObject.Cache.SurveyCalculationProjects.Remove(project);
                            }
                            itemsList = app.DataObject.Cache.SurveyCalculationProjects;
                            break;
                    }
                    // Make sure the UI shows the cursor.
                    Autodesk.Map.IM.Forms.WpfControls.Extensions.DoEvents(this); 
                    
                    // The worker reads this array by position: index 0 is the model type, index 1
                    // the list to save.
                    statForm.Parameters = new object[] { modelType, itemsList };
                    statForm.Status = Properties.Resources.Deleting;
                    statForm.ShowDialog();
                }
                catch (SurveyDataException e)
                {
                    ExceptionHandlingManager.ShowDataDialog(e, Properties.Resources.ErrorDeleting);
                }
                catch (StatusFormException e)
                {
                    // Failures inside the job come back wrapped; only a wrapped
                    // SurveyDataException gets the data dialog, anything else goes to the outer
                    // handler.
                    if (e.InnerException != null && e.InnerException is SurveyDataException)
                    {
                        ExceptionHandlingManager.ShowDataDialog(e.InnerException, Properties.Resources.ErrorDeleting);
                    }
                    else
                    {
                        // Rethrown inside the inner try so the finally block still restores the
                        // cursor before the outer handler shows the error.
                        throw;
                    }
                }
                finally
                {
                    Cursor = previousCursor;
                }

                // Close the window
                Close();
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// The worker thread which performs the work, i.e. deleting the given items.
        /// </summary>
        private void Delete_WorkerThread(IStatusDisplay progressForm, params object[] para)
        {
            // Called on the background thread with the array set in OnDelete; para[0] must unbox
            // to ModelType or this cast throws.
            switch ((SurveyApplication.ModelType) para[0])
            {
                case SurveyApplication.ModelType.ProjectGroup:
                    // Deleting the item that are in the list (i.e. transformed ites to the data layer)
                    SurveyProjectGroups projectGroups = para[1] as SurveyProjectGroups;
                    if (projectGroups != null)
                    {
                        // Saving the whole list writes the removals made in OnDelete; any
                        // contained projects go too, as the dialog tells the user.
                        projectGroups.Save(); ;
                    }
                    break;
                case SurveyApplication.ModelType.Project:
                    // Deleting the item that are in the list (i.e. transformed ites to the data layer)
                    SurveyProjects projects = para[1] as SurveyProjects;
                    if (projects != null)
                    {
                        projects.Save(); ;
                    }
                    break;
                case SurveyApplication.ModelType.CalculationProject:
                    // Deleting the item that are in the list (i.e. transformed ites to the data layer)
                    SurveyCalculationProjects calcProjects = para[1] as SurveyCalculationProjects;
                    if (calcProjects != null)
                    {
                        calcProjects.Save();
                    }
                    break;
                // An unknown model type saves nothing and the job ends without error.
                default:
                    break;
            }
        }

        /// <summary>
        /// Event Handler for the Cancel button.
        /// </summary>
        /// <param name="sender">The object throwing the event.</param>
        /// <param name="args">The arguments for the event.</param>
        private void OnCancel(object sender, RoutedEventArgs args)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Event Handler for the Help button.
        /// </summary>
        /// <param name="sender">The object throwing the event.</param>
        /// <param name="args">The arguments for the event.</param>
        private void OnHelpClicked(object sender, RoutedEventArgs args)
        {
            try
            {
                // Uses the same help topic for every model type.
                SurveyApplication.Instance.Document.Application.ShowHelp(Properties.Resources.Help_SurveyDeleteProject);
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        #endregion
    }
}
