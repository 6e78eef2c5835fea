/*
 * A WPF control that lists the jobs of the active document's connection in a combo box, grouped by
 * type and sorted, with state checkboxes that hide or show jobs of each job state. Events from
 * RibbonSourceUIService reach uiServices_StateChanged, which routes each one to a handler. Each
 * handler moves itself onto the UI thread and then updates the DocumentInfoContainer cached for
 * that connection in connectionToDocumentInfo. ActivateDocument builds or reuses a container and
 * swaps its Items into MyView, and SelectJobInComboBox keeps the combo selection in step with the
 * connection's selected job. The updateSelectionToConnectionSuspended flag stops SelectionChanged
 * from writing programmatic selections back to the connection.
 */
using Autodesk.Map.IM.Collections.Generic;
using Autodesk.Map.IM.Config;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.Jobs3;
using Autodesk.Map.IM.Data.Util;
using Autodesk.Map.IM.Exception.DbException;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.JobManager;
using Autodesk.Map.IM.RibbonItems.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Autodesk.Map.IM.Data.MetaData;
using MenuItem = System.Windows.Controls.MenuItem;

namespace Autodesk.Map.IM.RibbonItems
{
    /// <summary>
    /// Interaction logic for RibbonJobCtrl.xaml
    /// </summary>
    public partial class RibbonJobCtrl : IndustryModelUserControl
    {
        /// <summary>
        /// Registered as a dependency property so that XAML bindings see a new view whenever the
        /// Items setter replaces it, since DataContext is the control itself.
        /// </summary>
        public static readonly DependencyProperty MyViewProperty = DependencyProperty.Register("MyView", typeof(ListCollectionView), typeof(RibbonJobCtrl));

        /// <summary>
        /// One container per connection. It is created in ActivateDocument and dropped on
        /// meta-table clear or load and on workspace load or close. Its FilterChanged subscription
        /// is removed whenever its entry is removed.
        /// </summary>
        private readonly HashMap<TBConnection, DocumentInfoContainer> connectionToDocumentInfo = new HashMap<TBConnection, DocumentInfoContainer>();
        /// <summary>
        /// The container whose Items are shown right now. It is null while no document is active,
        /// for example after doc_DeActivated or CloseActiveWorkspace.
        /// </summary>
        private DocumentInfoContainer activeDocumentInfoContainer;
        private readonly RibbonSourceUIService uiServices;
        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonJobCtrl"/> class.
        /// </summary>
        public RibbonJobCtrl()
        {
            InitializeComponent();
            // Bindings in the XAML resolve against this control, so MyView is found without a
            // separate view model.
            DataContext = this;
            uiServices = RibbonSourceUIService.Instance;
        }

        public ListCollectionView MyView
        {
            get { return (ListCollectionView)GetValue(MyViewProperty); }
            set { SetValue(MyViewProperty, value); }
        }

        private ObservableCollection<object> items;
        /// <summary>
        /// Assigning a non-null collection rebuilds sorting, grouping and filtering on its default
        /// view. Assigning null only stores the null in the field.
        /// </summary>
        private ObservableCollection<object> Items
        {
            set
            {
                items = value;
                if (value != null)
                {
                    // GetDefaultView returns the same view each time for the same collection, so a
                    // document that is activated again reuses its earlier view.
                    MyView = (ListCollectionView)CollectionViewSource.GetDefaultView(items);
                    MyView.CustomSort = new SortItems();
                    var g = new PropertyGroupDescription { Converter = new GroupByTypeConverter() };
                    // Clearing before adding matters because the view can be reused. Without it,
                    // each activation of the same document would stack another grouping level.
                    MyView.GroupDescriptions.Clear();
                    MyView.GroupDescriptions.Add(g);
                    // Contains is the filter predicate. Job containers whose state is in the
                    // active container's ActiveFilters are hidden.
                    MyView.Filter = Contains;
                }
            }
            get { return items; }
        }

        /// <summary>
        /// Handles the OnLoaded event of the ucJobBar control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        protected override void OnIndustryModelControlLoaded
            (object sender, RoutedEventArgs e)
        {
            try
            {
                // The subscription comes before the initial load, and Unload removes it only after
                // closing the workspace.
                uiServices.StateChanged += uiServices_StateChanged;
                LoadActiveWorkspace();
            }
            catch (System.Exception exception)
            {
                // Exceptions are passed to the module handler instead of escaping the WPF loaded
                // event.
                ModuleExceptionHandler.HandleExceptionAsync(exception);
            }
        }

        /// <summary>
        /// Handles the OnUnloaded event of the ucJobBar control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        protected override void OnIndustryModelControlUnload
            (object sender, RoutedEventArgs e)
        {
            try
            {
                // Closing first unsubscribes and drops every cached container and clears the combo
                // before the service stops delivering events.
                CloseActiveWorkspace();
                uiServices.StateChanged -= uiServices_StateChanged;
            }
            catch (System.Exception exception)
            {
                ModuleExceptionHandler.HandleExceptionAsync(exception);
            }
        }

