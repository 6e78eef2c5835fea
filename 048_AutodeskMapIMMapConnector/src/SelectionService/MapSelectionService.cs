#region

using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.Map.IM.Display.GraphicsGeneration;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.GwsInterface;
using Autodesk.Map.IM.Map.MapServices.MapInterfaceService;
using Autodesk.Map.IM.Map.MapServices.SelectionService;
using Autodesk.Map.IM.MapConnector.Properties;
using Autodesk.Map.IM.Services;
using JetBrains.Annotations;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Map.PromptResults;
using Application = Autodesk.Map.IM.Forms.Application;
using Document = Autodesk.AutoCAD.ApplicationServices.Document;

#endregion

namespace Autodesk.Map.IM.MapConnector.SelectionService
	{
	#region SelectionService

	/// <summary>
	/// Implements the selection service.
	/// </summary>
	public class MapSelectionService : ISelectionService
		{
		/// <summary>
		/// Reference to the map interface.
		/// </summary>
		private readonly MapGWSInterface mapInterface;

		/// <summary>
		/// Xrefs for the currently active document.
		/// </summary>
		private AcadDocumentDatas acadDocumentDatas;

		/// <summary>
		/// Flag indicating if this object was disposed.
		/// </summary>
		private bool disposed;

		#region Constructors and Destructor

		/// <summary>
		/// MapSelectionService constructor.
		/// </summary>
		/// <param name="application">Current application.</param>
		public MapSelectionService([NotNull] Application application)
			{
			// The cast yields null when the service is missing or of another type, so the
			// selection methods depend on mapInterface having been set here.
			IMapInterfaceService mapInterfaceService = application.Services.GetService(typeof(IMapInterfaceService)) as
				                                          IMapInterfaceService;
			// Without this service mapInterface stays null, and every later call on it fails with
			// a NullReferenceException.
			if (mapInterfaceService != null)
				{
				mapInterface = mapInterfaceService.MapInterface as MapGWSInterface;
				}

			// Created eagerly so Dispose always has an instance to release.
			acadDocumentDatas = new AcadDocumentDatas();
			}

		/// <summary>
		/// Destructor.
		/// </summary>
		~MapSelectionService()
			{
			// Only the finalizer path reaches this, so Dispose(false) releases no managed objects.
			if (!disposed)
				{
				Dispose(false);
				}
			}

		#endregion

		#region ISelectionService Members

		/// <summary>
		/// Select a feature.
		/// </summary>
		/// <param name="promptMessage">Prompt message.</param>
		/// <returns>Map prompt feature result.</returns>
		[NotNull]
		public MapPromptFeatureResult SelectFeature(string promptMessage)
			{
			// Defaults to resolving the pick through a view, the same as
			// SelectFeature(promptMessage, false).
			return SelectFeature(promptMessage, false);
			}

		/// <summary>
		/// Select a feature.
		/// </summary>
		/// <param name="promptMessage">Prompt message.</param>
		/// <param name="returnViews">Return View data or Featureclass data.</param>
		/// <returns>Map prompt feature result.</returns>
		[NotNull]
		public MapPromptFeatureResult SelectFeature(string promptMessage, bool returnViews)
			{
			// set the return to the unknown error
			MapPromptStatus status = MapPromptStatus.UnknownError;
			// create the future feature
			Feature feature = null;
			// create the future feature indices
			int pointIndex = -1;
			// Both indices stay -1 unless a pick point is present and CalculatePointIndexes sets
			// them.
			int segmentIndex = -1;

			// An empty prompt falls back to the localized default text, so the user is never shown
			// a blank prompt.
			if (string.IsNullOrEmpty(promptMessage))
				{
				promptMessage = Resources.sSelectEntities;
				}

			// A blocked map returns MapIsBlocked without touching the document, and the user is
			// told why.
			if (!mapInterface.IsAccessible)
				{
				status = MapPromptStatus.MapIsBlocked;
				mapInterface.ShowIsBlockedMessage();
				}
			else if (Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument != null)
				{
				// get the active document
				Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;

				// ReSharper disable AccessToDisposedClosure
				// Please don't solve this with refactoring because the using statement must be inline with the AutoCAD Source Code
				using (DocumentLock docLock = doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
					{
					// check the aquiring of the document lock
					if (docLock != null)
						{
						// The getter is disposed before the document lock, because its using block
						// is nested inside the lock's block.
						using (var gwsInterfaceGetter = new GwsInterfaceGetter(doc))
							{
							// set the focus
							mapInterface.SetFocus();

							// The second argument of FeatureInfo is true for the single pick here
							// and false in SelectFeatures.
							GwsInterface.GwsInterface gws = gwsInterfaceGetter.GwsInterface;

							// let the user pick the object
							GwsFeatureInfoSelectionResult infoSelectionResult = gws.FeatureInfo(promptMessage, true, true);
							// Only the first picked entity is used, even when several come back.
							var featureInfos = infoSelectionResult.FeatureInfos;
							if (infoSelectionResult.Status != GwsFeatureInfoSelectionStatus.Success ||
							    featureInfos == null || featureInfos.Count == 0)
								{
								// The selection status is mapped to MapPromptStatus by name, so
								// each GwsFeatureInfoSelectionStatus member needs a
								// MapPromptStatus member of the same name, or Enum.Parse throws. A
								// Success status with no features also lands here and maps to
								// Success with a null feature.
								status = (MapPromptStatus) Enum.Parse(typeof (MapPromptStatus), infoSelectionResult.Status.ToString());
								}
							else
								{
								// get a result feature info
								GwsFeatureInfo featureInfo = featureInfos[0];

								// An entity with no feature data link has no feature class to
								// read, so it is reported rather than resolved.
								if(featureInfo.TopobaseInfo == null)
									{
									status = MapPromptStatus.VectorDataOnlyAvailableForFeatureDataLinks;
									}
								else
									{
									// iterate thru the connections
									foreach (TBConnection tmpConnection in mapInterface.ValidConnections)
										{
										// check the data store connection
										if (tmpConnection.Identifier.EqualsDataSource(featureInfo.TopobaseInfo.DataStoreConnection.Identifier))
											{
											// search for the featureclass
											FeatureClass featureClass = tmpConnection.FeatureClasses[featureInfo.TopobaseInfo.FeatureClassName];
											// A connection whose data source matches but that
											// lacks the class still ends the search through the
											// break below, leaving the status at UnknownError.
											if (featureClass != null)
												{

												// check for a view
                                                if (!returnViews && mapInterface.GetFeatureClassFromView(mapInterface.GetConnectionHandle(tmpConnection),
                                                    featureClass, featureInfo.TopobaseInfo.Fid, out FeatureClass viewFeatureClass) 

                                                    && viewFeatureClass != null
                                                    )
													{
													// use the featureclass of the view
													featureClass = viewFeatureClass;
													}

												// get the feature
												feature = featureClass.GetFeature(featureInfo.TopobaseInfo.Fid);
												// A missing feature id leaves the status at
												// UnknownError and the feature null.
												if (feature != null)
													{
													// our work is done, if all above is OK
													status = MapPromptStatus.Success;

													// check if the pick point is valid
													if (featureInfo.AutoCadInfo.PickPoint != null)
														{
														// calculate the indexes
														status = mapInterface.CalculatePointIndexes(feature, featureInfo,
														                                            out pointIndex, out segmentIndex);
														}
													}
												}
											// Only the first connection whose data source matches
											// is searched.
											break;
											}
										}
									}
								} // if
							} // using
						}
					}// ReSharper restore AccessToDisposedClosure
				}
			else
				{
				// With no open drawing there is no lock to take, so the call ends here.
				status = MapPromptStatus.NoActiveDocument;
				}

			// return the result
			var result = new MapPromptFeatureResult(status, feature, pointIndex, segmentIndex);
			return result;
			}

		/// <summary>
		/// Select features.
		/// </summary>
		/// <param name="promptMessage">Prompt message.</param>
		/// <returns>Map prompt feature list result.</returns>
		[NotNull]
		public MapPromptFeatureListResult SelectFeatures(string promptMessage)
			{
			// Defaults to resolving each pick through a view.
			return SelectFeatures(promptMessage, false);
			}

		/// <summary>
		/// Select features.
		/// </summary>
		/// <param name="promptMessage">Prompt message.</param>
		/// <param name="returnViews">Return views.</param>
		/// <returns>Map prompt feature list result.</returns>
		[NotNull]
		public MapPromptFeatureListResult SelectFeatures(string promptMessage, bool returnViews)
			{
			// set the return to the unknown error
			MapPromptStatus status = MapPromptStatus.UnknownError;
			// create the future feature
			FeatureList feat = new FeatureList();

			if (string.IsNullOrEmpty(promptMessage))
				{
				promptMessage = Resources.sSelectEntities;
				}

			// Uses the same blocked-map handling as SelectFeature.
			if (!mapInterface.IsAccessible)
				{
				status = MapPromptStatus.MapIsBlocked;
				mapInterface.ShowIsBlockedMessage();
				}
			else if (Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument != null)
				{
				// get the active document
				Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;

				// ReSharper disable AccessToDisposedClosure
				// Please don't solve this with refactoring because the using statement must be inline with the AutoCAD Source Code
				using (DocumentLock docLock = doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
					{
					// check the aquiring of the document lock
					if (docLock != null)
						{
						// The second argument of FeatureInfo is false, which allows several
						// entities to be picked.
						using (var gwsInterfaceGetter = new GwsInterfaceGetter(doc))
							{
							// set the focus
							mapInterface.SetFocus();

							GwsInterface.GwsInterface gws = gwsInterfaceGetter.GwsInterface;

							// let the user pick the object
							GwsFeatureInfoSelectionResult infoSelectionResult = gws.FeatureInfo(promptMessage, false, true);
							var featureInfos = infoSelectionResult.FeatureInfos;
							if (infoSelectionResult.Status != GwsFeatureInfoSelectionStatus.Success ||
							    featureInfos == null || featureInfos.Count == 0)
								{
								// Uses the same name-based status mapping as SelectFeature, so the
								// two enums must keep matching names.
								status = (MapPromptStatus) Enum.Parse(typeof (MapPromptStatus), infoSelectionResult.Status.ToString());
								}
							else
								{
								// our primary work is done, if all above is OK
								status = MapPromptStatus.Success;
								// iterate thru the connections
								foreach (TBConnection tmpConnection in mapInterface.ValidConnections)
									{
									// Connections form the outer loop, so the result is grouped by
									// connection rather than kept in pick order. A feature that
									// matches two connections is added twice.
									foreach (GwsFeatureInfo featureInfo in featureInfos)
										{
										// check the data store connection
										if (featureInfo.TopobaseInfo != null &&
										    tmpConnection.Identifier.EqualsDataSource(featureInfo.TopobaseInfo.DataStoreConnection.Identifier))
											{
											// search for the featureclass
											FeatureClass featureClass = tmpConnection.FeatureClasses[featureInfo.TopobaseInfo.FeatureClassName];
											// Entities with no data link or an unknown class are
											// skipped silently, and the status still reports
											// Success.
											if (featureClass != null)
												{
												FeatureClass tmpFeatureClass;
												// check for a view
												if (!returnViews && mapInterface.GetFeatureClassFromView(mapInterface.GetConnectionHandle(tmpConnection),
												                                                         featureClass, featureInfo.TopobaseInfo.Fid,
												                                                         out tmpFeatureClass)
												    && tmpFeatureClass != null)
													{
													// use the featureclass of the view
													featureClass = tmpFeatureClass;
													}

												// get the feature
												Feature tmpFeature = featureClass.GetFeature(featureInfo.TopobaseInfo.Fid);
												// Only features that resolve are added, so an empty
												// list can come with Success.
												if (tmpFeature != null)
													{
													// add the feature to the result list
													feat.Add(tmpFeature);
													}
												}
											}
										}
									}
								}
							}
						}
					} // ReSharper restore AccessToDisposedClosure
				}
			else
				{
				status = MapPromptStatus.NoActiveDocument;
				}

			// return the result
			MapPromptFeatureListResult result = new MapPromptFeatureListResult(status, feat);
			return result;
			}

		#endregion

		#region IService Members

		/// <summary>
		/// Check if the service is compatible with the given version.
		/// </summary>
		/// <param name="service">Service to compare with.</param>
		/// <returns>True if compatible.</returns>
		public bool IsCompatible(IService service)
			{
			// Reports every service as compatible.
			return true;
			}

		/// <summary>
		/// Register the services this service requires.
		/// </summary>
		public void RegisterRequiredServices()
			{
			}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Dispose method.
		/// </summary>
		public void Dispose()
			{
			// check if already disposed
			if (!disposed)
				{
				// The flag is set after the release, so a second Dispose call does nothing.
				Dispose(true);
				disposed = true;
				GC.SuppressFinalize(this);
				}
			}

		/// <summary>
		/// Dispose method.
		/// </summary>
		/// <param name="disposing">True when called from Dispose.</param>
		protected virtual void Dispose(bool disposing)
			{
			if (disposing)
				{
				// Null-checked because Dispose(true) sets the field to null, and a derived
				// override may run this again.
				if (acadDocumentDatas != null)
					{
					acadDocumentDatas.Dispose();
					}
				acadDocumentDatas = null;
				}
			}

		#endregion
		}

	#endregion
	}
