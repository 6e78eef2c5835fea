using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.Client.Wizard;
using System;
using System.ComponentModel;
using System.Windows;

namespace Autodesk.Map.IM.Modules.Survey.Client
{
    /// <summary>
    /// Survey API.
    /// This class exposes SurveyApplication members that need to be called by other modules.
    /// </summary>
    public class TBSurveyApplication
    {
        #region Private Members

        /// <summary>
        /// Holds a strong reference to the instance returned by WeakSingleton when this object was
        /// built. It is not looked up again later.
        /// </summary>
        private SurveyApplication SurveyApplication { get; set; }
        private readonly object lockObject = new object(); // just to synchronize event handlers registration/removal
        private static readonly WeakReference instanceWR = new WeakReference(null);

        #endregion Private Members

        #region Constructor

        private TBSurveyApplication()
        {
            this.SurveyApplication = WeakSingleton<SurveyApplication>.Instance;
            // The cache can only be watched once the application is loaded. Loaded adds the
            // subscription then, also when the application is loaded again after a close.
            if (IsLoaded)
            {
                RegisterForProjectSelectionChanged();
            }
            this.SurveyApplication.Loaded += new RoutedEventHandler(SurveyApplication_Loaded);
            // On close the cache handler is removed. A later Loaded, if it happens, adds it again.
            this.SurveyApplication.Closed += new EventHandler(SurveyApplication_Closed);
        }

        #endregion Constructor

        /// <summary>
        /// Whether or not the SurveyApplication is loaded.
        /// If not, some data will be unavailable and the method SelectSurveyProjectSelection will fail.
        /// </summary>
        public Boolean IsLoaded
        {
            get
            {
                return this.SurveyApplication.IsLoaded;
            }
        }

        /// <summary>
        /// Returns the accessor bound to the current SurveyApplication
        /// </summary>
        public static TBSurveyApplication Instance
        {
            get
            {
                // An accessor subscribes to the application's Loaded and Closed events and to the
                // cache, so one is built only for a new application and reused on later reads.
                // It is held weakly: the application's handlers keep it alive as long as the
                // application.
                TBSurveyApplication instance = instanceWR.Target as TBSurveyApplication;
                if (instance == null || instance.SurveyApplication != WeakSingleton<SurveyApplication>.Instance)
                {
                    instance = new TBSurveyApplication();
                    instanceWR.Target = instance;
                }
                return instance;
            }
        }

        private void RegisterForProjectSelectionChanged()
        {
            if ((this.SurveyApplication.DataObject != null) &&
                (this.SurveyApplication.DataObject.Cache != null))
            {
                this.SurveyApplication.DataObject.Cache.PropertyChanged += new PropertyChangedEventHandler(Cache_PropertyChanged);
            }
        }

        private void UnregisterForProjectSelectionChanged()
        {
            if ((this.SurveyApplication.DataObject != null) &&
                (this.SurveyApplication.DataObject.Cache != null))
            {
                // A new delegate for the same instance method still matches the one added earlier,
                // so this removes it.
                this.SurveyApplication.DataObject.Cache.PropertyChanged -= new PropertyChangedEventHandler(Cache_PropertyChanged);
            }
        }