        private void uiServices_StateChanged(object sender, UiStateChangeEventArgs ea)
        {
            // Maps each service event id to its handler; ids not listed here are ignored. The
            // job-related cases cast InnerEventArgs to the specific event-args type that handler
            // expects.
            switch (ea.Id)
            {
                case StateChangeEvent.WorkspaceOpened:
                case StateChangeEvent.WorkspaceRefreshed:
                    application_WorkspaceOpenedOrRefreshed(ea.InnerSender, ea.InnerEventArgs);
                    break;
                case StateChangeEvent.WorkspaceClosed:
                    application_WorkspaceClosed(ea.InnerSender, ea.InnerEventArgs);
                    break;
                case StateChangeEvent.ActiveDocumentChanged:
                    doc_Activated(ea.InnerSender, ea.InnerEventArgs);
                    break;
                case StateChangeEvent.DocumentDeActivated:
                    doc_DeActivated(ea.InnerSender, ea.InnerEventArgs);
                    break;
                case StateChangeEvent.MetaTablesCleared:
                    connection_MetaTablesCleared(ea.InnerSender, ea.InnerEventArgs);
                    break;
                case StateChangeEvent.MetaTablesLoaded:
                    connection_MetaTablesLoaded(ea.InnerSender, ea.InnerEventArgs);
                    break;
                case StateChangeEvent.JobSelected:
                    connection_JobSelected(ea.InnerSender, (Events.JobEventArgs)ea.InnerEventArgs);
                    break;
                case StateChangeEvent.JobStateChanged:
                    connection_JobStateChanged(ea.InnerSender, (Events.JobStateEventArgs)ea.InnerEventArgs);
                    break;
                case StateChangeEvent.JobTopicStateChanged:
                    JobTopics_JobTopicStateChanged(ea.InnerSender, (Events.JobTopicStateEventArgs)ea.InnerEventArgs);
                    break;
                case StateChangeEvent.JobAdded:
                    connection_JobAdded(ea.InnerSender, (Events.JobEventArgs)ea.InnerEventArgs);
                    break;
                case StateChangeEvent.JobUpdated:
                    connection_JobUpdated(ea.InnerSender, (Events.JobEventArgs)ea.InnerEventArgs);
                    break;
                case StateChangeEvent.JobDeleted:
                    connection_JobDeleted(ea.InnerSender, (Events.JobEventArgs)ea.InnerEventArgs);
                    break;
            }
        }

        /// <summary>
        /// Set to true while code changes the combo selection, so that SelectionChanged does not
        /// call SetSelectedJob for a change the connection already made.
        /// </summary>
        private bool updateSelectionToConnectionSuspended;

        /// <summary>
        /// Runs when the user changes the combo. A picked JobContainer becomes the connection's
        /// selected job, and a picked state checkbox puts the selection back on the connection's
        /// job.
        /// </summary>
        private void SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!updateSelectionToConnectionSuspended)
                {
                    JobContainer item = MyView.CurrentItem as JobContainer;
                    if (item != null)
                    {
                        // Compares by ID, so a container for the same job under another state or
                        // topic does not trigger a new selection. If the connection has job 5 and
                        // the item holds job 5, nothing happens.
                        if (activeDocumentInfoContainer.Document.Connection.Jobs.Selected.ID != item.Job.ID)
                        {
                            try
                            {
                                // When SetSelectedJob refuses, the combo is moved back to the job
                                // the connection still holds and the returned message is shown to
                                // the user.
                                if (!activeDocumentInfoContainer.Document.Connection.Jobs.SetSelectedJob(item.Job, out string message))
                                {
                                    SelectJobInComboBox(activeDocumentInfoContainer.Document.Connection.Jobs.Selected);

                                    MessageBox.Show(string.Format(CultureInfo.CurrentCulture, Properties.Resources.ChangingSelectedJobFailed, Environment.NewLine, message), ProductInfo.CurrentProductName, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                }
                                else
                                    JobSettings.SetLastSelectedJobId(activeDocumentInfoContainer.Document, item.Job.ID);
                            }
                            catch (NoSuchJobFoundException)
                            {
                                MessageBox.Show(Properties.Resources.ErrJobNotFound, ProductInfo.CurrentProductName, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                // A job that no longer exists resets the connection's job list
                                // after the user is told.
                                activeDocumentInfoContainer.Document.Connection.Jobs.Reset();
                            }
                        }
                    }
                    else
                    {
                        // Checkbox rows sit in the same list as the jobs, so clicking one can make
                        // it the current item.
                        var checkbox = MyView.CurrentItem as CheckBox;
                        if (checkbox != null)
                        {
                            // Only when the previous selection was a job is the connection's job
                            // selected again, so the combo never keeps a checkbox as its selected
                            // job.
                            if (e.RemovedItems.Count > 0 && e.RemovedItems[0] is JobContainer)
                                SelectJobInComboBox(activeDocumentInfoContainer.Document.Connection.Jobs.Selected);
                        }
                    }
                }
            }
            catch (System.Exception exception)
            {
                ModuleExceptionHandler.HandleExceptionAsync(exception);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // EditDialog looks up the dialog named TB_JOB on every access.
                var editDialog = activeDocumentInfoContainer.EditDialog;
                if (editDialog != null && activeDocumentInfoContainer.Connection != null && activeDocumentInfoContainer.Connection.Jobs.Selected != null)
                {
                    // Limits the dialog to the selected job's row; for job ID 42 the filter is "id
                    // = 42".
                    editDialog.Filter = @"id = " + activeDocumentInfoContainer.Connection.Jobs.Selected.ID;
                    editDialog.Show();
                }
            }
            catch (System.Exception exception)
            {
                ModuleExceptionHandler.HandleExceptionAsync(exception);
            }
        }

