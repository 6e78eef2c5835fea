using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using Autodesk.MapGuide.Studio.Site;
using Autodesk.MapGuide.Studio.Feature;
using Autodesk.Gis.Publish.Res;

namespace Autodesk.Gis.Publish
{
	/// <summary>
	/// Define the MapPublisher, accept the user configuration and transform them to MDF
	/// combine the result into package.
	/// </summary>
	public partial class MapPublisher
	{
		#region Informational Events
		/// <summary>
		/// Raised after the MapPublisher completes the preparation before publishing
		/// </summary>
		public event EventHandler PublishPrepared;

		/// <summary>
		/// Raised when the publlisher successfully creates a blank package file
		/// </summary>
		public event EventHandler PackageCreated;

		/// <summary>
		/// Raised after the publisher finishes building the package.
		/// </summary>
		public event EventHandler PackageSending;

		/// <summary>
		/// Raised during the publishing process.  This is usually ordinary
		/// progress reporting.
		/// </summary>
		public event EventHandler<PublishProgressEventArgs> PublishProgressed;

		/// <summary>
		/// Raised when the publish completes, whether successfully or canceled.
		/// </summary>
		public event EventHandler<PublishCompleteEventArgs> PublishComplete;
		#endregion

		#region Querying Events
		/// <summary>
		/// Raised when ever a resource is about to be added to the package.
		/// </summary>
		public event EventHandler<ResourceAddingEventArgs> ResourceAdding
		{
			add { mResourceAdding += value; }
			remove { mResourceAdding -= value; }
		}
		/// <summary>
		/// Raised for each data file (in the same folder as the source DWG) associated
		/// with a DWG being loaded, allowing the client to decide if the file should be
		/// copied.
		/// </summary>
		public event EventHandler<DataFileCopyEventArgs> DataFileCopying
		{
			add { mDataFileCopying += value; }
			remove { mDataFileCopying -= value; }
		}
		/// <summary>
		/// Raised if the publisher is unable to determine the correct version of
		/// the application definition MDF schema to use.
		/// </summary>
		public event EventHandler<MDFVersionQueryingEventArgs> ApplicationDefinitionVersionQuerying
		{
			add { mAppDefVersionQuerying += value; }
			remove { mAppDefVersionQuerying -= value; }
		}
		/// <summary>
		/// Raised if the publisher is unable to determine the correct version of
		/// the web layout MDF schema to use.
		/// </summary>
		public event EventHandler<MDFVersionQueryingEventArgs> WebLayoutVersionQuerying
		{
			add { mWebLayoutVersionQuerying += value; }
			remove { mWebLayoutVersionQuerying -= value; }
		}
		/// <summary>
		/// Raised if the publisher is unable to determine the correct version of
		/// the map definition MDF schema to use.
		/// </summary>
		public event EventHandler<MDFVersionQueryingEventArgs> MapVersionQuerying
		{
			add { mMapDefVersionQuerying += value; }
			remove { mMapDefVersionQuerying -= value; }
		}
		/// <summary>
		/// Raised if the publisher is unable to determine the correct version of
		/// the layer definition MDF schema to use.
		/// </summary>
		public event EventHandler<MDFVersionQueryingEventArgs> LayerVersionQuerying
		{
			add { mLayerDefVersionQuerying += value; }
			remove { mLayerDefVersionQuerying -= value; }
		}
		/// <summary>
		/// Raised if the publisher is unable to determine the correct version of
		/// the symbol definition MDF schema to use.
		/// </summary>
		public event EventHandler<MDFVersionQueryingEventArgs> SymbolVersionQuerying
		{
			add { mSymbolDefVersionQuerying += value; }
			remove { mSymbolDefVersionQuerying -= value; }
		}
		/// <summary>
		/// Raised if the publisher is unable to determine the correct version of
		/// the feature source MDF schema to use.
		/// </summary>
		public event EventHandler<MDFVersionQueryingEventArgs> FeatureSourceVersionQuerying
		{
			add { mFeatureSourceDefVersionQuerying += value; }
			remove { mFeatureSourceDefVersionQuerying -= value; }
		}
		/// <summary>
		/// Raised if the publisher is unable to determine the correct version of
		/// the drawing source MDF schema to use.
		/// </summary>
		public event EventHandler<MDFVersionQueryingEventArgs> DrawingSourceVersionQuerying
		{
			add { mDrawingSourceDefVersionQuerying += value; }
			remove { mDrawingSourceDefVersionQuerying -= value; }
		}

