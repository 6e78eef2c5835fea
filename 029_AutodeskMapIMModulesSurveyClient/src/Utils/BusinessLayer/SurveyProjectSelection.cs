/*
 * Keeps a cascading selection of project group, project and calculation project for data binding,
 * starting from groups loaded over a database connection. Each selection setter accepts null or a
 * member of the current parent collection. It then raises change notification and swaps in the
 * chosen item's children as the next collection. Each collection setter sorts by Name through the
 * default collection view and clears the selection at its level. A change high up therefore
 * empties every level below. Reload restarts the chain from freshly loaded groups.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Data;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.API.Util;
using Autodesk.Map.IM.Tools.DataValidation;

namespace Autodesk.Map.IM.Modules.Survey.Client.Utils.BusinessLayer
{
    public class SurveyProjectSelection : ValidationBaseNotify
    {
        /// <summary>
        /// Creates a new instance and loads all project groups from the provided database connection
        /// </summary>
        /// <param name="connection">The database connection that contains the data to load</param>
        public SurveyProjectSelection(TBConnection connection)
        {
            this.connection = connection;
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }
            // Going through the private setter sorts the groups and raises the notification. Its
            // trailing reset of SurveyProjectGroup returns early here because nothing is selected
            // yet.
            SurveyProjectGroups = new SurveyProjectGroups(connection);
        }

        private readonly TBConnection connection;

        /// <summary>
        /// Holds all project groups
        /// </summary>
        private SurveyProjectGroups surProjectGroups;

        /// <summary>
        /// Holds the projects of the selected project group
        /// </summary>
        private SurveyProjects surProjects;

        /// <summary>
        /// Holds the calculation projects of the selected project
        /// </summary>
        private SurveyCalculationProjects surCalculationProjects;

        /// <summary>
        /// Gets all project groups that are stored in the project group table
        /// </summary>
        public SurveyProjectGroups SurveyProjectGroups
        {
            get { return surProjectGroups; }
            private set
            {
                // Returns without side effects when the value Equals the current collection or
                // both are null. Reassigning the same collection therefore neither re-raises
                // notification nor wipes the selection below.
                if ((object.ReferenceEquals(value, null) == false && value.Equals(surProjectGroups)) ||
                    (object.ReferenceEquals(value, null) && object.ReferenceEquals(surProjectGroups, null)))
                {
                    return;
                }
                surProjectGroups = value;
                // Sorting before the notification means bindings that react to it already see the
                // collection in Name order.
                SortCollection(surProjectGroups);
                NotifyPropertyChanged("SurveyProjectGroups");
                // Starts the downward reset: a null group nulls SurveyProjects, which clears
                // SurveyProject, which nulls SurveyCalculationProjects, which clears
                // SurveyCalculationProject.
                SurveyProjectGroup = null;
            }
        }

        /// <summary>
        /// Gets all projects
        /// </summary>
        public SurveyProjects SurveyProjects
        {
            get { return surProjects; }
            private set
            {
                if ((object.ReferenceEquals(value, null) == false && value.Equals(surProjects)) ||
                    (object.ReferenceEquals(value, null) && object.ReferenceEquals(surProjects, null)))
                {
                    return;
                }
                surProjects = value;
                SortCollection(surProjects);
                NotifyPropertyChanged("SurveyProjects");
                // Clears the project, which in turn nulls the calculation projects and their
                // selection.
                SurveyProject = null;
            }
        }

        /// <summary>
        /// Gets all calculation projects
        /// </summary>
        public SurveyCalculationProjects SurveyCalculationProjects
        {
            get { return surCalculationProjects; }
            private set
            {
                if ((object.ReferenceEquals(value, null) == false && value.Equals(surCalculationProjects)) ||
                    (object.ReferenceEquals(value, null) && object.ReferenceEquals(surCalculationProjects, null)))
                {
                    return;
                }
                surCalculationProjects = value;
                SortCollection(surCalculationProjects);
                NotifyPropertyChanged("SurveyCalculationProjects");
                // Clearing the calculation project also resets the cache of the one that was
                // selected.
                SurveyCalculationProject = null;
            }
        }

        /// <summary>
        /// The currently selected project group
        /// </summary>
        private SurveyProjectGroup surProjectGroup;

        /// <summary>
        /// The currently selected survey project
        /// </summary>
        private SurveyProject surProject;

        /// <summary>
        /// The currently selected calculation project
        /// </summary>
        private SurveyCalculationProject surCalculationProject;

        /// <summary>
        /// Gets the selected project group
        /// </summary>
        public SurveyProjectGroup SurveyProjectGroup
        {
            get { return surProjectGroup; }
            set
            {
                if ((object.ReferenceEquals(value, null) == false && value.Equals(surProjectGroup)) ||
                    (object.ReferenceEquals(value, null) && object.ReferenceEquals(surProjectGroup, null)))
                {
                    return;
                }

                // Null is always accepted as a way to clear the selection; a non-null group must
                // come from the loaded groups.
                if (object.ReferenceEquals(value, null) == false)
                {
                    if (surProjectGroups == null)
                    {
                        throw new ArgumentException(string.Format(Properties.Resources.ExceptionMsgItIsNotAllowedToSetAItemNoParentCollectionIsAvailable, "SurveyProjectGroup", "SurveyProjectGroups"));
                    }

                    // A group that Contains does not find in SurveyProjectGroups is rejected with
                    // ArgumentException before any state changes.
                    if (!surProjectGroups.Contains(value))
                    {
                        throw new ArgumentException(string.Format(Properties.Resources.ExceptionMsgWrongItemOnlyItemsFromParentCollectionAreAllowed, "SurveyProjectGroup", "SurveyProjectGroups"));
                    }
                }

                // The field is set and notified before the child list is swapped, so listeners see
                // the new group first and the project list change afterwards.
                surProjectGroup = value;
                NotifyPropertyChanged("SurveyProjectGroup");
                if (surProjectGroup != null)
                {
                    SurveyProjects = surProjectGroup.Projects;
                }
                else
                {
                    SurveyProjects = null;
                }
            }
        }

        /// <summary>
        /// Gets the selected project
        /// </summary>
        public SurveyProject SurveyProject
        {
            get { return surProject; }
            set
            {
                if ((object.ReferenceEquals(value, null) == false && value.Equals(surProject)) ||
                    (object.ReferenceEquals(value, null) && object.ReferenceEquals(surProject, null)))
                {
                    return;
                }

                if (object.ReferenceEquals(value, null) == false)
                {
                    // SurveyProjects is null whenever no group is selected, so a project can only
                    // be chosen after a group.
                    if (SurveyProjects == null)
                    {
                        throw new ArgumentException(string.Format(Properties.Resources.ExceptionMsgItIsNotAllowedToSetAItemNoParentItemIsSet, "SurveyProject", "SurveyProjectGroup"));
                    }

                    if (!SurveyProjects.Contains(value))
                    {
                        throw new ArgumentException(string.Format(Properties.Resources.ExceptionMsgWrongItemOnlyItemsFromParentCollectionAreAllowed, "SurveyProject", "SurveyProjects"));
                    }
                }

                surProject = value;
                NotifyPropertyChanged("SurveyProject");
                if (surProject != null)
                {
                    SurveyCalculationProjects = surProject.CalculationProjects;
                }
                else
                {
                    SurveyCalculationProjects = null;
                }
            }
        }

        /// <summary>
        /// Gets the selected calculation project
        /// </summary>
        public SurveyCalculationProject SurveyCalculationProject
        {
            get { return surCalculationProject; }
            set
            {
                if ((object.ReferenceEquals(value, null) == false && value.Equals(surCalculationProject)) ||
                    (object.ReferenceEquals(value, null) && object.ReferenceEquals(surCalculationProject, null)))
                {
                    return;
                }

                // The outgoing calculation project's cache is reset before the checks below. It
                // therefore happens when clearing with null too, and even when the new value is
                // then rejected.
                if (surCalculationProject != null)
                {
                    surCalculationProject.ResetCache();
                }

                // A non-null value must be in the current SurveyCalculationProjects, which exists
                // only while a project is selected.
                if (object.ReferenceEquals(value, null) == false)
                {
                    if (SurveyCalculationProjects == null)
                    {
                        throw new ArgumentException(string.Format(Properties.Resources.ExceptionMsgItIsNotAllowedToSetAItemNoParentItemIsSet, "SurveyProject", "SurveyProjectGroup"));
                    }

                    if (!SurveyCalculationProjects.Contains(value))
                    {
                        throw new ArgumentException(string.Format(Properties.Resources.ExceptionMsgWrongItemOnlyItemsFromParentCollectionAreAllowed, "SurveyProject", "SurveyProjects"));
                    }
                }

                surCalculationProject = value;
                NotifyPropertyChanged("SurveyCalculationProject");
            }
        }

        /// <summary>
        /// One shared Name-ascending sort. SortDescription is a value type, so the Contains check
        /// in SortCollection compares by property name and direction.
        /// </summary>
        private static readonly SortDescription sortDescr = new SortDescription("Name", ListSortDirection.Ascending);

        /// <summary>
        /// Sorts through WPF's default view rather than the collection itself. Controls bound to
        /// the default view show Name order while the underlying order stays as loaded.
        /// </summary>
        private static void SortCollection(ICollection col)
        {
            if (col == null)
            {
                return;
            }

            // GetDefaultView returns the same view for the same collection instance, so a sort
            // added once persists when that instance is shown again.
            ICollectionView cv = CollectionViewSource.GetDefaultView(col);
            if (cv == null)
            {
                return;
            }

            // Skips adding when the view already has this sort, so showing a collection again does
            // not stack duplicate sort descriptions.
            if (cv.SortDescriptions.Contains(sortDescr))
            {
                return;
            }

            cv.SortDescriptions.Add(sortDescr);
        }

        /// <summary>
        /// Reloads the project groups and clears the selection
        /// </summary>
        public void Reload()
        {
            // The new group collection goes through the setter. Unless it compares Equal to the
            // current one, the setter sorts it and clears every selection level below.
            SurveyProjectGroups = new SurveyProjectGroups(connection);
        }
    }
}
