using System;
using System.IO;
using System.Text;
using Autodesk.Map.IM.Display.DisplayModelManagement.Properties;
using Autodesk.Map.IM.Display.ResourceManager;
using OSGeo.MapGuide;

namespace Autodesk.Map.IM.Display.DisplayModelManagement
{
    /// <summary>
    /// Splits a display model resource id into directory and name, builds the matching MapGuide
    /// library identifier and a FileInfo for it.
    /// </summary>
    internal class DMResourceId
    {
        private string repositoryPath;
        private string displayModelResourceId;

        private MgResourceIdentifier mgResouceIdentifier;
        private FileInfo file;
        private string directory;

        public DMResourceId(string repositoryPath, string displayModelResourceId)
        {
            // An empty repository path throws ArgumentException, with the parameter name passed in
            // as the message.
            if (String.IsNullOrEmpty(repositoryPath))
                throw new ArgumentException("repositoryPath");

            if (String.IsNullOrEmpty(displayModelResourceId))
                throw new DisplayModelException("Null or empty file resource id", "The Display Model contains a null or an empty resource id");

            //Windows uses \ as a separator and MapGuide uses / as a separator.  
            //This resource id may be ultimately coming from Windows so we need to 
            //sort out the path to figure out what resource id we really need to use.
            //If \ is used as an escape character with a string, it will cause an exception
            this.repositoryPath = repositoryPath.Replace(@"\","/");
            // Both values use "/" from here on, so splitting and the MapGuide identifier see one
            // separator only.
            this.displayModelResourceId = displayModelResourceId.Replace(@"\","/");

            //If an invalid resource id is passed in, assume it's a relative path and try to make it asolute.
            //If this also fails, throw a Display Model Exception .
            if (!ValidateDisplayModelResourceId())
            {
                //Try making it absolute
                this.displayModelResourceId = this.displayModelResourceId.Insert(0, "/");
                if (!ValidateDisplayModelResourceId())
                {
                    throw new DisplayModelException(
                      displayModelResourceId, 
                      Resources.ExceptionInvalidResourceId
                      );
                }
            }
            // With a leading slash the first element is empty; "/a/b/c.xml" gives directory "/a/b"
            // and file name "c.xml".
            string[] pathValues = this.displayModelResourceId.Split('/');
            //If this is an absolute resource id, create a directory out of everything but the file name
            StringBuilder buf = new StringBuilder("");
            int iCount;
            for (iCount = 0; iCount < pathValues.Length - 1; iCount++)
            {
                buf.Append(pathValues[iCount]);
                //If there is more than one sub directory as part of this path
                //include / between the directories in their full path
                if (iCount < pathValues.Length - 2)
                {
                    buf.Append(@"/");
                }
            }
            directory = buf.ToString();

            //Get the file name portion of the full resource id
            string fileName;
            // Split always returns at least one element, so the file name is always the last
            // piece.
            if (pathValues.Length == 0)
            {
                fileName = displayModelResourceId;
            }
            else
            {
                fileName = pathValues[pathValues.Length - 1];
            }
            //Now create our MgResourceIdentifier
            mgResouceIdentifier = new MgResourceIdentifier("Library://");
            // Absolute ids keep their full directory; relative ones lose the leading slash before
            // being set as the identifier path.
            if (IsAbsolute())
            {
                mgResouceIdentifier.SetPath(directory);
            }
            else if (!string.IsNullOrEmpty(directory))
            {
                mgResouceIdentifier.SetPath(directory.Substring(1, directory.Length-1));
            }

            mgResouceIdentifier.SetName(fileName);

            //Absolute path, just need to create a File Info out of it
            try
            {
                // An absolute id becomes the file path by itself; a relative one is placed under
                // the repository path.
                if (IsAbsolute())
                {
                    file = new FileInfo(mgResouceIdentifier.Path + @"/" + mgResouceIdentifier.Name);
                }
                else
                {
                    file = new FileInfo(this.repositoryPath + @"/" + mgResouceIdentifier.Path + @"/" + mgResouceIdentifier.Name);
                }
            }
            catch (ArgumentException ex)
            {
                throw new DisplayModelException(displayModelResourceId, ex.Message, ex);
            }
            catch (PathTooLongException ex)
            {
                throw new DisplayModelPathTooLongException(displayModelResourceId, ex.Message, ex);
            }
            catch(NotSupportedException ex)
            {
                throw new ResourceDoesNotExistException(displayModelResourceId, ex.Message, ex);
            }
        }

        /// <summary>
        /// Get MG Resource Identifier for this DMResourceId
        /// </summary>
        public MgResourceIdentifier MgResourceIdentifier
        {
            get
            {
                return mgResouceIdentifier;
            }
        }

        /// <summary>
        /// Get Display Model Resource Id for this file
        /// </summary>
        public string DisplayModelResourceId
        {
            get
            {
                return displayModelResourceId;
            }
        }

        /// <summary>
        /// Get File for this DMResourceId
        /// </summary>
        public FileInfo File
        {
            get
            {
                return file;
            }
        }

        /// <summary>
        /// Get Directory for this DMResourceId
        /// </summary>
        public string Directory
        {
            get
            {
                return directory;
            }
        }

        /// <summary>
        /// Check to see if valid Display Model Resource Id
        /// </summary>
        /// <returns>True of Valid, False otherwise</returns>
        public bool ValidateDisplayModelResourceId()
        {
            //Make sure we have a valid DisplayModelResourceId
            return IsAbsolute() || displayModelResourceId.StartsWith("/");
        }

        /// <summary>
        /// Check to see if the absolute Display Model Resource Id
        /// </summary>
        /// <returns>True if absolute, false otherwise</returns>
        public bool IsAbsolute()
        {
            return ResourceService.IsAbsolutePath(displayModelResourceId);
        }
    }
}