		/// <summary>
		/// Raised if the publisher needs to determine whether the generated application
		/// definition should be published as an AJAX Viewer or an original Viewer.
		/// </summary>
		public event EventHandler<ApplicationDefinitionTemplateQueryingEventArgs> ApplicationDefinitionTemplateQuerying
		{
			add { mAppDefTemplateQuerying += value; }
			remove { mAppDefTemplateQuerying -= value; }
		}
		/// <summary>
		/// Raised if the publisher needs to determine the initial view when generating
		/// the application definition.
		/// </summary>
		public event EventHandler<InitialViewQueryingEventArgs> InitialViewQuerying
		{
			add { mInitialViewQuerying += value; }
			remove { mInitialViewQuerying -= value; }
		}
		/// <summary>
		/// Raised if the publisher needs to determine which map should be used when the
		/// application definition has to display one single map.
		/// </summary>
		public event EventHandler<MapNameQueryingEventArgs> MapNameQuerying
		{
			add { mMapNameQuerying += value; }
			remove { mMapNameQuerying -= value; }
		}
		/// <summary>
		/// Raised if the publisher needs to query a password.
		/// </summary>
		public event EventHandler<PasswordQueryingEventArgs> PasswordQuerying
		{
			add { mPasswordQuerying += value; }
			remove { mPasswordQuerying -= value; }
		}
		#endregion

		/// <summary>
		/// Private constructor for singleton.
		/// </summary>
		private MapPublisher()
		{
			mIsSyncPublishCancelled = false;
			mWorker = null;
			mConfiguration = null;
			mPackageWriter = null;
			mTemporaryPackageFile = null;
			mTemporaryFolder = null;
			mTempLayers = new List<LayerInMap>();
			mTempGroups = new List<GroupInMap>();
			mTempDWGExtent = null;
			mTempMapExtent = null;
			mResourceAdding = null;
			mDataFileCopying = null;
			mAppDefVersionQuerying = null;
			mWebLayoutVersionQuerying = null;
			mMapDefVersionQuerying = null;
			mLayerDefVersionQuerying = null;
			mSymbolDefVersionQuerying = null;
			mFeatureSourceDefVersionQuerying = null;
			mDrawingSourceDefVersionQuerying = null;
			mAppDefTemplateQuerying = null;
			mInitialViewQuerying = null;
			mMapNameQuerying = null;
			mPasswordQuerying = null;
			mDWGFolderNames = new List<string>();
			mFeatureSourceNames = new List<string>();
			mLayerNames = new List<string>();
			mLayerGroupNames = new List<string>();
			mMapNames = new List<string>();
			mPublishedFDOResources = new Dictionary<string, string>();
		}

		static MapPublisher()
		{
		}

		/// <summary>
		/// Gets the global unique instance of map publisher.
		/// </summary>
		public static MapPublisher Instance
		{
			get
			{
				if (null == mInstance)
				{
					mInstance = new MapPublisher();
				}
				return mInstance;
			}
		}