        /// <summary>
        /// Orders job states by ascending ID and puts null states last. IDs 3 and 7 give a negative
        /// result, and (null, state) gives 1.
        /// </summary>
        private sealed class JobStateComparer : IComparer<JobState>
        {
            public int Compare(JobState x, JobState y)
            {
                if (x == null)
                {
                    return y == null ? 0 : 1;
                }
                return y == null ? -1 : x.ID.CompareTo(y.ID);
            }
        }

        /// <summary>
        /// Per-document state for the job bar. It holds the displayed item list (state checkboxes,
        /// job containers, a separator and optional trailing items), the states currently hidden,
        /// an index from job ID to all of that job's containers, and the set of state-less
        /// containers that form the "other" section.
        /// </summary>
        private class DocumentInfoContainer
        {
            private readonly Document document;
            private readonly Style checkBoxStyle;
            private readonly ObservableCollection<object> items;
            /// <summary>
            /// Raised after a checkbox changes ActiveFilters. The control handles it only for the
            /// active container.
            /// </summary>
            public event EventHandler<EventArgs> FilterChanged;
            internal ObservableCollection<object> Items
            {
                get { return items; }
            }
            /// <summary>
            /// Holds the states whose checkbox is unchecked, so it lists the hidden states, not the
            /// shown ones.
            /// </summary>
            private readonly IList<JobState> activeFilters = new List<JobState>();
            /// <summary>
            /// A job can have several containers, one per open workflow topic, so each job ID maps
            /// to a list.
            /// </summary>
            private readonly MultiHashMap<long, JobContainer, List<JobContainer>> jobToJobContainers = new MultiHashMap<long, JobContainer, List<JobContainer>>(ContainerManipulators.ListManipulator<JobContainer>.Instance);
            /// <summary>
            /// Containers created with a null state by AddJobToOtherSection. They let a selected
            /// job stay visible when none of its normal containers passes the filter.
            /// </summary>
            private readonly Autodesk.Map.IM.Collections.Generic.HashSet<JobContainer> otherJobs = new Autodesk.Map.IM.Collections.Generic.HashSet<JobContainer>();

            public DocumentInfoContainer(Document document)
            {
                // A container without a document would fail on every Connection access, so null is
                // rejected here.
                if (document == null)
                {
                    throw new ArgumentNullException("document");
                }

                this.document = document;
                items = new ObservableCollection<object>();
            }

            /// <summary>
            /// The style is applied to every state checkbox that Initialize creates.
            /// </summary>
            public DocumentInfoContainer(Document document, Style style)
                : this(document)
            {
                checkBoxStyle = style;
            }

            /// <summary>
            /// Empties filters, items and the ID index; otherJobs is not touched here.
            /// </summary>
            public void Clear()
            {
                activeFilters.Clear();
                Items.Clear();
                jobToJobContainers.Clear();
            }

            /// <summary>
            /// Rebuilds the list from the connection's current job states and jobs. When the
            /// connection is closed or jobs are disabled, the list stays empty and optionalItems is
            /// not added.
            /// </summary>
            public void Initialize(ICollection<object> optionalItems)
            {
                Clear();

                if (Connection.IsOpen && Connection.IsJobEnabled)
                {
                    foreach (var jobState in Connection.JobStates)
                    {
                        // States flagged for deletion get no checkbox and so can never be
                        // filtered.
                        if (!jobState.DeleteState)
                        {
                            // The per-document setting decides the initial check state. Unchecked
                            // states start out hidden by going into ActiveFilters.
                            var isActiveInJobBar = JobSettings.GetJobStateActiveInJobBar(Document, jobState);
                            if (!isActiveInJobBar)
                            {
                                ActiveFilters.Add(jobState);
                            }
                            var cb = new CheckBox
                            {
                                Content = jobState.Name,
                                IsChecked = isActiveInJobBar,
                                Tag = jobState,
                                Margin = new Thickness(3, 2, 3, 2),
                                Style = checkBoxStyle
                            };
                            // Handlers are attached after the initializer has set IsChecked, so
                            // building the checkbox does not fire AddFilter and write the setting
                            // back.
                            cb.Checked += AddFilter;
                            cb.Unchecked += RemoveFilter;
                            items.Add(cb);
                        }
                    }

                    foreach (var job in Connection.Jobs)
                    {
                        // First pass: jobs with a use state that is not a delete state. Jobs
                        // without a use state are left for the second pass.
                        if (job.UseState != null && !job.UseState.DeleteState)
                        {
                            AddJob(job);
                        }
                    }

                    // Second pass: jobs not in a final state and without a use state. AddJob(Job)
                    // expands each of them into one container per open workflow topic.
                    var jobs = Connection.Jobs.GetJobsNotInFinalState();
                    foreach (var job in jobs)
                    {
                        if (job.UseState == null)
                        {
                            AddJob(job);
                        }
                    }

                    // An invisible, zero-height separator. SortItems places Separator between the
                    // checkboxes and the job containers, so it marks that boundary without taking
                    // space.
                    var s = new Separator {Background = Brushes.Transparent, Margin = new Thickness(0), MaxHeight = 0};
                    items.Add(s);

                    foreach (var item in optionalItems)
                    {
                        items.Add(item);
                    }
                }
            }