        /// <summary>
        /// Selects specific projects from list when User Wizard is opened.
        /// In case of calls after opening wizard, this method should be called only when Open wizard page is displayed, otherwise an InvalidOperationException is thrown.
        /// A project must be selected in order to select another one.
        /// Setting a project group resets applications's SurveyProject and SurveyCalculationProject to null.
        /// Setting a SurveyProject resets SurveyCalculationProject to null.
        /// </summary>
        public void SelectSurveyProjectSelection(Int64 projectGroupFID, Int64 projectFID, Int64 calculationProjectFID)
        {
            if ((this.SurveyApplication.DataObject == null) ||
                (this.SurveyApplication.DataObject.Cache == null))
            {
                return;
            }

            // Selection is refused while any wizard page other than Open is shown. An empty frame,
            // meaning no page yet, is allowed.
            if ((this.SurveyApplication.DataObject.WizardControl.ContentFrame.Content != null) &&
                !(this.SurveyApplication.DataObject.WizardControl.ContentFrame.Content is Wizard.Pages.Open))
            {
                throw new InvalidOperationException("The SelectSurveyProjectSelection method can be called only when the Open page is displayed.");
            }

            // Each level depends on the one before it. If a group or project ID is zero, negative
            // or not found, the method stops and the lower levels are left alone. An unknown
            // calculation project ID is simply ignored.
            bool status = false;

            // Project group selection
            if (projectGroupFID > 0)
            {
                foreach (SurveyProjectGroup projectGroup in this.SurveyApplication.DataObject.Cache.SurveyProjectGroups)
                {
                    if (projectGroup.FID == projectGroupFID)
                    {
                        // Setting the group on the cache resets the project and calculation
                        // project, as the summary says. So the project list read next is assumed
                        // to belong to this group.
                        this.SurveyApplication.DataObject.Cache.SurveyProjectGroup = projectGroup;
                        status = true;
                        break;
                    }
                }
            }
            if (!status)
            {
                return;
            }

            // Project selection
            status = false;
            if (projectFID > 0)
            {
                foreach (SurveyProject project in this.SurveyApplication.DataObject.Cache.SurveyProjects)
                {
                    if (project.FID == projectFID)
                    {
                        this.SurveyApplication.DataObject.Cache.SurveyProject = project;
                        status = true;
                        break;
                    }
                }
            }
            if (!status)
            {
                return;
            }

            // Calculation project selection
            if (calculationProjectFID > 0)
            {
                foreach (SurveyCalculationProject calcProject in this.SurveyApplication.DataObject.Cache.SurveyCalculationProjects)
                {
                    if (calcProject.FID == calculationProjectFID)
                    {
                        this.SurveyApplication.DataObject.Cache.SurveyCalculationProject = calcProject;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Retrieves the current project selection FIDs
        /// A - For the project group, FID will return -1 if no selection, otherwise the FID of the project group
        /// B - For a project, FID will return -1 if no selection, otherwise will return the FID of the selected project
        /// C - For a calculation project, FID will return -1 if no selection, otherwise will return the FID of the selected calculation project.
        /// </summary>
        public void RetrieveSurveyProjectSelection(out Int64 projectGroupFID, out Int64 projectFID, out Int64 calculationProjectFID)
        {
            // -1 means nothing is selected. These defaults are also returned when the data object
            // or cache is missing.
            projectGroupFID = -1;
            projectFID = -1;
            calculationProjectFID = -1;

            if ((this.SurveyApplication.DataObject == null) ||
                (this.SurveyApplication.DataObject.Cache == null))
            {
                return;
            }

            if (this.SurveyApplication.DataObject.Cache.SurveyProjectGroup != null)
            {
                projectGroupFID = this.SurveyApplication.DataObject.Cache.SurveyProjectGroup.FID;
            }
            if (this.SurveyApplication.DataObject.Cache.SurveyProject != null)
            {
                projectFID = this.SurveyApplication.DataObject.Cache.SurveyProject.FID;
            }
            if (this.SurveyApplication.DataObject.Cache.SurveyCalculationProject != null)
            {
                calculationProjectFID = this.SurveyApplication.DataObject.Cache.SurveyCalculationProject.FID;
            }
        }

        #region Event Handling

        private void SurveyApplication_Closed(Object sender, EventArgs e)
        {
            UnregisterForProjectSelectionChanged();
        }

        private void SurveyApplication_Loaded(Object sender, RoutedEventArgs e)
        {
            RegisterForProjectSelectionChanged();
        }

        private void Cache_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            // Cache property names are mapped to the public reason constants. Changes to other
            // properties are not forwarded.
            switch (e.PropertyName)
            {
                case "SurveyProjectGroup":
                    NotififyProjectsSelectionChanged(ProjectsSelectionChangedEventArgs.SurveyProjectGroupSelection);
                    break;
                case "SurveyProject":
                    NotififyProjectsSelectionChanged(ProjectsSelectionChangedEventArgs.SurveyProjectSelection);
                    break;
                case "SurveyCalculationProject":
                    NotififyProjectsSelectionChanged(ProjectsSelectionChangedEventArgs.SurveyCalculationProjectSelection);
                    break;
            }
        }

        /// <summary>
        /// Fires when the project group or project or calculation project changes
        /// </summary>
        public event ProjectsSelectionChangedEventHandler ProjectsSelectionChanged;

        /// <summary>
        /// The event is raised with a null sender, as the delegate docs state. Subscribers must use
        /// the args to see which level changed.
        /// </summary>
        private void NotififyProjectsSelectionChanged(String projectConfigurationChangedName)
        {
            if (this.ProjectsSelectionChanged != null)
            {
                ProjectsSelectionChanged(null, new ProjectsSelectionChangedEventArgs(projectConfigurationChangedName));
            }
        }

        /// <summary>
        /// Delegate for ProjectsSelectionChanged event
        /// </summary>
        /// <param name="sender">The object raising the event (always null)</param>
        /// <param name="e">Args indicate the reason for changing the projects selection</param>
        public delegate void ProjectsSelectionChangedEventHandler(Object sender, ProjectsSelectionChangedEventArgs e);

        /// <summary>
        /// Closed event for SurveyAPP wizard
        /// </summary>
        public event EventHandler Closed
        {
            // These accessors pass handlers straight to the application's own events, so handlers
            // stay attached to the application even after this accessor is dropped.
            add
            {
                lock (this.lockObject)
                {
                    this.SurveyApplication.Closed += value;
                }
            }
            remove
            {
                lock (this.lockObject)
                {
                    this.SurveyApplication.Closed -= value;
                }
            }
        }

        /// <summary>
        ///  Loaded event for SurveyAPP wizard
        /// </summary>
        public event RoutedEventHandler Loaded
        {
            add
            {
                lock (this.lockObject)
                {
                    this.SurveyApplication.Loaded += value;
                }
            }
            remove
            {
                lock (this.lockObject)
                {
                    this.SurveyApplication.Loaded -= value;
                }
            }
        }

        #endregion Event Handling
    }

    /// <summary>
    /// Provides data about ProjectsSelectionChanged events
    /// </summary>
    public class ProjectsSelectionChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Indicates that selection reason is SurveyProjectGroup
        /// </summary>
        public const String SurveyProjectGroupSelection = "SurveyProjectGroupSelection";
        /// <summary>
        /// Indicates that selection reason is SurveyProject
        /// </summary>
        public const String SurveyProjectSelection = "SurveyProjectSelection";
        /// <summary>
        /// Indicates that selection reason is SurveyCalculationProject
        /// </summary>
        public const String SurveyCalculationProjectSelection = "SurveyCalculationProjectSelection";

        /// <summary>
        /// Name of change
        /// </summary>
        public String ProjectSelectionChangedName { get; private set; }

        /// <summary>
        /// Consturctor that assigns the reason for selection
        /// </summary>
        /// <param name="projectSelectionChangedName"></param>
        public ProjectsSelectionChangedEventArgs(String projectSelectionChangedName)
        {
            this.ProjectSelectionChangedName = projectSelectionChangedName;
        }

    }
}