		/// <summary>
		/// Publish the DWG load to a site specified by connection string.
		/// The publish would be taken place in backgroup thread.
		/// </summary>
		/// <param name="configuration">The publish configuration</param>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void AsyncPublish(PublishConfiguration configuration)
		{
			if (null == configuration)
			{
				throw new ArgumentNullException("configuration");
			}
			if (null == configuration.Connection)
			{
				throw new PublishException(Resources.ErrorMessage_InvalidConnection);
			}

			// The flag stays true only when no DWG configuration uses the current connection. In
			// that case the publish runs on the background worker; otherwise it runs inline on the
			// calling thread.
			bool isSynchronousCall = true;
			foreach (DWGPublishConfiguration config in configuration.DWGConfigurationCollection)
			{
				if (config.UseCurrentConnection)
				{
					isSynchronousCall = false;
					break;
				}
			}

			if (isSynchronousCall)
			{
				// The worker is created once and then reused for later runs. Its handlers are
				// attached only at creation, so each event fires once per run. RunWorkerAsync
				// throws InvalidOperationException if the worker is still busy with an earlier
				// publish.
				if (mWorker == null)
				{
					mWorker = new BackgroundWorker();
					mWorker.WorkerReportsProgress = true;
					mWorker.WorkerSupportsCancellation = true;
					mWorker.DoWork += new DoWorkEventHandler(Worker_DoWork);
					mWorker.ProgressChanged += new ProgressChangedEventHandler(Worker_ProgressChanged);
					mWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Worker_RunWorkerCompleted);
				}
				mWorker.RunWorkerAsync(configuration);
			}
			else
			{
				// With no worker, ReportProgress calls the progress handler directly, and
				// CheckCancel and CancelAsyncPublish use mIsSyncPublishCancelled instead of the
				// worker's cancellation flag.
				mWorker = null;
				PublishLog log = new PublishLog();
				try
				{
					Publish(configuration, log);
				}
				catch (Exception ex)
				{
					// Any exception, including CancelPublishException, goes into the log instead
					// of escaping, so PublishComplete is raised on the inline path even when the
					// publish fails.
					log.PublishCancelled(ex);
				}
				PublishCompleteEventArgs args = new PublishCompleteEventArgs(log);
				// Copying the event to a local first means a handler removed on another thread
				// between the null check and the call cannot cause a null invocation.
				EventHandler<PublishCompleteEventArgs> publishCompleteEventHandler = PublishComplete;
				if (publishCompleteEventHandler != null)
				{
					publishCompleteEventHandler(this, args);
				}
			}
		}

		private void Worker_DoWork(object sender, DoWorkEventArgs e)
		{
			PublishConfiguration config = e.Argument as PublishConfiguration;
			PublishLog log = new PublishLog();
			// The log is stored as the result before publishing starts, so the completion handler
			// receives the log that holds any errors caught below.
			e.Result = log;

			try
			{
				Publish(config, log);
			}
			catch (Exception ex)
			{
				log.PublishCancelled(ex);
			}
		}

