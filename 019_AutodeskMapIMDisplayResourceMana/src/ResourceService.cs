/*
 * Stores display model resources as files under a repository directory and serves them through the
 * MgResourceIdentifier-based IResourceService interface. Each instance method first turns the
 * identifier into a directory with DefinePath, which resolves relative paths against
 * RepositoryBasePath and can create missing folders; the target file is that directory plus the
 * identifier's Name. Listing builds a ResourceList XML document from a recursive file search, and
 * content moves through MgByteReader, a database SaveAs or a GWS helper. Framework failures are
 * rethrown as ResourceManagerException subclasses. Static helpers turn absolute file names into
 * resource ids, ask the map feature service for schema names, and compare provider names with a
 * cached provider list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.Provider;
using Autodesk.Map.IM.Display.ResourceManager.Properties;
using Autodesk.Map.IM.Tools.Extensions;
using Autodesk.Map.IM.GwsInterface;
using Autodesk.Gis.Map.Platform;
using JetBrains.Annotations;
using OSGeo.MapGuide;
using AcPlatDB = Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Map.IM.Display.ResourceManager
{
   public class ResourceService : IResourceService
   {
      /// <summary>
      /// Matches a leading drive letter and colon, a leading "//" or a leading backslash; the ^
      /// anchors only fix the start, so any text may follow.
      /// </summary>
      private static readonly Regex m_absolutePathRegex = new Regex("^[a-zA-Z]:/.*|^[a-zA-Z]:\\.*|^//.*|^\\\\.*", RegexOptions.Compiled | RegexOptions.Singleline);
      /// <summary>
      /// Filled on first access of AvailableIndustryModelProviders and shared by all instances from
      /// then on.
      /// </summary>
      private static IList<string> availableIndustryModelProviders = null;
      /// <summary>
      /// Written only through the RepositoryBasePath setter, so it always names a directory that
      /// existed when it was set.
      /// </summary>
      private string repositoryBasePath;


      /// <summary>
      /// True if absolute Filename given insted of Resourceidentifier
      /// </summary>
      /// <param name="path"></param>
      /// <returns></returns>
      public static bool IsAbsolutePath(string path)
      {
           // A path counts as absolute if it has a Windows-style prefix, or if on a "/"-rooted
           // file system its first segment is an existing root folder.
           return m_absolutePathRegex.IsMatch(path) || IsRootedFileSystemPath(path);
      }

      /// <summary>
      /// On a file system rooted at "/" a file name starts with "/" as a resource id does: it counts
      /// as absolute when its first folder exists at the root ("/tmp/a.tbdm", not "/Models/a.tbdm").
      /// </summary>
      private static bool IsRootedFileSystemPath(string path)
      {
           // Only runs on file systems whose separator is "/"; on Windows, a leading "/" still
           // means a repository-relative resource path.
           if (Path.DirectorySeparatorChar != '/' || !path.StartsWith("/"))
           {
              return false;
           }
           int end = path.IndexOf('/', 1);
           // Example: "/tmp/a.tbdm" gives end 4 and tests "/tmp". "/a.tbdm" has no second slash,
           // so end is -1 and the result is false.
           return end > 1 && Directory.Exists(path.Substring(0, end));
      }

      /// <summary>
      /// Turns an absolute display model file name into a resource path, relative to the repository
      /// when the file lies inside it. Both arguments must be non-empty, and the file name must
      /// pass IsAbsolutePath.
      /// </summary>
      public static string GetResourceIdForDisplayModelFileName(string displayModelFileName, string repositoryPath)
      {
         if (displayModelFileName == null)
         {
            throw new ArgumentNullException("displayModelFileName");
         }
         if (displayModelFileName.Length == 0)
         {
            throw new ArgumentException("displayModelFileName");
         }
         if (repositoryPath == null)
         {
            throw new ArgumentNullException("repositoryPath");
         }
         if (repositoryPath.Length == 0)
         {
            throw new ArgumentException("repositoryPath");
         }
         if (!IsAbsolutePath(displayModelFileName))
         {
            throw new ArgumentException(Resources.FileNameMustBeAbsoluteExceptionMessage, displayModelFileName);
         }
         
         // The prefix test ignores case. For repository "C:\Repo", "C:\Repo\Models\a.tbdm" becomes
         // "\Models\a.tbdm" and then "/Models/a.tbdm". With "C:\Repo\" the text left over is
         // "Models/a.tbdm", so the leading "/" is added.
         if (displayModelFileName.StartsWith(repositoryPath, StringComparison.InvariantCultureIgnoreCase))
         {
            string result = displayModelFileName.Substring(repositoryPath.Length).Replace(@"\", @"/");
            if (!result.StartsWith("/"))
            {
                result = result.Insert(0, "/");
                
            }
            return result;
         }
         else
         {
            // A file outside the repository keeps its full path, with only the backslashes turned
            // into "/", for example "D:/Other/a.tbdm".
            return displayModelFileName.Replace(@"\", @"/");
         }
      }
      
      
      /// <summary>
      /// Determines the Features-Schemaname for a <see cref="FeatureClass"/>.
      /// </summary>
      /// <param name="featureClass">The feature class.</param>
      /// <returns>The name of the schema or null if the schema can't be determined.</returns>
      [CanBeNull]
      public static string GetSchemaNameForFeatureClass([NotNull]FeatureClass featureClass)
      {
         if (featureClass == null)
         {
            throw new ArgumentNullException("featureClass");
         }

         TBConnection conn = featureClass.Connection;
         // A missing or closed connection, an empty feature source name or an unnamed class cannot
         // be described, so these cases give null instead of an exception.
         if (conn == null || !conn.IsOpen || string.IsNullOrEmpty(conn.FeatureSource) || string.IsNullOrEmpty(featureClass.Name))
         {
            return null;
         }
         AcMapFeatureService featureService = ((AcMapFeatureService) AcMapServiceFactory.GetService(MgServiceType.FeatureService));
         MgResourceIdentifier featureSourceId = new MgResourceIdentifier(conn.FeatureSource);
         MgStringCollection classNames = new MgStringCollection();
         classNames.Add(featureClass.Name);
         // Restricting DescribeSchema to the single class name keeps the returned collection to
         // schemas that contain that class.
         MgFeatureSchemaCollection schemaCollection = featureService.DescribeSchema(featureSourceId, string.Empty, classNames);
         if (!ReferenceEquals(schemaCollection, null))
         {
            // Only the first schema in the collection is used; an empty collection falls through
            // to null.
            foreach (MgFeatureSchema schema in schemaCollection)
            {
               return schema.Name;
            }
         }
         return null;
      }
      
      /// <summary>
      /// Determines the Features-Schemaname for a <see cref="Domain"/>.
      /// </summary>
      /// <param name="domain">The Domain.</param>
      /// <param name="connection">The connection to the industry data source.</param>
      /// <returns></returns>
      [CanBeNull]
      public static string GetSchemaNameForDomain([NotNull]Domain domain, [NotNull]TBConnection connection)
      {
         if (domain == null)
         {
            throw new ArgumentNullException("domain");
         }
         if (connection == null)
         {
            throw new ArgumentNullException("connection");
         }
         // Here the connection is required, so null throws; a closed or incomplete connection
         // still gives null, as in the feature class variant.
         if (!connection.IsOpen || string.IsNullOrEmpty(connection.FeatureSource) || string.IsNullOrEmpty(domain.Name))
         {
            return null;
         }
         AcMapFeatureService featureService = ((AcMapFeatureService) AcMapServiceFactory.GetService(MgServiceType.FeatureService));
         MgResourceIdentifier featureSourceId = new MgResourceIdentifier(connection.FeatureSource);
         MgStringCollection classNames = new MgStringCollection();
         classNames.Add(domain.Name);
         MgFeatureSchemaCollection schemaCollection = featureService.DescribeSchema(featureSourceId, string.Empty, classNames);
         if (!ReferenceEquals(schemaCollection, null))
         {
            foreach (MgFeatureSchema schema in schemaCollection)
            {
               return schema.Name;
            }
         }
         return null;
      }
      
      /// <summary>
      /// Check whether given name looks like an IM-featuresource
      /// </summary>
      /// <param name="featureSourceProviderName"></param>
      /// <returns></returns>
      public static bool MayBeIndustryModelLayer(string featureSourceProviderName)
      {
         // A case-insensitive prefix match: a provider name with extra characters after a known
         // provider still counts. An empty provider list always gives false.
         foreach (string providerName in AvailableIndustryModelProviders)
         {
            if (featureSourceProviderName.StartsWith(providerName, StringComparison.InvariantCultureIgnoreCase))
            {
               return true;
            }
         }
         return false;
      }

      public ResourceService(string repositoryBasePath)
      {
         // Assigning through the property applies its checks, so construction fails for a null or
         // non-existent directory.
         RepositoryBasePath = repositoryBasePath;
      }

      /// <summary>
      /// Path of Valid Repository
      /// </summary>
      public string RepositoryBasePath
      {
         get
         {
            return repositoryBasePath;
         }
         set
         {
            if (value == null)
            {
               throw new ArgumentNullException("value");
            }
            if (!Directory.Exists(value))
            {
               throw new RMInvalidDirectoryException(value);
            }
            repositoryBasePath = value;
         }
      }
      
      /// <summary>
      /// Create ReportsXml of directory.
      /// </summary>
      /// <param name="resourceIdentifier"></param>
      /// <param name="fileType"></param>
      /// <returns></returns>
      public MgByteReader EnumerateResources(MgResourceIdentifier resourceIdentifier, FileType fileType)
      {
         // With create set to false, no folder is made; a missing directory makes
         // Directory.GetFiles throw.
         string dirPath = DefinePath(resourceIdentifier, false);
         string[] resourceNames;
         // Each display model ending is searched on its own through all subfolders, and the
         // results are joined in the order of GetAllDisplayModelFileTypes.
         if (fileType == FileType.AllDisplayModelFiles)
         {
            List<string> resourceNamesList = new List<string>();
            List<string> fileTypes = FileTypeEndingHandler.GetAllDisplayModelFileTypes();
            foreach(string type in fileTypes)
            {
               string searchPattern = "*" + type;
               string[] resourceNamesTmp = Directory.GetFiles(dirPath, searchPattern, SearchOption.AllDirectories);
               resourceNamesList.AddRange(resourceNamesTmp);
            }
            resourceNames = resourceNamesList.ToArray();
         }
         else
         {
            // For FileType.All, GetEnding returns an empty string, so the pattern is "*" and every
            // file below the directory is listed.
            string searchPattern = "*" + FileTypeEndingHandler.GetEnding(fileType);
            resourceNames = Directory.GetFiles(dirPath, searchPattern, SearchOption.AllDirectories);
         }

         StringBuilder sb = new StringBuilder();

         sb.Append(
                    "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" +
                    "<ResourceList xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:noNamespaceSchemaLocation=\"ResourceList-1.0.0.xsd\">\n"
            );

         foreach (string resourceName in resourceNames)
         {
            FileInfo fileInfo = new FileInfo(resourceName);
            sb.Append(
                  "<ResourceDocument>\n" + 
                  "<ResourceId>" + System.Security.SecurityElement.Escape("Library://" + fileInfo.DirectoryName + "\\" + fileInfo.Name) + "</ResourceId>\n" + 
                  "<Depth>0</Depth>\n" + 
                  "<Owner></Owner>\n" + 
                  "<CreatedDate>" + XmlConvert.ToString(fileInfo.CreationTime, XmlDateTimeSerializationMode.Local) + "</CreatedDate>\n" + 
                  "<ModifiedDate>" + XmlConvert.ToString(fileInfo.LastWriteTime, XmlDateTimeSerializationMode.Local) + "</ModifiedDate>\n" + 
                  "<ResourceDocumentHeader>\n" + 
                  "<Security>\n" + 
                  "<Inherited>true</Inherited>\n" + 
                  "</Security>\n" + 
                  "</ResourceDocumentHeader>\n" + 
             "</ResourceDocument>\n");
         }

         sb.Append("</ResourceList>");

         // The empty second argument leaves the MIME type unset on the returned reader.
         return new MgByteReader(sb.ToString(), "");
      }
      
      
      
      /// <summary>
      /// Get asked Content from Repository
      /// </summary>
      /// <param name="resourceIdentifier"></param>
      /// <returns></returns>
      public MgByteReader GetResourceContent(MgResourceIdentifier resourceIdentifier)
      {
         if (resourceIdentifier == null)
         {
            throw new NullReferenceException();
         }
         string folderPath = DefinePath(resourceIdentifier, false);
         // The file is looked up under the identifier's Name inside the resolved folder.
         string fileName = folderPath + @"/" + resourceIdentifier.Name;

         try
         {
            FileInfo fileInfo = new FileInfo(fileName);
            if (!fileInfo.IsReadable())
            {
               throw new RMFileNotReadableException(fileName);
            }
            // Opening the reader is where a missing or unreadable file surfaces; those MapGuide
            // errors are rethrown below as RMFileNotExistException. The not-readable exception
            // thrown above is not caught by these clauses and reaches the caller unchanged.
            return new MgByteReader(fileName, "", false);
         }
         catch(MgFileNotFoundException)
         {
            throw new RMFileNotExistException(folderPath + @"/" + resourceIdentifier.Name);
         }
         catch(MgFileIoException)
         {
            throw new RMFileNotExistException(folderPath + @"/" + resourceIdentifier.Name);
         }
      }

      /// <summary>
      /// Sets a resource when it is a DisplayModel.
      /// </summary>
      /// <param name="resourceIdentifier"></param>
      /// <param name="mapResourceId"></param>
      /// <param name="layerSybmols">Symbollibraries to use</param>
      public void SetResource(MgResourceIdentifier resourceIdentifier, MgResourceIdentifier mapResourceId, ICollection<string> layerSybmols)
      {
         if (resourceIdentifier == null)
			{
				throw new ArgumentException("resourceIdentifier");
			}
			if (mapResourceId == null)
			{
				throw new ArgumentNullException("mapResourceId");
			}

	      // create is true, so any missing folders on the path are made before the write check.
	      string dirPath = DefinePath(resourceIdentifier, true);
         string filePath = dirPath + @"/" + resourceIdentifier.Name;
         
         FileInfo fileInfo = new FileInfo(filePath);
         if (!fileInfo.IsWriteable())
         {
            throw new RMFileReadOnlyException(resourceIdentifier.Name);
         }
         
			GwsDisplayModelHelper helper = new GwsDisplayModelHelper();
			try
			{
				// The helper writes the map's display model, along with the given symbol
				// libraries, to filePath; a failed save is reported as a read-only file.
				helper.SaveResource(mapResourceId.ToString(), filePath, layerSybmols);
			}
			catch (GwsSaveFailedException)
			{
				throw new RMFileReadOnlyException(resourceIdentifier.Name);
			}
      }
      
      /// <summary>
      /// Sets the Resource when it is a DisplayModel.
      /// </summary>
      /// <param name="resourceIdentifier">The resource identifier.</param>
      /// <param name="database">The database.</param>
      public void SetResource(MgResourceIdentifier resourceIdentifier, Autodesk.AutoCAD.DatabaseServices.Database database)
      {
         if (resourceIdentifier == null)
			{
				throw new ArgumentNullException("resourceIdentifier");
			}

	      string dirPath = DefinePath(resourceIdentifier, true);
         string filePath = dirPath + @"/" + resourceIdentifier.Name;
         
         FileInfo fileInfo = new FileInfo(filePath);
         if (!fileInfo.IsWriteable())
         {
            throw new RMFileReadOnlyException(resourceIdentifier.Name);
         }

         // CloseInput(true) reads in all of the database's data and releases its input file before
         // SaveAs writes to filePath.
         database.CloseInput(true);
         database.SaveAs(filePath, AcPlatDB.DwgVersion.AC1027);
      }

      /// <summary>
      /// Saves the resource from Message-Data.
      /// </summary>
      /// <param name="resourceIdentifier"></param>
      /// <param name="content"></param>
      /// <param name="header"></param>
      public void SetResource(MgResourceIdentifier resourceIdentifier, MgByteReader content, MgByteReader header)
      {
         if (resourceIdentifier == null)
         {
            throw new ArgumentNullException("resourceIdentifier");
         }
		   if (resourceIdentifier.Name == null)
		   {
			   throw new ArgumentNullException("resourceIdentifier.Name");
		   }

		   // Declared outside the try, so the catch can name the directory; it is still "" if the
		   // failure comes before DefinePath returns.
		   string path = "";

		   try
		   {
			   path = DefinePath(resourceIdentifier, true);
			   string filePath = path + "/" + resourceIdentifier.Name;

            FileInfo fileInfo = new FileInfo(filePath);
            if (!fileInfo.IsWriteable())
            {
               throw new RMFileReadOnlyException(resourceIdentifier.Name);
            }

			   // A MapGuide I/O failure while writing the content is reported as an invalid
			   // directory, with the original error kept as the inner exception.
			   content.ToFile(filePath);
         }
		   catch (MgFileIoException e)
		   {
			   throw new RMInvalidDirectoryException(path, e);
		   }
  		}
      
      /// <summary>
      /// Check whether exists on server
      /// </summary>
      /// <param name="resource"></param>
      /// <returns></returns>
      public bool ResourceExists(MgResourceIdentifier resource)
      {
         string fullPath;
         try
         {
            // A path that cannot be resolved means the resource does not exist, so this gives
            // false instead of an exception.
            fullPath = DefinePath(resource, false);
         }
         catch(RMInvalidDirectoryException)
         {
            return false;
         }

         if (!Directory.Exists(fullPath))
         {
            return false;
         }
         

         // A null identifier resolves to the repository base path, so its existence alone answers
         // the question.
         if (resource == null)
         {
            return true;
         }

         // An empty Name refers to the folder itself, which has already been checked; otherwise
         // the named file must exist.
         if (resource.Name == "" || File.Exists(fullPath + @"/" + resource.Name))
         {
            return true;
         }
         return false;
      }

      /// <summary>
      /// Deletes the Ressource with given identifier.
      /// </summary>
      /// <param name="resource">identifier</param>
      public void DeleteResource(MgResourceIdentifier resource)
      {
         try
			{
				string fullPath = DefinePath(resource, false);
				string path = fullPath + @"/" + resource.Name;
				// When neither a file nor a folder exists at the path, nothing is deleted and no
				// error is raised.
				if (File.Exists(path))
				{
					FileInfo fileInfo = new FileInfo(path);
					if (!fileInfo.IsWriteable())
					{
						throw new RMFileReadOnlyException(resource.Name);
					}
					File.Delete(path);
				}
				else if (Directory.Exists(path))
				{
					// Directory.Delete without the recursive flag removes only empty folders; a
					// non-empty one raises IOException, which becomes RMDeleteFailedException.
					Directory.Delete(path);
				}
			}
			catch (UnauthorizedAccessException exception)
			{
				throw new RMDeleteFailedException(resource.Name, exception);
			}
			catch (IOException exception)
			{
				throw new RMDeleteFailedException(resource.Name, exception);
			}
      }
      
      /// <summary>
      /// Gets the available Industry-Model Feature-Sources/Topobase Providers.
      /// </summary>
      /// <value>
      /// The available industry model providers.
      /// </value>
      [NotNull]
      public static IList<string> AvailableIndustryModelProviders
      {
         get
         {
               // Built once from the connection identifiers and cached. An empty result is cached
               // too and is not looked up again.
               if (availableIndustryModelProviders == null)
               {
                  IList<ConnectionIdentifier> connections = ConnectionIdentifier.CreateConnectionIdentifiers();
                  availableIndustryModelProviders = new List<string>(connections.Count);
            if (connections.Count > 0)
            {
                     foreach (ConnectionIdentifier connection in connections)
                     {
                        availableIndustryModelProviders.Add(connection.FdoProviderName);
                     }
                  }
               }
            return availableIndustryModelProviders;
         }
      }
      
      
      /// <summary>
      /// Check whether resource is editable, and repository exists
      /// </summary>
      /// <param name="resource"></param>
      /// <param name="create"></param>
      /// <returns></returns>
      private string DefinePath(MgResourceIdentifier resource, bool create)
      {
         // A null identifier or an empty Path both map to the repository root.
         if (resource == null)
         {
            return repositoryBasePath;
         }
         string path = resource.Path;

         if (string.IsNullOrEmpty(path))
         {
            return repositoryBasePath;
         }
         
         try
         {
             // Relative paths are appended to the base with "/". For example, base "C:\Repo" and
             // Path "Models/Roads" give "C:\Repo/Models/Roads", which FullName then normalizes.
             if (!IsAbsolutePath(path))
             {
                path = repositoryBasePath + @"/" + path;
             }
             if (create)
             {
                 // CreateDirectory makes every missing level and returns the directory's info,
                 // whose full path is returned.
                 DirectoryInfo dirInfo = Directory.CreateDirectory(path);
                 if (dirInfo.Exists)
                 {
                     return dirInfo.FullName;
                 }
             }
             else
             {
                 // Without create, the full path is returned whether or not the folder exists;
                 // callers such as ResourceExists check that themselves.
                 DirectoryInfo dirInfo = new DirectoryInfo(path);
                 return dirInfo.FullName;
             }
         }
         catch(NotSupportedException)
         {
            // Malformed paths, such as those with invalid characters or a misplaced colon, are
            // reported as an invalid directory.
            throw new RMInvalidDirectoryException(path);
         }
         catch(ArgumentException)
         {
            throw new RMInvalidDirectoryException(path);
         }
         // Reached only when a newly created folder does not report Exists.
         throw new RMInvalidDirectoryException(path);
      }
   } // class
} // NS
