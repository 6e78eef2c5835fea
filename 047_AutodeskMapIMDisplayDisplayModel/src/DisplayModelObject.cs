using System.IO;
using Autodesk.Map.IM.Display.DisplayModelManagement.Properties;
using Autodesk.Map.IM.Tools.Extensions;
using Autodesk.Map.IM.Data.Doc.Topologies;
using System.Globalization;
using JetBrains.Annotations;

namespace Autodesk.Map.IM.Display.DisplayModelManagement
{
    /// <summary>
    /// base clase for display model objects
    /// </summary>
    internal abstract class DisplayModelObject
    {
        /// <summary>
        /// MG Resource ID: entire display model object directory structure information
        /// </summary>
        protected string resourceId;

        /// <summary>
        /// File info pointint to the object xml data
        /// </summary>
        protected FileInfo file;

        /// <summary>
        /// Gets or sets the resource id.
        /// </summary>
        /// <value>The resource id.</value>
        [CanBeNull]
        public string ResourceId { get { return this.resourceId; } set { this.resourceId = value; } }

        /// <summary>
        /// Gets the name of the file.
        /// </summary>
        /// <value>The name of the file.</value>
        public string FileName { get { return this.File == null ? string.Empty : this.File.FullName; } }

        /// <summary>
        /// Gets the file.
        /// </summary>
        /// <value>The file.</value>
        public FileInfo File { get { return this.file; } }

        /// <summary>
        /// Gets a value indicating whether this instance is saved.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is saved; otherwise, <c>false</c>.
        /// </value>
        public bool IsSaved { get { return this.IsSerialized; } }

        /// <summary>
        /// Saves the specified repository.
        /// </summary>
        /// <param name="repository">The repository.</param>
        public abstract void SaveAs(IDisplayModelRepository repository, string fileResourceId, bool overwrite);