		private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			int progress = e.ProgressPercentage;
			PublishLog log = e.UserState as PublishLog;
			PublishProgressEventArgs args = new PublishProgressEventArgs(progress, log);
			EventHandler<PublishProgressEventArgs> publishProgressEventHandler = PublishProgressed;
			if (publishProgressEventHandler != null)
			{
				publishProgressEventHandler(this, args);
			}
		}

		private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			PublishLog log = e.Result as PublishLog;
			if (null != e.Error)
			{
				log.PublishCancelled(e.Error);
			}
			PublishCompleteEventArgs args = new PublishCompleteEventArgs(log);
			EventHandler<PublishCompleteEventArgs> publishCompleteEventHandler = PublishComplete;
			if (publishCompleteEventHandler != null)
			{
				publishCompleteEventHandler(this, args);
			}
		}

		private class LayerInMap
		{
			/// <summary>
			/// The layer resource id.
			/// </summary>
			public string LayerResourceId
			{ get; set; }

			/// <summary>
			/// The layer name which might be translated.
			/// </summary>
			public string LayerName
			{ get; set; }

			/// <summary>
			/// The group name, which might be null.
			/// </summary>
			public string GroupName
			{ get; set; }

			/// <summary>
			/// Gets a value indicating whether the layer in map is selectable.
			/// </summary>
			public bool Selectable
			{ get; set; }

			/// <summary>
			/// Gets a value indicating whether the layer in map is shown in the legend.
			/// </summary>
			public bool ShowInLegend
			{ get; set; }
			
			/// <summary>
			/// Gets a value indicating whether the group in map queried should expand in legend.
			/// </summary>
			public bool ExpandInLegend
			{ get; set; }

			/// <summary>
			/// Gets a value indicating whether the layer in map is visible.
			/// </summary>
			public bool Visible
			{ get; set; }

			/// <summary>
			/// Gets the label display in the legend.
			/// </summary>
			public string LegendLabel
			{ get; set; }
		}

		private class GroupInMap
		{
			public string GroupName
			{ get; set; }
			public string ParentGroupName
			{ get; set; }
			public bool Visible
			{ get; set; }
			public bool ShowInLegend
			{ get; set; }
			public bool ExpandInLegend
			{ get; set; }
			public string LegendLabel
			{ get; set; }
		}

		/// <summary>
		/// Cancel the async publish.
		/// </summary>
		public void CancelAsyncPublish()
		{
			// For an inline run this only sets a flag. The flag takes effect at the next
			// CheckCancel and is reset by ClearTempVariables when the run ends.
			if (null != mWorker)
			{
				if (mWorker.IsBusy)
				{
					mWorker.CancelAsync();
				}
			}
			else
			{
				mIsSyncPublishCancelled = true;
			}
		}

		#region Bridge

		/// <summary>
		/// Check to see if the tempGroupName was contained in the group in map collection.
		/// </summary>
		/// <param name="tempGroupName">temporary group in map name</param>
		/// <returns>True if contained, otherwise false.</returns>
		private bool IsTempGroupNameContained(string tempGroupName)
		{
			foreach (GroupInMap groupInMap in mTempGroups)
			{
				// Group names match ordinally and case-sensitively, so "Roads" and "roads" count
				// as different groups.
				if (0 == string.Compare(tempGroupName, groupInMap.GroupName, StringComparison.Ordinal))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Synchronized locks on this instance, so only one Publish runs at a time. It shares that
		/// lock with AsyncPublish, which, when it runs inline, already holds the lock here.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		private void Publish(PublishConfiguration configuration, PublishLog log)
		{
			// An empty collection returns before any state is set or any temporary folder is
			// created, so nothing is sent to the server.
			if (0 == configuration.DWGConfigurationCollection.Count)
			{
				return;
			}
			mConfiguration = configuration;

			try
			{
				if (PublishPrepared != null)
				{
					PublishPrepared(this, EventArgs.Empty);
				}

				int iRun = 0;
				string temporaryFolder;
				// The loop probes DWGLoadRun0, DWGLoadRun1, and so on under the system temp path
				// and takes the first folder that does not exist. If DWGLoadRun0 and DWGLoadRun1
				// already exist, this run uses DWGLoadRun2.
				do
				{
					temporaryFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), string.Format("DWGLoadRun{0}", iRun));
					iRun++;
				} while (Directory.Exists(temporaryFolder));
				mTemporaryFolder = temporaryFolder;
				Directory.CreateDirectory(temporaryFolder);

				mTemporaryPackageFile = Path.Combine(mTemporaryFolder, "publish.mgp");

				mPackageWriter = new PackageWriter(mTemporaryPackageFile, "Created by MapPublisher.");
				if (PackageCreated != null)
				{
					PackageCreated(this, EventArgs.Empty);
				}

				try
				{
					foreach (DWGPublishConfiguration config in mConfiguration.DWGConfigurationCollection)
					{
						PublishDWG(config, log);
					}

					// A combined map is built only when it is requested, at least two DWGs are
					// configured, and the DWG passes produced at least one layer.
					if (mConfiguration.IsMapDefinitionCombined
						&& 2 <= mConfiguration.DWGConfigurationCollection.Count
						&& 0 != mTempLayers.Count)
					{
						try
						{
							string tempMapName = GetUniqueMapName("Default");
							string mapResourceIDWithoutSuffix = ResourcePath.Combine(mConfiguration.DestinationFolder, tempMapName);
							bool isMapCreated = PublishMap(tempMapName, ref mapResourceIDWithoutSuffix, log);
							if (isMapCreated)
							{
								PublishWebLayout(mConfiguration.DestinationFolder, mapResourceIDWithoutSuffix, tempMapName, log);
							}
						}
						finally
						{
							// The map names are cleared even if building the combined map fails,
							// so a later run starts with an empty name list.
							mMapNames.Clear();
						}
					}

				}
				finally
				{
					// The writer must be closed before the package file is reopened below for
					// reading. A failure in Close is ignored, and the field is nulled so the
					// Writer property reports no active writer.
					if (mPackageWriter != null)
					{
						try
						{
							mPackageWriter.Close();
						}
						catch (Exception)
						{
						}
						mPackageWriter = null;
					}
				}

				// Cancellation is checked after the package is complete but before anything
				// reaches the server, so a cancelled run never applies a partial package.
				CheckCancel();

				if (null != PackageSending)
				{
					PackageSending(this, EventArgs.Empty);
				}

				//Apply package to server
				log.SendingData();
				// The whole package goes to the server in one ApplyPackage call. Nothing is
				// applied resource by resource.
				using (FileStream fileStream = new FileStream(mTemporaryPackageFile, FileMode.Open))
				{
					mConfiguration.Connection.ApplyPackage(fileStream);
					fileStream.Close();
				}
			}
			finally
			{
				// This runs on success, failure and cancellation alike, and it deletes the
				// temporary folder together with the package file.
				ClearTempVariables();
			}
		}

		private delegate void AddResourceToPackage(string resourceIdWithoutSuffix, Stream stream);

		/// <summary>
		/// Returns false, without adding anything, when a ResourceAdding handler cancels or when
		/// the resource already exists and overriding is off. Handlers may rename the resource; the
		/// new id is passed back through the ref parameter. For example, "Folder/Name" with suffix
		/// "LayerDefinition" is added as "Folder/Name.LayerDefinition".
		/// </summary>
		private bool PublishResource(ref string resourceIdWithoutSuffix, string suffix, string content, AddResourceToPackage addDelegate, PublishLog log)
		{
			Stream stream = null;

			try
			{
				ResourceAddingEventArgs args = new ResourceAddingEventArgs(log, resourceIdWithoutSuffix, suffix, content);
				FireResourceAdding(args);
				if (args.Cancel)
				{
					// A handler may cancel without giving a reason. In that case the resource is
					// skipped silently, with no warning in the log.
					if (!string.IsNullOrEmpty(args.CancelReason))
					{
						log.AddWarning(args.CancelReason);
					}
					return false;
				}

				content = args.Content;
				resourceIdWithoutSuffix = args.ResourceIdWithoutSuffix;
				string resourceId = string.Format("{0}.{1}", resourceIdWithoutSuffix, suffix);

				if (!mConfiguration.IsExistingResourceOverriden
					&& mConfiguration.Connection.NewResourceInfo(resourceId).Exists)
				{
					log.AddError(string.Format(Resources.ResultLog_ResourceAlreadyExists, resourceId));
					return false;
				}

				// The capacity is the character count, which only serves as a size hint. The UTF-8
				// bytes can be longer, and the stream grows as needed.
				stream = new MemoryStream(content.Length);
				byte[] bytes = Encoding.UTF8.GetBytes(content);
				stream.Write(bytes, 0, bytes.Length);
				stream.Flush();
				// The stream is rewound so the add delegate reads the content from the start.
				stream.Position = 0;
				addDelegate(resourceIdWithoutSuffix, stream);
				// Cancellation is checked after every resource added, which is the finest point at
				// which a publish can stop.
				CheckCancel();
				return true;
			}
			finally
			{
				try
				{
					if (null != stream)
					{
						stream.Close();
					}
				}
				catch (IOException)
				{
				}
			}
		}

		private void PublishLayer(string layerWithoutSuffix, Stream layerStream)
		{
			mPackageWriter.AddLayer(layerWithoutSuffix, layerStream, null);
		}

		/// <summary>
		/// This resets the per-run state so the singleton instance can run another publish. A
		/// failure to delete the temporary folder is ignored and leaves the folder on disk.
		/// </summary>
		private void ClearTempVariables()
		{
			mConfiguration = null;
			mTemporaryPackageFile = null;
			mDWGFolderNames.Clear();
			mLayerNames.Clear();
			mLayerGroupNames.Clear();
			mIsSyncPublishCancelled = false;
			mFeatureSourceNames.Clear();
			mMapNames.Clear();
			mTempLayers.Clear();
			mTempMapExtent = null;

			mPublishedFDOResources.Clear();

			if (Directory.Exists(mTemporaryFolder))
			{
				try
				{
					Directory.Delete(mTemporaryFolder, true);
				}
				catch (Exception)
				{
				}
			}
			mTemporaryFolder = null;
		}

		/// <summary>
		/// When there is no worker, the progress handler runs synchronously on the publishing
		/// thread.
		/// </summary>
		private void ReportProgress(int number, PublishLog log)
		{
			if (null != mWorker)
			{
				mWorker.ReportProgress(number, log);
			}
			else
			{
				Worker_ProgressChanged(this, new ProgressChangedEventArgs(number, log));
			}
		}

		/// <summary>
		/// This walks from groupNewName up the parent links until it reaches endName or a group
		/// that is not in the mapping, building a path with the root first. For example, C has
		/// parent B and B has parent A; with endName A the result is "B/C". The result is empty
		/// when groupNewName equals endName.
		/// </summary>
		private string GetLayerPath(Dictionary<string, GroupInMap> groupNewNameMapping, string groupNewName, string endName)
		{
			string layerPath = string.Empty;
			string currentName = groupNewName;
			GroupInMap groupInMap = null;
			if (0 != string.Compare(groupNewName, endName, StringComparison.Ordinal))
			{
				while (null != currentName
					&& groupNewNameMapping.TryGetValue(currentName, out groupInMap)
					&& null != groupInMap)
				{
					layerPath = currentName + (string.IsNullOrEmpty(layerPath) ? string.Empty : ("/" + layerPath));
					currentName = groupInMap.ParentGroupName;
					if (0 == string.Compare(currentName, endName, StringComparison.Ordinal))
					{
						break;
					}
				}
			}

			return layerPath;
		}

		private SiteConnection GetSiteConnection()
		{
			PublishConfiguration config = mConfiguration;
			return null == config ? null : config.Connection;
		}

		private static SiteConnection GetNullSiteConnection()
		{
			return null;
		}
		#endregion

		#region Package

		/// <summary>
		/// Names are made unique per run by appending a counter. If "Plan" and "Plan (1)" are
		/// already taken, the result is "Plan (2)". The result is recorded, so the next call sees
		/// it as taken. The comparison is ordinal and case-sensitive. The four methods that follow
		/// use the same scheme for their own name lists.
		/// </summary>
		private string GetUniqueDWGFolderName(string candidate)
		{
			string result = candidate;
			int iSuffix = 1;
			if (mDWGFolderNames.Contains(candidate))
			{
				do
				{
					result = string.Format("{0} ({1})", candidate, iSuffix);
					iSuffix++;
				} while (mDWGFolderNames.Contains(result));
			}

			mDWGFolderNames.Add(result);

			return result;
		}

		private string GetUniqueFeatureSourceName(string candidate)
		{
			string result = candidate;
			int iSuffix = 1;
			if (mFeatureSourceNames.Contains(candidate))
			{
				do
				{
					result = string.Format("{0} ({1})", candidate, iSuffix);
					iSuffix++;
				} while (mFeatureSourceNames.Contains(result));
			}

			mFeatureSourceNames.Add(result);

			return result;
		}

		private string GetUniqueLayerName(string candidate)
		{
			string result = candidate;
			int iSuffix = 1;
			if (mLayerNames.Contains(candidate))
			{
				do
				{
					result = string.Format("{0} ({1})", candidate, iSuffix);
					iSuffix++;
				} while (mLayerNames.Contains(result));
			}

			mLayerNames.Add(result);

			return result;
		}

		private string GetUniqueLayerGroupName(string candidate)
		{
			string result = candidate;
			int iSuffix = 1;
			if (mLayerGroupNames.Contains(candidate))
			{
				do
				{
					result = string.Format("{0} ({1})", candidate, iSuffix);
					iSuffix++;
				} while (mLayerGroupNames.Contains(result));
			}

			mLayerGroupNames.Add(result);

			return result;
		}

		private string GetUniqueMapName(string candidate)
		{
			string result = candidate;
			int iSuffix = 1;
			if (mMapNames.Contains(candidate))
			{
				do
				{
					result = string.Format("{0} ({1})", candidate, iSuffix);
					iSuffix++;
				} while (mMapNames.Contains(result));
			}

			mMapNames.Add(result);

			return result;
		}

		private unsafe MdfModel.Version* GetApplicationDefinitionVersion()
		{
			return QueryVersion(mAppDefVersionQuerying);
		}

		private unsafe MdfModel.Version* GetWebLayoutVersion()
		{
			return QueryVersion(mWebLayoutVersionQuerying);
		}

		private unsafe MdfModel.Version* GetMapDefinitionVersion()
		{
			return QueryVersion(mMapDefVersionQuerying);
		}

		private unsafe MdfModel.Version* GetLayerDefinitionVersion()
		{
			return QueryVersion(mLayerDefVersionQuerying);
		}

		private unsafe MdfModel.Version* GetSymbolDefinitionVersion()
		{
			return QueryVersion(mSymbolDefVersionQuerying);
		}

		private unsafe MdfModel.Version* GetFeatureSourceVersion()
		{
			return QueryVersion(mFeatureSourceDefVersionQuerying);
		}

		private unsafe MdfModel.Version* GetDrawingSourceVersion()
		{
			return QueryVersion(mDrawingSourceDefVersionQuerying);
		}

		/// <summary>
		/// Handlers are called in order until one sets Handled or Cancel. The result is null unless
		/// a handler handled the query without cancelling.
		/// </summary>
		private string GetApplicationDefinitionTemplate()
		{
			ApplicationDefinitionTemplateQueryingEventArgs args = new ApplicationDefinitionTemplateQueryingEventArgs();
			if (null != mAppDefTemplateQuerying)
			{
				Delegate[] handlers = mAppDefTemplateQuerying.GetInvocationList();
				for (int i = 0; i < handlers.Length; i++)
				{
					((EventHandler<ApplicationDefinitionTemplateQueryingEventArgs>)handlers[i])(this, args);
					if (args.Handled || args.Cancel)
						break;
				}
			}
			return (!args.Cancel && args.Handled) ? args.TemplateUrl : null;
		}

		private void FireInitialViewQuerying(InitialViewQueryingEventArgs args)
		{
			if (null != mInitialViewQuerying)
			{
				Delegate[] handlers = mInitialViewQuerying.GetInvocationList();
				for (int i = 0; i < handlers.Length; i++)
				{
					((EventHandler<InitialViewQueryingEventArgs>)handlers[i])(this, args);
					if (args.Handled || args.Cancel)
						break;
				}
			}
		}

		/// <summary>
		/// The client is asked to choose only when there are two or more maps. An empty list gives
		/// null, and a single map is returned directly.
		/// </summary>
		private string GetDefaultMapName(IList<string> nameList)
		{
			if (0 == nameList.Count)
			{
				return null;
			}
			else if (1 == nameList.Count)
			{
				return nameList[0];
			}
			MapNameQueryingEventArgs args = new MapNameQueryingEventArgs(nameList);

			if (null != mMapNameQuerying)
			{
				Delegate[] handlers = mMapNameQuerying.GetInvocationList();
				for (int i = 0; i < handlers.Length; i++)
				{
					((EventHandler<MapNameQueryingEventArgs>)handlers[i])(this, args);
					if (args.Handled || args.Cancel)
						break;
				}
			}
			return (!args.Cancel && args.Handled) ? args.MapName : null;
		}

		private void FireResourceAdding(ResourceAddingEventArgs args)
		{
			if (null != mResourceAdding)
			{
				Delegate[] handlers = mResourceAdding.GetInvocationList();
				for (int i = 0; i < handlers.Length; i++)
				{
					((EventHandler<ResourceAddingEventArgs>)handlers[i])(this, args);
					if (args.Handled || args.Cancel)
						break;
				}
			}
		}

		/// <summary>
		/// Only Cancel stops the handler chain here, and Handled is ignored. A file is copied
		/// unless some handler cancels, including when no handler is attached.
		/// </summary>
		private bool IsDataFileCopy(string fileName)
		{
			DataFileCopyEventArgs args = new DataFileCopyEventArgs(fileName);
			if (null != mDataFileCopying)
			{
				Delegate[] handlers = mDataFileCopying.GetInvocationList();
				for (int i = 0; i < handlers.Length; i++)
				{
					((EventHandler<DataFileCopyEventArgs>)handlers[i])(this, args);
					if (args.Cancel)
						break;
				}
			}
			return !args.Cancel ? true : false;
		}

		#endregion

		/// <summary>
		/// Checks to see if the process was cancelled.
		/// </summary>
		private void CheckCancel()
		{
			// Throws CancelPublishException. The callers of Publish catch it and record the
			// cancellation in the log.
			if (null != mWorker)
			{
				if (mWorker.CancellationPending)
				{
					throw new CancelPublishException(Resources.ErrorMessage_UserCancelled);
				}
			}
			else if (mIsSyncPublishCancelled)
			{
				throw new CancelPublishException(Resources.ErrorMessage_UserCancelled);
			}
		}

		/// <summary>
		/// Gets the configuration
		/// </summary>
		public PublishConfiguration Configuration
		{
			get { return mConfiguration; }
		}

		/// <summary>
		/// Gets the package writer
		/// </summary>
		public PackageWriter Writer
		{
			get { return mPackageWriter; }
		}

		/// <summary>
		/// Gets the temporary package path and the file name
		/// </summary>
		public string TemporaryPackageFile
		{
			get { return mTemporaryPackageFile; }
		}

		/// <summary>
		/// Gets the temporary folder
		/// </summary>
		public string TemporaryFolder
		{
			get { return mTemporaryFolder; }
		}

		#region Members

		/// <summary>
		/// The publisher singleton instance.
		/// </summary>
		private static MapPublisher mInstance;

		/// <summary>
		/// Indicates that a non-waiting publish has been cancelled.
		/// </summary>
		private bool mIsSyncPublishCancelled;

		/// <summary>
		/// The background worker responsible to publish in another thread
		/// </summary>
		private BackgroundWorker mWorker;

		/// <summary>
		/// The configuration that contains all the user settings.
		/// </summary>
		private PublishConfiguration mConfiguration;

		/// <summary>
		/// The package writer that is used to build the package for publish
		/// </summary>
		private PackageWriter mPackageWriter;

		/// <summary>
		/// The path to the temporary package file
		/// </summary>
		private string mTemporaryPackageFile;

		/// <summary>
		/// The path to the temporary folder
		/// </summary>
		private string mTemporaryFolder;

		/// <summary>
		/// The temp layers that publish.
		/// </summary>
		private List<LayerInMap> mTempLayers;

		/// <summary>
		/// The temp groups that publish in map.
		/// </summary>
		private List<GroupInMap> mTempGroups;

		private MapExtent mTempDWGExtent;

		private MapExtent mTempMapExtent;

		#region Queryeing & Added Event Handlers
		private EventHandler<ResourceAddingEventArgs> mResourceAdding;
		private EventHandler<DataFileCopyEventArgs> mDataFileCopying;
		private EventHandler<MDFVersionQueryingEventArgs> mAppDefVersionQuerying;
		private EventHandler<MDFVersionQueryingEventArgs> mWebLayoutVersionQuerying;
		private EventHandler<MDFVersionQueryingEventArgs> mMapDefVersionQuerying;
		private EventHandler<MDFVersionQueryingEventArgs> mLayerDefVersionQuerying;
		private EventHandler<MDFVersionQueryingEventArgs> mSymbolDefVersionQuerying;
		private EventHandler<MDFVersionQueryingEventArgs> mFeatureSourceDefVersionQuerying;
		private EventHandler<MDFVersionQueryingEventArgs> mDrawingSourceDefVersionQuerying;
		private EventHandler<ApplicationDefinitionTemplateQueryingEventArgs> mAppDefTemplateQuerying;
		private EventHandler<InitialViewQueryingEventArgs> mInitialViewQuerying;
		private EventHandler<MapNameQueryingEventArgs> mMapNameQuerying;
		private EventHandler<PasswordQueryingEventArgs> mPasswordQuerying;
		#endregion

		/// <summary>
		/// Gets all the DWG names
		/// </summary>
		private List<string> mDWGFolderNames;
		private List<string> mFeatureSourceNames;
		private List<string> mLayerNames;
		private List<string> mLayerGroupNames;
		private List<string> mMapNames;

		/// <summary>
		/// Gets the resource mapping the resource path in fusion schema to the temporary names
		/// </summary>
		private Dictionary<string, string> mPublishedFDOResources;

		#endregion
	}
}