            /// <summary>
            /// A checked box means the state should be shown. The state is removed from
            /// ActiveFilters, the choice is saved for the document, and listeners are notified.
            /// </summary>
            private void AddFilter(object sender, RoutedEventArgs e)
            {
                try
                {
                    var item = sender as CheckBox;
                    if (item != null && item.Tag != null)
                    {
                        var jobState = (JobState)item.Tag;
                        // The Contains guard makes a repeated Checked event a no-op, so the
                        // setting is saved and FilterChanged is raised only once per change.
                        if (ActiveFilters.Contains(jobState))
                        {
                            ActiveFilters.Remove(jobState);
                            JobSettings.SetJobStateActiveInJobBar(Document, jobState, true);
                            OnFilterChanged();
                        }
                    }
                }
                catch (System.Exception exception)
                {
                    ModuleExceptionHandler.HandleExceptionAsync(exception);
                }
            }

            /// <summary>
            /// Mirror of AddFilter: unchecking hides the state, saves false and raises
            /// FilterChanged, but only if the state was not already hidden.
            /// </summary>
            private void RemoveFilter(object sender, RoutedEventArgs e)
            {
                try
                {
                    var item = sender as CheckBox;
                    if (item != null && item.Tag != null)
                    {
                        var jobState = (JobState)item.Tag;
                        if (!ActiveFilters.Contains(jobState))
                        {
                            ActiveFilters.Add(jobState);
                            JobSettings.SetJobStateActiveInJobBar(Document, jobState, false);
                            OnFilterChanged();
                        }
                    }
                }
                catch (System.Exception exception)
                {
                    ModuleExceptionHandler.HandleExceptionAsync(exception);
                }
            }

            private void OnFilterChanged()
            {
                // With no subscriber, for instance after the container was dropped from the cache,
                // nothing is raised.
                if (FilterChanged != null)
                {
                    var args = new EventArgs();
                    FilterChanged(this, args);
                }
            }

