using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Autodesk.Map.IM.CIP.Waypoints;
using Autodesk.Map.IM.Display.ResourceManager;
using Autodesk.Map.IM.Display.Settings;

namespace Autodesk.Map.IM.Display.DisplayModelManagement
{
    /// <summary>
    /// Repository bound to one root folder; two repositories are equal when their root paths match
    /// after separator normalisation and ignoring case, and the hash code follows the same rule.
    /// </summary>
    internal class DisplayModelRepository : IDisplayModelRepository, IEquatable<IDisplayModelRepository>
    {
        public DisplayModelRepository(DirectoryInfo repositoryDirectory, ISettings settings)
        {
            this.repositoryDirectory = repositoryDirectory;
            this.settings = settings;
            resourceService = new ResourceService(repositoryDirectory.FullName);
            // Records the constructing thread's id in a static field, so the most recently
            // constructed repository decides which thread IsMainThread treats as the main one for
            // all instances.
            mainThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        /// <summary>
        /// Repository root directory - any Display Model loaded from this Repository can only deal with resources
        /// stored below this directory. There may also be session-specific directories below the repository root
        ///</summary>
        public DirectoryInfo RepositoryDirectory
        {
            get
            {
                return repositoryDirectory;
            }
            set
            {
                // Paths are compared exactly here, so a change in case or separators alone still
                // counts as a change, moves the resource service and fires
                // RepositoryDirectoryChanged.
                if (repositoryDirectory.FullName != value.FullName)
                {
                    // The resource service is repointed before the field changes and before
                    // subscribers are told, so handlers of RepositoryDirectoryChanged already see
                    // the new base path.
                    resourceService.RepositoryBasePath = value.FullName;

                    repositoryDirectory = value;
                    FireRepositoryDirectoryChanged();
                }
            }
        }

        #region IDisplayModelRepository Members

        public IResourceService ResourceService
        {
            get
            {
                return resourceService;
            }
        }

        /// <summary>
        /// Load Display Model into memory from XML file
        /// </summary>
        /// <param name="fileResourceId">Display Model File used to load XML</param>
        /// <returns>Display Model in memory</returns>        
        public IDisplayModel Load(string fileResourceId)
        {
            // Fires before any work; a handler that sets Cancel makes this throw
            // OperationCanceledException and nothing is loaded or timed.
            OnLoading(fileResourceId);

            DisplayModel displayModel = null;

            var stopwatch = new Stopwatch();
            stopwatch.Start();

            // A full file path is turned into a resource id relative to this repository, so the
            // Loaded event reports the converted id rather than the caller's path.
            if (ResourceManager.ResourceService.IsAbsolutePath(fileResourceId))
            {
                fileResourceId = ResourceManager.ResourceService.GetResourceIdForDisplayModelFileName(fileResourceId, RepositoryDirectory.FullName);
            }

            displayModel = new DisplayModel(settings);
            displayModel.Load(this, fileResourceId);

            // Timing covers only conversion and the model's own load; counting maps and layers
            // happens after the stopwatch stops.
            stopwatch.Stop();
            int mapNumber = displayModel.Maps.Count;
            // Total layer count across every map; for example, two maps with 3 and 4 layers give
            // 7.
            int layerNumber = displayModel.Maps.Sum(displayModelMap => displayModelMap.Layers.Count);

            // Reports layer count, map count and elapsed seconds, in that order, for load
            // statistics.
            DisplayModelWP.SetWaypoint(layerNumber, mapNumber, stopwatch.Elapsed.TotalSeconds);

            OnLoaded(fileResourceId, displayModel);
            return displayModel;
        }

        /// <summary>
        /// SaveAs that Display Model to the specified File Resource Identifier - this will create a new Display Model File, and Map and Layers beneath it, even if they already exist.
        /// </summary>
        /// <param name="dm">Display Model to be saved</param>
        /// <param name="fileResourceId">File Resource Identifier</param>
        /// <param name="overwrite">True to overwrite existing Display Model, False to throw DisplayModelAlreadyExistsExceptionI  if a
        /// Display Model already exists with that name.</param>
        public void SaveAs(IDisplayModel dm, string fileResourceId, bool overwrite)
        {
            SaveAs(dm, fileResourceId, overwrite, true);
        }

        /// <summary>
        /// SaveAs that Display Model to the specified File Resource Identifier - this will create a new Display Model File, and Map and Layers beneath it, even if they already exist.
        /// </summary>
        /// <param name="dm">Display Model to be saved</param>
        /// <param name="fileResourceId">File Resource Identifier</param>
        /// <param name="overwrite">True to overwrite existing Display Model, False to throw DisplayModelAlreadyExistsExceptionI  if a
        /// Display Model already exists with that name.</param>
        /// <param name="clearResourceIdsFirst">Indicates if we need to clear any Display Model Resource IDs first.</param>
        public void SaveAs(IDisplayModel dm, string fileResourceId, bool overwrite, bool clearResourceIdsFirst)
        {
            if (dm == null)
                throw new ArgumentNullException("dm");

            if (fileResourceId == null)
                throw new ArgumentNullException("fileResourceId");

            // Clearing comes before the Saving event, so handlers already see the model with its
            // old ids removed; a cancelled save still leaves them cleared.
            if (clearResourceIdsFirst)
            {
                ClearDisplayModelResourceIdsForSaveAs(dm);
            }

            OnSaving(fileResourceId, dm);

            // Throws InvalidCastException for any IDisplayModel not of the concrete DisplayModel
            // type.
            var displayModel = (DisplayModel)dm;
            displayModel.SaveAs(this, fileResourceId, overwrite);
            OnSaved(fileResourceId, dm);
        }

        /// <summary>
        /// Save the Display Model to disk using the current File Resource Id
        /// </summary>
        /// <param name="dm">Display Model to be saved</param>
        public void Save(IDisplayModel dm)
        {
            if (dm == null)
                throw new ArgumentNullException("dm");

            // Both events use the model's ResourceId as it is at each moment, so the id passed to
            // Saved may differ from the one passed to Saving if the save changes it.
            OnSaving(dm.ResourceId, dm);

            var displayModel = (DisplayModel)dm;
            displayModel.Save(this);
            OnSaved(dm.ResourceId, dm);
        }

        /// <summary>
        /// Check the given Display Model File Resource to see whether it exists or not in the Repository Root
        /// </summary>
        /// <param name="fileResourceId">Display Model File Resource Identifier</param>
        /// <returns>True if exists false if not</returns>
        public bool Exists(string fileResourceId)
        {
            var ids = new DMResourceId(RepositoryDirectory.FullName, fileResourceId);
            return ResourceService.ResourceExists(ids.MgResourceIdentifier);
        }

        /// <summary>
        /// List the subidiary Maps and Layers which already exist in the Display Model Repository
        /// </summary>
        /// <param name="dm">Display Model to check</param>
        /// <returns>List of Resource Identifier Paths which already have files/map definitions stored in the Repository.</returns>
        public IList<string> ExistingSubElements(IDisplayModel dm)
        {
            if (dm == null)
                throw new ArgumentNullException("dm");

            IList<string> list = new List<string>();
            // Layers of a map are checked before the map itself, so each map's layer ids come
            // before its own id in the result; an empty model gives an empty list.
            foreach (IDisplayModelMap map in dm.Maps)
            {
                foreach (IDisplayModelMapLayer layer in map.Layers)
                {
                    // Exists throws DisplayModelException for a null or empty id, so a layer or
                    // map not yet given an id stops the whole listing.
                    if (Exists(layer.ResourceId))
                    {
                        list.Add(layer.ResourceId);
                    }
                }

                if (Exists(map.ResourceId))
                {
                    list.Add(map.ResourceId);
                }
            }

            return list;
        }

        /// <summary>
        /// The 'Copy' method will copy the Display Model from one resource to a new one
        /// </summary>
        /// <param name="sourceDm">Source Display Model</param>
        /// <param name="destinationFileResourceId">Destination File Resource Id - all of the sub-elements will use the same root path</param>
        /// <param name="overwrite">
        ///   <c>true</c> to overwrite existing.</param>
        /// <returns><see cref="IDisplayModel"/> representing the copied Display Model.</returns>
        public IDisplayModel Copy(IDisplayModel sourceDm, string destinationFileResourceId, bool overwrite)
        {
            if (sourceDm == null)
                throw new ArgumentNullException("sourceDm");

            if (destinationFileResourceId == null)
                throw new ArgumentNullException("destinationFileResourceId");

            // Works on a clone, so the source model keeps its ids; the four-argument SaveAs clears
            // the clone's ids before saving.
            var copyDm = (IDisplayModel)sourceDm.Clone();

            SaveAs(copyDm, destinationFileResourceId, overwrite);
            return copyDm;
        }

        /// <summary>
        /// Delete the given Display Model
        /// </summary>
        /// <param name="dm">Display Model to delete from resources</param>
        /// <param name="deep">If is <tt>true</tt> then deep deletion will be perform</param>
        public void Delete(IDisplayModel dm, bool deep)
        {
            if (dm == null)
                throw new ArgumentNullException("dm");

            // Deleting and Deleted both read dm.ResourceId at the time they fire.
            OnDeleting(dm.ResourceId, dm);

            var displayModel = (DisplayModel)dm;
            displayModel.Delete(this, deep);

            OnDeleted(dm.ResourceId, dm);
        }

        public void Delete(string sourceFileResourceId)
        {
            if (sourceFileResourceId == null)
                throw new ArgumentNullException("sourceFileResourceId");

            // The event gets no model object here, only the id.
            OnDeleting(sourceFileResourceId, null);

            var ids = new DMResourceId(RepositoryDirectory.FullName, sourceFileResourceId);
            ResourceService.DeleteResource(ids.MgResourceIdentifier);

            OnDeleted(sourceFileResourceId, null);
        }

        public string GetResourceIdForDisplayModelFileName(string displayModelFileName)
        {
            var resId = ResourceManager.ResourceService.GetResourceIdForDisplayModelFileName(displayModelFileName, RepositoryDirectory.FullName);
            return resId;
        }

        /// <summary>
        /// Verifies that path1 or path2 are defined and are equal when rooted in Repository Directory
        /// </summary>
        public bool ValidAndEqualRootPaths(string path1, string path2, string delimiter)
        {
            var ric = ResourceIdComparer.Instance;
            return ric.ValidAndEqualRootPaths(path1, path2, repositoryDirectory.FullName, delimiter);
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <returns>
        /// true if the current object is equal to the <paramref name="other"/> parameter; otherwise, false.
        /// </returns>
        /// <param name="other">An object to compare with this object.
        /// </param>
        public bool Equals(IDisplayModelRepository other)
        {
            if (ReferenceEquals(null, other)) return false;

            /// Make the path uniform.
            string path1 = ReplaceDirectorySeparators(repositoryDirectory.FullName, '/');
            // Both slash kinds end up as the platform separator, so "C:/a\b" and "C:\a/b" compare
            // equal.
            path1 = ReplaceDirectorySeparators(path1, '\\');
            string path2 = ReplaceDirectorySeparators(other.RepositoryDirectory.FullName, '/');
            path2 = ReplaceDirectorySeparators(path2, '\\');

            return String.Equals(path1, path2, StringComparison.OrdinalIgnoreCase);
        }

        [JetBrains.Annotations.NotNull]
        private string ReplaceDirectorySeparators([JetBrains.Annotations.NotNull] string directoryString, char toReplace)
        {
            // Skips Replace when the character is already the platform separator.
            if (toReplace == Path.DirectorySeparatorChar) return directoryString;
            return directoryString.Replace(toReplace, Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current System.Object.
        /// </summary>
        /// <returns>
        /// true if the specified System.Object is equal to the current System.Object; otherwise, false.
        /// </returns>
        /// <param name="obj">The System.Object to compare with the current System.Object.
        /// </param><filterpriority>2</filterpriority>
        public override bool Equals(object obj)
        {
            return Equals(obj as IDisplayModelRepository);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override int GetHashCode()
        {
            string path = ReplaceDirectorySeparators(repositoryDirectory.FullName, '/');
            path = ReplaceDirectorySeparators(path, '\\');
            // Lower-cases invariantly to stay consistent with the case-insensitive comparison in
            // Equals.
            return path.ToLowerInvariant().GetHashCode();
        }

        #region Repository Monitoring

        /// <summary>
        /// A Loading event will be fired before DisplayModel is loaded.
        /// </summary>
        public event EventHandler<DisplayModelEventArgs> Loading;

        /// <summary>
        /// A Loaded event will be fired after successful load DisplayModel.
        /// </summary>
        public event EventHandler<DisplayModelEventArgs> Loaded;

        /// <summary>
        /// A Saving event will be fired before DisplayModel is saved.
        /// </summary>
        public event EventHandler<DisplayModelEventArgs> Saving;

        /// <summary>
        /// A Saved event will be fired after a Display Model is saved.
        /// </summary>
        public event EventHandler<DisplayModelEventArgs> Saved;

        /// <summary>
        /// A Deleting event will be fired before DisplayModel is deleted.
        /// </summary>
        public event EventHandler<DisplayModelEventArgs> Deleting;

        /// <summary>
        /// A Deleted event will be fired after successful deleted DisplayModel.
        /// </summary>
        public event EventHandler<DisplayModelEventArgs> Deleted;

        /// <summary>
        /// A RepositoryDirectoryChanged event notifies any subscribers that the RepositoryDirectory property has been changed.
        /// </summary>
        public event EventHandler<EventArgs> RepositoryDirectoryChanged;

        /// <summary>
        /// Fire Loading event
        /// </summary>
        private void OnLoading(string fileResourceId)
        {
            var args = new DisplayModelEventArgs(fileResourceId, null);
            if (Loading != null) Loading(this, args);

            // Cancel is read only after every handler has run, so any single handler can veto the
            // operation.
            if (args.Cancel)
            {
                throw new OperationCanceledException();
            }
        }

        /// <summary>
        /// Fire Saving event
        /// </summary>
        private void OnSaving(string fileResourceId, IDisplayModel displayModelToSave)
        {
            var args = new DisplayModelEventArgs(fileResourceId, displayModelToSave);
            if (Saving != null) Saving(this, args);

            if (args.Cancel)
            {
                throw new OperationCanceledException();
            }
        }

        /// <summary>
        /// Fire Deleting event
        /// </summary>
        private void OnDeleting(string fileResourceId, IDisplayModel displayModelToDelete)
        {
            var args = new DisplayModelEventArgs(fileResourceId, displayModelToDelete);
            if (Deleting != null) Deleting(this, args);

            if (args.Cancel)
            {
                throw new OperationCanceledException();
            }
        }

        /// <summary>
        /// Fire Load event
        /// </summary>
        private void OnLoaded(string fileResourceId, IDisplayModel loadedDisplayModel)
        {
            var args = new DisplayModelEventArgs(fileResourceId, loadedDisplayModel);
            if (Loaded != null) Loaded(this, args);
        }

        /// <summary>
        /// Fire Saved event
        /// </summary>
        private void OnSaved(string fileResourceId, IDisplayModel savedDisplayModel)
        {
            var args = new DisplayModelEventArgs(fileResourceId, savedDisplayModel);
            if (Saved != null) Saved(this, args);
        }

        /// <summary>
        /// Fire Deleted event
        /// </summary>
        private void OnDeleted(string fileResourceId, IDisplayModel deletedDisplayModel)
        {
            var args = new DisplayModelEventArgs(fileResourceId, deletedDisplayModel);
            if (Deleted != null) Deleted(this, args);
        }

        /// <summary>
        /// Fire RepositoryDirectoryChanged event
        /// </summary>
        private void FireRepositoryDirectoryChanged()
        {
            var args = new EventArgs();
            if (RepositoryDirectoryChanged != null) RepositoryDirectoryChanged(this, args);
        }

        /// <summary>
        /// Clear the Resource Ids for the sub-elements.
        /// </summary>
        /// <param name="displayModel">Display Model instance to have sub-elements cleared for a SaveAs operation.</param>
        private void ClearDisplayModelResourceIdsForSaveAs(IDisplayModel displayModel)
        {
            // Model and map ids are always cleared; layers marked as referenced get their original
            // id back instead, and every layer's OriginalResourceId is cleared afterwards.
            displayModel.SetResourceId(null);
            foreach (IDisplayModelMap map in displayModel.Maps)
            {
                map.SetResourceId(null);
                foreach (IDisplayModelMapLayer layer in map.Layers)
                {
                    // ReSharper disable CSharpWarnings::CS0618

                    if (!layer.IsReferencedLayer)
                    {
                        layer.SetResourceIdToNull();
                    }
                    else
                    {
                        layer.SetResourceId(layer.OriginalResourceId);
                    }
                    // ReSharper restore CSharpWarnings::CS0618
                    layer.OriginalResourceId = null;
                }
            }
        }

        #endregion Repository Monitoring

        private static bool IsMainThread
        {
            get { return Thread.CurrentThread.ManagedThreadId == mainThreadId; }
        }

        static int mainThreadId;
        DirectoryInfo repositoryDirectory;
        private readonly ISettings settings;
        IResourceService resourceService;

        #endregion
    }
}