        /// <summary>
        /// Saves the specified repository.
        /// </summary>
        /// <param name="repository">The repository.</param>
        public void Save(IDisplayModelRepository repository)
        {
            // Save only rewrites an object that already has a file; without one there is no
            // resource id to reuse, so SaveAs must be called first to choose a location.
            if (!this.IsSerialized)
            {
                throw new DisplayModelException(this.FileName, Resources.ExceptionCallSaveAsFirst);
            }

            // Overwrite is always true here because the target is the object's own existing
            // resource.
            this.SaveAs(repository, this.ResourceId, true);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is serialized.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is serialized; otherwise, <c>false</c>.
        /// </value>
        protected bool IsSerialized { get { return this.file != null; } }

        /// <summary>
        /// Deletes this layer definition (the directory it resides in.)
        /// </summary>
        /// <param name="repository">The repository.</param>
        protected void Delete(IDisplayModelRepository repository)
        {
            // The resource id is resolved against the repository root, so the same id maps to the
            // same resource for any caller using this repository.
            DMResourceId dmPath = new DMResourceId(repository.RepositoryDirectory.FullName, this.ResourceId);
            repository.ResourceService.DeleteResource(dmPath.MgResourceIdentifier);
        }

        /// <summary>
        /// Determines whether this instance can write the specified repository.
        /// </summary>
        /// <param name="repository">The repository.</param>
        /// <returns>
        /// <c>true</c> if this instance can write the specified repository; otherwise, <c>false</c>.
        /// </returns>
        public bool CanWrite(IDisplayModelRepository repository)
        {
            // A null resource id means the object has never been placed in the repository, so
            // there is no file whose write access could be checked.
            if (this.ResourceId != null)
            {
                DMResourceId dmPath = new DMResourceId(repository.RepositoryDirectory.FullName, this.ResourceId);
                return dmPath.File.IsWriteable();
            }

            // An object with no resource id yet is reported as writable; the real check happens
            // once a target location exists.
            return true;
        }

        /// <summary>
        /// Makes the unique resource name.
        /// </summary>
        /// <param name="repository">The repository.</param>
        /// <param name="name">The name.</param>
        /// <param name="postFix">The post fix.</param>
        /// <returns></returns>
        protected static string MakeUniqueResourceName(IDisplayModelRepository repository, string name, string postFix)
        {
            // The loop stops at the first name the repository does not already hold. With name
            // "Roads" and postFix ".dwg" it tries "Roads.dwg", then "Roads_2.dwg", then
            // "Roads_3.dwg"; the suffix "_1" is never produced.
            string result;
            int count = 0;
            do
            {
                string postfix = "";
                // The post-increment makes the first pass use no suffix and later passes start
                // counting at 2.
                if (count++ > 0)
                {
                    postfix = "_" + count.ToString(CultureInfo.InvariantCulture);
                }

                // The local postfix is the counter suffix and the postFix parameter is the fixed
                // ending; both spellings must stay distinct.
                result = name + postfix + postFix;
            } while (repository.Exists(result));

            return result;
        }

        /// <summary>
        /// Finds the location of the resource with the given <paramref name="dmResourceId"/>.
        /// <para/>
        /// If <paramref name="parentFileResourceId"/> is null the <paramref name="dmResourceId"/> is searched
        /// on it's given location.
        /// <para/>
        /// A relative (or absolute) path is searched on the location of <paramref name="parentFileResourceId"/>.
        /// If it is not found there the <paramref name="dmResourceId"/> is used directly to search the relative resource location.
        /// <para/>
        /// A (file or directory) path which is evauleted to be and absolute path which is searched at the location below 
        /// <paramref name="parentFileResourceId"/>. If it is not found there the <paramref name="dmResourceId"/> is used 
        /// directly to search the resource location.
        /// <para/>
        /// When a resource location is found (within the repository scope), <paramref name="dmResourceId"/> is wil be changed to
        /// its location, so it can be used directly to extract relative resource ID.
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="dmResourceId">The resource path.</param>
        /// <param name="parentFileResourceId">The parent File resource ID, or <value>null</value> if this doesn't exist.</param>
        /// <exception cref="ResourceDoesNotExistException">Thrown when the resource doesn't exist.</exception>
        protected static void FindResourceLocation(IDisplayModelRepository repository, ref DMResourceId dmResourceId, [CanBeNull] string parentFileResourceId)
        {
            // Without a parent there is no second place to look, so only the given location is
            // checked below.
            if (parentFileResourceId != null)
            {
                DMResourceId pdmPath = new DMResourceId(repository.RepositoryDirectory.FullName, parentFileResourceId);

                // Only the file name of the requested resource is kept and placed in the parent's
                // directory, so any directory part of dmResourceId is dropped for this candidate.
                string relativeResourceId = pdmPath.Directory + '/' + dmResourceId.File.Name;
                DMResourceId relativeDmPath = new DMResourceId(repository.RepositoryDirectory.FullName, relativeResourceId);

                // For an absolute parent and a relative request, the parent's directory is
                // preferred and the given id is the fallback; otherwise the given id is preferred
                // and the parent's directory is the fallback.
                if (pdmPath.IsAbsolute() && !dmResourceId.IsAbsolute())
                {
                    if (repository.ResourceService.ResourceExists(relativeDmPath.MgResourceIdentifier))
                    {
                        dmResourceId = relativeDmPath;
                    }
                }
                else
                {
                    if (!repository.ResourceService.ResourceExists(dmResourceId.MgResourceIdentifier))
                    {
                        // The swap happens without checking the new location; the final existence
                        // check below reports a failure for either candidate.
                        dmResourceId = relativeDmPath;
                    }
                }
            }

            // Whichever candidate was chosen must exist, so callers can rely on dmResourceId
            // pointing at an existing resource after a normal return.
            if (!repository.ResourceService.ResourceExists(dmResourceId.MgResourceIdentifier))
            {
                throw new ResourceDoesNotExistException(dmResourceId.DisplayModelResourceId, Resources.ExceptionResourceNotFound + dmResourceId.DisplayModelResourceId);
            }
        }

        /// <summary>
        /// Changes only the id; the file reference and the saved state stay as they are.
        /// </summary>
        public void SetResourceId(string newResourceId)
        {
            this.resourceId = newResourceId;
        }
    }
}