            /// <summary>
            /// Jobs without a use state get one container per workflow topic whose current state is
            /// neither final nor delete, and only if the user can select the job and created it.
            /// Jobs with a use state get a single container under that state when the user can
            /// select them. A job with topics in states A (open), B (final) and C (open) yields
            /// containers for A and C.
            /// </summary>
            public void AddJob(Job job)
            {
                if (job.UseState == null)
                {
                    // add job for the workflow topics that are not in final state and not in delete state
                    // add one item per workflow topic
                    if (job.CanBeSelectedByCurrentUser && job.CreatedByCurrentUser)
                    {
                        foreach (var jobTopic in job.JobTopics)
                        {
                            var state = jobTopic.CurrentJobState;
                            if (!state.FinalState && !state.DeleteState)
                            {
                                var jobItem = new JobContainer(job, state);

                                // A container that Items already reports as contained is not added
                                // again.
                                if (!Items.Contains(jobItem))
                                {
                                    AddJob(jobItem);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // add job for the final state and is not in the delete state
                    if (job.CanBeSelectedByCurrentUser)
                    {
                        var jobItem = new JobContainer(job, job.UseState);
                        AddJob(jobItem);
                    }
                }
            }

            /// <summary>
            /// Adds a container with a null state for a job that has no visible container. It is
            /// tracked in otherJobs so it can be removed again.
            /// </summary>
            public JobContainer AddJobToOtherSection(Job job)
            {
                var jobContainer = new JobContainer(job, null);
                AddJob(jobContainer);
                return jobContainer;
            }

            /// <summary>
            /// The only place items are inserted into Items. Every container is also indexed by job
            /// ID, and state-less ones go into otherJobs, so RemoveJob can find them all later.
            /// </summary>
            private void AddJob(JobContainer jobContainer)
            {
                Items.Add(jobContainer);
                jobToJobContainers.AddValue(jobContainer.Job.ID, jobContainer);
                if (jobContainer.JobState == null)
                {
                    otherJobs.Add(jobContainer);
                }
            }

            /// <summary>
            /// Removes every container of the job, including any in the "other" section, and then
            /// adds containers again from the job's current state and topics.
            /// </summary>
            public void UpdateJob(Job job)
            {
                RemoveJob(job);
                AddJob(job);
            }

            public void RemoveJobFromOtherSection(JobContainer jobContainer)
            {
                // Containers not in the "other" section are ignored, so a job's normal containers
                // are never removed here.
                if (otherJobs.Contains(jobContainer))
                {
                    Items.Remove(jobContainer);
                    otherJobs.Remove(jobContainer);
                    jobToJobContainers.RemoveValue(jobContainer.Job.ID, jobContainer);
                }
            }

            public void RemoveJob(Job job)
            {
                ICollection<JobContainer> existingContainers;
                // Every container of the job is removed from the list and from otherJobs, and then
                // the whole ID entry is removed.
                if (jobToJobContainers.TryGetValue(job.ID, out existingContainers))
                {
                    foreach (var jobContainer in existingContainers)
                    {
                        Items.Remove(jobContainer);
                        otherJobs.Remove(jobContainer);
                    }

                    jobToJobContainers.Remove(job.ID);
                }
            }

            public Document Document
            {
                get { return document; }
            }

            public TBConnection Connection
            {
                get { return Document.Connection; }
            }

            public Dialog EditDialog
            {
                get
                {
                    // The dialog is looked up by name on each access, not cached.
                    return Document.Dialogs.Item("TB_JOB");
                }
            }

            public IList<JobState> ActiveFilters
            {
                get { return activeFilters; }
            }

            public MultiHashMap<long, JobContainer, List<JobContainer>> JobToJobContainers
            {
                get { return jobToJobContainers; }
            }

            public Autodesk.Map.IM.Collections.Generic.HashSet<JobContainer> OtherJobs
            {
                // Returns otherJobs.Clone() rather than the field.
                // documentInfoContainer_FilterChanged loops over the result while
                // RemoveJobFromOtherSection removes from otherJobs.
                get { return otherJobs.Clone(); }
            }
        }

        /// <summary>
        /// Sort order for the view. Items are ordered by type group, highest group first:
        /// checkboxes, separator, job containers, menu items, then any other type. Within a group,
        /// jobs sort by state ID with null states last, then jobs with a use state before topic
        /// jobs, then by ordinal name. Checkboxes sort by the ID of their tagged state.
        /// </summary>
        public class SortItems : IComparer
        {
            public int Compare(object x, object y)
            {
                // A larger type order sorts first: a CheckBox (4) before a JobContainer (2) gives
                // -1.
                if (GetTypeOrder(x.GetType()) > GetTypeOrder(y.GetType()))
                    return -1;

                if (GetTypeOrder(x.GetType()) < GetTypeOrder(y.GetType()))
                    return 1;

                // Exact type checks are used, so subclasses of these types fall into group 0 and
                // are compared as equal.
                if (x.GetType() == typeof(JobContainer) && y.GetType() == typeof(JobContainer))
                {
                    var jobContainer1 = (JobContainer)x;
                    var jobContainer2 = (JobContainer)y;

                    var comparer = new JobStateComparer();
                    var result = comparer.Compare(jobContainer1.JobState, jobContainer2.JobState);
                    if (result == 0)
                    {
                        // For equal states, a job with a use state comes before a job that appears
                        // through its workflow topics.
                        if (jobContainer1.Job.UseState != null && jobContainer2.Job.UseState == null)
                        {
                            return -1;
                        }
                        if (jobContainer1.Job.UseState == null && jobContainer2.Job.UseState != null)
                        {
                            return 1;
                        }

                        // Ordinal comparison is case-sensitive, so "Zeta" sorts before "alpha".
                        return string.Compare(jobContainer1.Name, jobContainer2.Name, StringComparison.Ordinal);
                    }
                    return result;
                }

                if (x.GetType() == typeof(CheckBox) && y.GetType() == typeof(CheckBox))
                {
                    var checkBox1 = (CheckBox)x;
                    var checkBox2 = (CheckBox)y;

                    var jobState1 = checkBox1.Tag as JobState;

                    var jobState2 = checkBox2.Tag as JobState;

                    // Every checkbox built by Initialize has a JobState tag, so this branch orders
                    // all state checkboxes by state ID.
                    if (jobState1 != null && jobState2 != null)
                    {
                        var comparer = new JobStateComparer();
                        return comparer.Compare(jobState1, jobState2);
                    }

                    var content1 = checkBox1.Content as string;

                    var content2 = checkBox2.Content as string;

                    // With a null first content the method falls through and returns 0.
                    if (content1 != null)
                    {
                        return string.Compare(content1, content2, StringComparison.Ordinal);
                    }
                }
                return 0;
            }

            /// <summary>
            /// Gives the group rank used by Compare. A type not listed here returns 0 and sorts
            /// after every listed type.
            /// </summary>
            private static int GetTypeOrder(Type type)
            {
                if (type == typeof(CheckBox))
                    return 4;

                if (type == typeof(Separator))
                    return 3;

                if (type == typeof(JobContainer))
                    return 2;

                if (type == typeof(MenuItem))
                    return 1;


                return 0;
            }
        }

        public bool IsActiveConnection(TBConnection connection)
        {
            // Returns false while no document is active, so connection events arriving then skip
            // every selection update.
            return activeDocumentInfoContainer != null && activeDocumentInfoContainer.Document.Connection == connection;
        }

        /// <summary>
        /// Runs after a state checkbox changes. It refreshes the filter, drops "other" containers
        /// whose job now has a visible normal container, and selects the connection's job again.
        /// </summary>
        private void documentInfoContainer_FilterChanged(object sender, EventArgs e)
        {
            if (sender == activeDocumentInfoContainer)
            {
                // Refresh runs the Contains filter again over every item, so the newly hidden or
                // shown states take effect.
                MyView.Refresh();

                var otherJobs = activeDocumentInfoContainer.OtherJobs;
                foreach (var otherJob in otherJobs)
                {
                    ICollection<JobContainer> jobContainers;
                    if (activeDocumentInfoContainer.JobToJobContainers.TryGetValue(otherJob.Job.ID, out jobContainers))
                    {
                        foreach (var jobContainer in jobContainers)
                        {
                            // ReferenceEquals skips the "other" container itself. That container
                            // is removed only when another container of the same job passes the
                            // filter.
                            if (!ReferenceEquals(otherJob, jobContainer) && MyView.Contains(jobContainer))
                            {
                                activeDocumentInfoContainer.RemoveJobFromOtherSection(otherJob);
                                break;
                            }
                        }
                    }
                }

                // If the selected job has just been hidden, this step adds it back to the "other"
                // section.
                SelectJobInComboBox(activeDocumentInfoContainer.Connection.Jobs.Selected);
            }
        }

        public bool Contains(object item)
        {
            var jobContainer = item as JobContainer;
            // Containers in the "other" section have a null state and stay visible unless
            // ActiveFilters contains null. Items that are not job containers are always shown.
            if (jobContainer != null && activeDocumentInfoContainer != null && activeDocumentInfoContainer.ActiveFilters.Contains(jobContainer.JobState))
            {
                return false;
            }

            return true;
        }

        #region UI-Service event handlers

        private void application_WorkspaceClosed(object sender, EventArgs e)
        {
            try
            {
                CloseActiveWorkspace();
            }
            catch (System.Exception exception)
            {
                ModuleExceptionHandler.HandleExceptionAsync(exception);
            }
        }

        private void application_WorkspaceOpenedOrRefreshed(object sender, EventArgs e)
        {
            try
            {
                LoadActiveWorkspace();
            }
            catch (System.Exception exception)
            {
                ModuleExceptionHandler.HandleExceptionAsync(exception);
            }
        }

        private void doc_Activated(object sender, EventArgs e)
        {
            // The service's ActiveDocumentChanged event carries the document as its inner sender.
            var doc = (Document)sender;
            ActivateDocument(doc);
        }

        private void doc_DeActivated(object sender, EventArgs e)
        {
            try
            {
                var doc = (Document)sender;

                // Deactivating a document that is not the active one is ignored.
                if (activeDocumentInfoContainer != null && activeDocumentInfoContainer.Document == doc)
                {
                    // this would change immediately to document, which will be activated to avoid to many UI changes
                    activeDocumentInfoContainer = null;
                    ClearAndDisableControl();
                }
            }
            catch (System.Exception exception)
            {
                ModuleExceptionHandler.HandleExceptionAsync(exception);
            }
        }


        #endregion


        #region Connection event handlers

        private void connection_MetaTablesCleared(object sender, EventArgs e)
        {
            // Events can arrive on another thread. The handler queues itself on the UI thread with
            // the same arguments and returns, and the queued call then passes this check.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new GenericDelegate<object, EventArgs>(connection_MetaTablesCleared), new object[] { sender, e });
                return;
            }

            try
            {
                var connection = sender as TBConnection;

                DocumentInfoContainer documentInfoContainer;
                // The cached container is dropped, so the next activation rebuilds it from the
                // cleared meta tables instead of showing old states.
                if (connectionToDocumentInfo.TryGetValue(connection, out documentInfoContainer))
                {
                    documentInfoContainer.FilterChanged -= documentInfoContainer_FilterChanged;
                }

                connectionToDocumentInfo.Remove(connection);
                if (IsActiveConnection(connection))
                {
                    // Only the active connection clears the combo; other cached connections are
                    // simply forgotten.
                    ClearAndDisableControl();
                }
            }
            catch (System.Exception exception)
            {
                ModuleExceptionHandler.HandleExceptionAsync(exception);
            }
        }

        private void connection_MetaTablesLoaded(object sender, EventArgs e)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new GenericDelegate<object, EventArgs>(connection_MetaTablesLoaded), new object[] { sender, e });
                return;
            }

            try
            {
                var connection = sender as TBConnection;

                DocumentInfoContainer documentInfoContainer;
                // The old container is dropped so the reloaded job states produce fresh
                // checkboxes.
                if (connectionToDocumentInfo.TryGetValue(connection, out documentInfoContainer))
                {
                    documentInfoContainer.FilterChanged -= documentInfoContainer_FilterChanged;

                    connectionToDocumentInfo.Remove(connection);
                }

                // activeDocumentInfoContainer still points at the removed container, so
                // IsActiveConnection still recognizes the connection and the active document is
                // rebuilt and shown again.
                if (IsActiveConnection(connection) && uiServices.ActiveDocument != null)
                {
                    ActivateDocument(uiServices.ActiveDocument);
                }
            }
            catch (System.Exception exception)
            {
                ModuleExceptionHandler.HandleExceptionAsync(exception);
            }
        }

        private void connection_JobSelected(object sender, Events.JobEventArgs e)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new GenericDelegate<object, Events.JobEventArgs>(connection_JobSelected), new object[] { sender, e });
                return;
            }

            try
            {
                var connection = sender as TBConnection;
                if (IsActiveConnection(connection))
                {
                    // Follows a selection made elsewhere, for example by another control on the
                    // same connection.
                    SelectJobInComboBox(connection.Jobs.Selected);
                }
            }
            catch (System.Exception exception)
            {
                ModuleExceptionHandler.HandleExceptionAsync(exception);
            }
        }

        private void connection_JobStateChanged(object sender, Events.JobStateEventArgs e)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new GenericDelegate<object, Events.JobStateEventArgs>(connection_JobStateChanged), new object[] { sender, e });
                return;
            }

            var connection = sender as TBConnection;
            try
            {
                // Write-back is suspended only when the changed connection is the active one,
                // because only then does the combo change. The finally block always clears the
                // flag.
                updateSelectionToConnectionSuspended = IsActiveConnection(connection);

                DocumentInfoContainer documentInfoContainer;
                if (connectionToDocumentInfo.TryGetValue(connection, out documentInfoContainer))
                {
                    // A state change can move the job to another state group or change its open
                    // topics, so all of its containers are rebuilt.
                    documentInfoContainer.UpdateJob(e.Job);
                }

                if (IsActiveConnection(connection))
                {
                    SelectJobInComboBox(connection.Jobs.Selected);
                }
            }
            catch (System.Exception exception)
            {
                ModuleExceptionHandler.HandleExceptionAsync(exception);
            }
            finally
            {
                updateSelectionToConnectionSuspended = false;
            }
        }

        private void JobTopics_JobTopicStateChanged(object sender, Events.JobTopicStateEventArgs e)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new GenericDelegate<object, Events.JobTopicStateEventArgs>(JobTopics_JobTopicStateChanged), new object[] { sender, e });
                return;
            }

            try
            {
                // Only events whose TopicsJobEventFired is false and that carry a topic with a job
                // are handled.
                if (e.TopicsJobEventFired == false && e.JobTopic != null && e.JobTopic.Job != null)
                {
                    var connection = e.Connection;
                    try
                    {
                        updateSelectionToConnectionSuspended = IsActiveConnection(connection);

                        DocumentInfoContainer documentInfoContainer;
                        if (connectionToDocumentInfo.TryGetValue(connection, out documentInfoContainer))
                        {
                            // The job behind the topic is rebuilt, which adds or removes its
                            // per-topic containers.
                            documentInfoContainer.UpdateJob(e.JobTopic.Job);
                        }

                        if (IsActiveConnection(connection))
                        {
                            SelectJobInComboBox(connection.Jobs.Selected);
                        }
                    }
                    finally
                    {
                        updateSelectionToConnectionSuspended = false;
                    }
                }
            }
            catch (System.Exception exception)
            {
                ModuleExceptionHandler.HandleExceptionAsync(exception);
            }
        }

        private void connection_JobAdded(object sender, Events.JobEventArgs e)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new GenericDelegate<object, Events.JobEventArgs>(connection_JobAdded), new object[] { sender, e });
                return;
            }

            try
            {
                var connection = sender as TBConnection;

                DocumentInfoContainer documentInfoContainer;
                if (connectionToDocumentInfo.TryGetValue(connection, out documentInfoContainer))
                {
                    // New jobs are added to the cached container only; a connection without a
                    // cached container gets the job when it is built later.
                    documentInfoContainer.AddJob(e.Job);
                }

                if (IsActiveConnection(connection))
                {
                    SelectJobInComboBox(connection.Jobs.Selected);
                }
            }
            catch (System.Exception exception)
            {
                ModuleExceptionHandler.HandleExceptionAsync(exception);
            }
        }

        private void connection_JobUpdated(object sender, Events.JobEventArgs e)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new GenericDelegate<object, Events.JobEventArgs>(connection_JobUpdated), new object[] { sender, e });
                return;
            }

            var connection = sender as TBConnection;
            try
            {
                // Same suspension pattern as connection_JobStateChanged, cleared again in finally.
                updateSelectionToConnectionSuspended = IsActiveConnection(connection);

                DocumentInfoContainer documentInfoContainer;
                if (connectionToDocumentInfo.TryGetValue(connection, out documentInfoContainer))
                {
                    documentInfoContainer.UpdateJob(e.Job);
                }

                if (IsActiveConnection(connection))
                {
                    SelectJobInComboBox(documentInfoContainer.Connection.Jobs.Selected);
                }
            }
            catch (System.Exception exception)
            {
                ModuleExceptionHandler.HandleExceptionAsync(exception);
            }
            finally
            {
                updateSelectionToConnectionSuspended = false;
            }
        }

        private void connection_JobDeleted(object sender, Events.JobEventArgs e)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new GenericDelegate<object, Events.JobEventArgs>(connection_JobDeleted), new object[] { sender, e });
                return;
            }

            try
            {
                var connection = sender as TBConnection;

                DocumentInfoContainer documentInfoContainer;
                if (connectionToDocumentInfo.TryGetValue(connection, out documentInfoContainer))
                {
                    // All containers of the deleted job are removed, including one in the "other"
                    // section.
                    documentInfoContainer.RemoveJob(e.Job);
                }

                if (IsActiveConnection(connection))
                {
                    // After a deletion the connection may have no selected job left; the user is
                    // then shown an error instead of a selection.
                    var job = documentInfoContainer.Document.Connection.Jobs.Selected;
                    if (job != null)
                    {
                        SelectJobInComboBox(job);
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.ErrJobNull, ProductInfo.CurrentProductName, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
            catch (System.Exception exception)
            {
                ModuleExceptionHandler.HandleExceptionAsync(exception);
            }
        }

        #endregion

        #region document methods

        /// <summary>
        /// Shows the job bar for a document. The connection's container is built and cached on
        /// first use with the filterWithFormItem menu item as its trailing entry, made active, and
        /// the connection's selected job is selected in the combo.
        /// </summary>
        private void ActivateDocument(Document document)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new GenericDelegate<Document>(ActivateDocument), document);
                return;
            }

            try
            {
                // Set for the whole method: swapping Items and setting the selection must not call
                // SetSelectedJob; finally resets it.
                updateSelectionToConnectionSuspended = true;

                DocumentInfoContainer documentInfoContainer;
                if (!connectionToDocumentInfo.TryGetValue(document.Connection, out documentInfoContainer))
                {
                    var item = Resources["filterWithFormItem"] as MenuItem;
                    documentInfoContainer = new DocumentInfoContainer(document, Resources["AcMapCheckBoxStyle"] as Style);
                    documentInfoContainer.Initialize(new List<object> { item });

                    // Subscribed once per new container; every path that removes a container from
                    // the cache unsubscribes it.
                    documentInfoContainer.FilterChanged += documentInfoContainer_FilterChanged;

                    connectionToDocumentInfo.Add(document.Connection, documentInfoContainer);
                }

                activeDocumentInfoContainer = documentInfoContainer;
                // The Items setter points MyView at this container's collection and sets up
                // sorting, grouping and filtering.
                Items = documentInfoContainer.Items;
                IsEnabled = documentInfoContainer.Connection.IsJobEnabled;
                // With jobs disabled the control stays disabled and no job is selected.
                if (!documentInfoContainer.Connection.IsJobEnabled)
                {
                    return;
                }

                var job = documentInfoContainer.Document.Connection.Jobs.Selected;
                if (job == null)
                {
                    // When the connection has no selected job, Jobs[1] is taken and made the
                    // connection's selection before the combo shows it.
                    job = documentInfoContainer.Document.Connection.Jobs[1];
                    documentInfoContainer.Document.Connection.Jobs.Selected = job;
                }

                SelectJobInComboBox(job);
            }
            catch (System.Exception exception)
            {
                ModuleExceptionHandler.HandleExceptionAsync(exception);
            }
            finally
            {
                updateSelectionToConnectionSuspended = false;
            }
        }

        #endregion

        #region private workspace methods

        private void LoadActiveWorkspace()
        {
            // Every cached container is unsubscribed and dropped, so a workspace that is opened or
            // refreshed rebuilds its containers from scratch.
            foreach (var documentInfoContainer in connectionToDocumentInfo.Values)
            {
                documentInfoContainer.FilterChanged -= documentInfoContainer_FilterChanged;
            }
            connectionToDocumentInfo.Clear();

            if (uiServices.ActiveDocument != null)
            {
                ActivateDocument(uiServices.ActiveDocument);
            }
            else
            {
                // Without an active document there is nothing to list, so the control is only
                // disabled.
                IsEnabled = false;
            }
        }

        private void CloseActiveWorkspace()
        {
            foreach (var documentInfoContainer in connectionToDocumentInfo.Values)
            {
                documentInfoContainer.FilterChanged -= documentInfoContainer_FilterChanged;
            }
            connectionToDocumentInfo.Clear();
            // Cleared so that IsActiveConnection returns false for events that arrive after
            // closing.
            activeDocumentInfoContainer = null;
            ClearAndDisableControl();
        }

        #endregion

        #region common methods

        /// <summary>
        /// Moves the combo to a container of the given job, using the first of its containers that
        /// passes the view filter. If none does, it adds one to the "other" section so the selected
        /// job is always listed.
        /// </summary>
        private void SelectJobInComboBox(Job selectedJob)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new GenericDelegate<Job>(SelectJobInComboBox), selectedJob);
                return;
            }

            // A null job leaves the current selection as it is.
            if (selectedJob == null)
            {
                return;
            }

            if (!ReferenceEquals(selectedJob, MyView.CurrentItem))
            {
                JobContainer otherJobContainer = null;

                ICollection<JobContainer> jobContainers;
                if (activeDocumentInfoContainer.JobToJobContainers.TryGetValue(selectedJob.ID, out jobContainers))
                {
                    foreach (var jobContainer in jobContainers)
                    {
                        if (MyView.Contains(jobContainer))
                        {
                            otherJobContainer = jobContainer;
                            break;
                        }
                    }
                }

                // Reached when the job has no containers or all of them are hidden by unchecked
                // states.
                if (otherJobContainer == null)
                {
                    otherJobContainer = activeDocumentInfoContainer.AddJobToOtherSection(selectedJob);
                }

                // Setting SelectedItem only when it differs avoids a SelectionChanged event for a
                // selection that is already in place.
                if (!otherJobContainer.Equals(ComboBox.SelectedItem))
                {
                    ComboBox.SelectedItem = otherJobContainer;
                }
            }
        }

        private void ClearAndDisableControl()
        {
            // Can be reached from event handlers on other threads, so it queues itself on the UI
            // thread like the other handlers.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new GenericDelegate(ClearAndDisableControl));
                return;
            }

            // The Items setter only sets up the view for non-null values, so this step clears the
            // field and the control is then disabled.
            Items = null;
            IsEnabled = false;
        }

        #endregion
    }
}
