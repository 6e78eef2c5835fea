using System;
using System.Collections.Generic;
using System.Globalization;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Gis.Map.DisplayManagement;
using Autodesk.Gis.Map.Platform;
using Autodesk.Gis.Map.Project;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.Plot.Data;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using TransactionManager = Autodesk.AutoCAD.ApplicationServices.TransactionManager;

namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	/// This class stores temporary external DWG files that have been created at runtime (by plotting, i.e. as a result of the PltApiControlCenter calling
	/// methods from here).
	/// <para>
	/// In order to avoid plotting a DWG file built from a display model map into an AcMapDwgLayout again and again, this class should be instatiated
	/// only once per plot DWG file and only one class.
	/// </para>
	/// </summary>
	public partial class PltExternalDrawingRepository : IDisposable
	{
		/// <summary>
		/// Returns the AutoCAD/AutoCAD Map 3D DWG file containing an export of the IDisplayModelMap to be plotted by the IPlotMap (if any)
		/// </summary>
		/// <param name="plotMap">an IPlotMap</param>
		/// <returns>the name of the DWG file of this IPlotMap (if any)</returns>
		/// <exception cref="ArgumentNullException">if plotMap == null</exception>
		public string GetFilename(IPlotMap plotMap)
		{
			string result = null;
			VerifyPlotMap(plotMap);
			//if we have already created an external DWG file, we can reuse it:
			if (knownFiles.TryGetValue(plotMap, out result))
			{
				return result;
			}//if
			
			return null;
		}//function GetFilename
		
		/// <summary>
		/// Returns, whether an AutoCAD/AutoCAD Map3D DWG file containing an export of an IDisplayModelMap to be plotted by an IPlotMap exists
		/// </summary>
		/// <param name="plotMap">an IPlotMap</param>
		/// <param name="dwgFileName">receives the name of the DWG file of this IPlotMap (if any)</param>
		/// <returns>whether a DWG file is associated with this IPlotMap</returns>
		/// <exception cref="ArgumentNullException">if plotMap == null</exception>
		public bool Contains(IPlotMap plotMap, ref string dwgFileName)
		{
			VerifyPlotMap(plotMap);
			return knownFiles.TryGetValue(plotMap, out dwgFileName);
		}//function Contains

		/// <summary>
		/// Returns, whether an existing open DWG file is associated with this IPlotMap
		/// </summary>
		/// <param name="plotMap">an IPlotMap</param>
		/// <returns>whether an existing open DWG file is associated with this IPlotMap</returns>
		/// <exception cref="ArgumentNullException">if plotMap == null</exception>
		public bool Contains(IPlotMap plotMap)
		{
			string dwgFileName = null;
			VerifyPlotMap(plotMap);
			return knownFiles.TryGetValue(plotMap, out dwgFileName);
		}//function Contains

		/// <summary>
		/// Deletes the AutoCAD/AutoCAD Map 3D DWG file, if there is any associated with an IPlotMap, also deleting the association
		/// from the IPlotMap to the DWG file
		/// </summary>
		/// <param name="plotMap">an IPlotMap</param>
		/// <returns>true, if the DWG file was found and could be deleted and if the association was then also deleted,
		/// false otherwise</returns>
		/// <exception cref="ArgumentNullException">if plotMap == null</exception>
		public bool Delete(IPlotMap plotMap)
		{
			string dwgFileName = null;
			
			VerifyPlotMap(plotMap);

			//remove the cached AutoCAD block for this plot map as well:
			knownBlocks.Remove(plotMap);
			
			//remove the cached length unit information for this plot map as well
			lengthUnits.Remove(plotMap);
			if (knownFiles.TryGetValue(plotMap, out dwgFileName))
			{
				//try to remove the association to the DWG file - or abort if not found:
				knownFiles.Remove(plotMap);
				//try to delete the DWG file - or abort if not found:
				return PltApiUtils.SafeDeleteFile(dwgFileName);
			}
			else
			{//no DWG file for this plot map found, so we're done
				// Having nothing to delete counts as success.
				return true;
			}//if
		}//function Delete

		/// <summary>
		/// Deletes all AutoCAD/AutoCAD Map 3D DWG files previously created plot map and also deleting the corresponding associations
		/// </summary>
		/// <returns>true, if any DWG file was found and could be deleted and if the associations were then also deleted,
		/// false otherwise</returns>
		public bool DeleteAll()
		{
			bool result = true;
			
			// Delete removes the key from knownFiles, so a fresh enumerator is taken every round
			// and the collection is never modified while it is being enumerated.
			while (0 != knownFiles.Count)
			{
				using (IEnumerator<KeyValuePair<IPlotMap, string>> firstKnownMap = knownFiles.GetEnumerator())
				{
					if (firstKnownMap.MoveNext())
					{
						// The non-short-circuit & makes Delete run for every map even after a
						// failure, while the result still records any failure.
						result = Delete(firstKnownMap.Current.Key) & result;
					}//if
				}//using
			}//while
			
			return result;
		}//function DeleteAll

		/// <summary>
		/// Creates a new AutoCAD/AutoCAD Map 3D DWG file containing an export of an IDisplayModelMap to be plotted by an IPlotMap.
		/// If this method is called with the same arguments multiple times, the first DWG file created for a particular IPlotMap is cached
		/// and won't be created again for the same IPlotMap
		/// </summary>
		/// <param name="plotMap">an IPlotMap to create the DWG file for</param>
		/// <param name="applySpatialFilter">whether to apply a spatial filter to the mapping stored in plotMap and used while
		/// exporting the IDisplayModelMap to a DWG file for plotting</param>
		/// <param name="lookupRepositories">zero or more external repositories for publishing definitions to look up resources
		/// as described in <c>IPlotBase.GetPublishingDefinition(IDisplayModelMap, ICollection{IDisplayModelRepository})</c></param>
		/// <returns>the name of the newly created DWG file</returns>
		public string AddToRepository(IPlotMap plotMap, bool applySpatialFilter, ICollection<IDisplayModelRepository> lookupRepositories)
		{
			VerifyPlotMap(plotMap);

			//check for the IPlotMap's availability
			if (!plotMap.IsCaptureDefined(CaptureDefinitions.WorldCapture | CaptureDefinitions.PlotCapture |
			                              CaptureDefinitions.Mapping | CaptureDefinitions.Connection))
			{
				throw new ArgumentException("The IPlotMap passed does not have all of its capturing parameters set - cannot create an external DWG for such an IPlotMap", "plotMap");
			}//if
			
			//make sure the IDisplayModelMap exists
			IDisplayModelMap resultDisplayModelMap = PltApiUtils.LoadDisplayModelMap(plotMap, lookupRepositories);
			if (null == resultDisplayModelMap)
			{
				throw new MapPlaceHolderInvalidException(plotMap, InvalidMapPlaceHolderConfigType.DisplayModelMap);
			}//if

			//apply spatial filter, if desired
			if(applySpatialFilter)
			{
				//modify the IPlotMap's IMapping by applying the spatial filter from the IDisplayModelMap to it
				PltApiUtils.ApplySpatialFilterToPlotMap(plotMap, resultDisplayModelMap);
			}//if
			
			return AddToRepository(plotMap, resultDisplayModelMap);
		}//function AddToRepository

		/// <summary>
		/// Creates a new external drawing from <i>toBeExportedToDwg</i> that can already be modified in any way that is desired, e.g. spatial filter applied,
		/// context stroke extensions stored in its <c>IMap.Context</c> applied (try <c>IDisplayModelMap.Normalize</c>) which makes the code behind much
		/// more robust.
		/// </summary>
		/// <param name="plotMap">the IPlotMap to create an external drawing for</param>
		/// <param name="toBeExportedToDwg">any display model map that has been created historically for plotting - it will be converted into an AutoCAD drawing</param>
		/// <returns>the name of the newly created external DWG drawing</returns>
		/// <exception cref="ArgumentNullException">if <i>toBeExportedToDwg</i> == null</exception>
		public string AddToRepository(IPlotMap plotMap, IDisplayModelMap toBeExportedToDwg)
		{
			string result = null;
			Document callingDoc = null;
			string tgtLayerName = null;
			MeasuringUnit nativeUnit = MeasuringUnit.None;
			KeyValuePair<string, MeasuringUnit> actCsInDrawing = default(KeyValuePair<string, MeasuringUnit>);
		
			if (null == toBeExportedToDwg)
			{
				throw new ArgumentNullException("toBeExportedToDwg");
			}//if
			
			VerifyPlotMap(plotMap);

			string dwgName = null;
			VerifyPlotMap(plotMap);
			if (knownFiles.TryGetValue(plotMap, out dwgName))
			{
				return dwgName;
			}
			
			//backup the active document, because exporting modifies it
			callingDoc = AcadApp.DocumentManager.MdiActiveDocument;
			
			//export the map into a temporary external DWG file
			tgtLayerName = GetExportTargetLayerName(string.Format(PltResources.Instance.GetString("string_exportTargetLayer"), plotMap.Feature.FID.ToString(CultureInfo.InvariantCulture)));
			result = new PltDisplayModelMapDwgHandler(true).ExportToDwg(toBeExportedToDwg, tgtLayerName);
			if (AcadApp.DocumentManager.MdiActiveDocument != callingDoc)
			{
				AcadApp.DocumentManager.MdiActiveDocument = callingDoc;
			}//if
			
			//extract the length unit:
			string csWesText = null;
			nativeUnit = MeasuringUnit.None;
			
			//fill both information to the cache, because we need it later on
			PltApiUtils.GetCsInfoFromDisplayModelMap(toBeExportedToDwg, plotMap.Connection, ref csWesText, ref nativeUnit);
			
			actCsInDrawing = new KeyValuePair<string, MeasuringUnit>(csWesText, nativeUnit);
			// Dictionary.Add throws on a duplicate key; the early return on a known file above
			// keeps a second entry for the same map from being added.
			lengthUnits.Add(plotMap, actCsInDrawing);
			
			// The file is registered last, so if the export or the unit lookup throws, no
			// half-filled entry remains in knownFiles.
			knownFiles.Add(plotMap, result);
			return result;
		} //function AddToRepository

		/// <summary>
		/// Creates a new PltDisplayModelMapBlockRefDescriptor for an IPlotMap which can then be inserted into a PltPlotDwg by using
		/// PltDisplayModelMapBlockRefDescriptor.InsertInto(PltPlotDwg, double, double, bool)
		/// <para>
		/// The block reference is scaled, rotated and clipped according to the capture parameters of the plot map
		/// </para>
		/// </summary>
		/// <param name="blockRefDesc">receives the newly created PltDisplayModelMapBlockRefDescriptor</param>
		/// <param name="plotMap">the IPlotMap to create a new PltDisplayModelMapBlockRefDescriptor for</param>
		/// <param name="targetMap">the AcMapMap to put the display model map to within its entrirety in the DWG file</param>
		/// <param name="lookupRepositories">zero or more external repositories for publishing definitions to look up resources
		/// as described in <c>IPlotBase.GetPublishingDefinition(IDisplayModelMap, ICollection{IDisplayModelRepository})</c></param>
		/// <exception cref="ArgumentNullException">if <i>plotMap</i> == null or <i>targetMap</i> == null</exception>
		public void InsertAsPreview(ref PltDisplayModelMapBlockRefDescriptor blockRefDesc, IPlotMap plotMap, AcMapMap targetMap, ICollection<IDisplayModelRepository> lookupRepositories)
		{
			LayerTableRecord toBeUpdated = default(LayerTableRecord);
			string auxDwgName = null;

			if (null == plotMap)
			{
				throw new ArgumentNullException("plotMap");
			}//if

			VerifyPlotMap(plotMap);

			if (null == targetMap)
			{
				throw new ArgumentNullException("targetMap");
			}//if

			VerifyPlotMap(plotMap);

			if (!knownFiles.TryGetValue(plotMap, out auxDwgName))
			{
				auxDwgName = AddToRepository(plotMap, true, lookupRepositories);
			}//if

			try
			{
				PltDisplayModelMapBlockDescriptor auxBlockDescriptor = default(PltDisplayModelMapBlockDescriptor);

				if (!knownBlocks.TryGetValue(plotMap, out auxBlockDescriptor))
				{
					//bring the display model map into the block table
					ImportIntoDwg(ref auxBlockDescriptor, plotMap);
					// Unlike InsertUnscaled, the imported descriptor is wrapped in a new
					// descriptor before it is used for the reference.
					auxBlockDescriptor = new PltDisplayModelMapBlockDescriptor(auxBlockDescriptor);
				}//if

				ObjectId auxBlockId = auxBlockDescriptor.BlockId;

				Document currentDoc = this.plotDwg.AcadDocument;
				Database currentDB = currentDoc.Database;

				TransactionManager tm = this.plotDwg.AcadDocument.TransactionManager;

				using (PltDocumentLocker plotDwgDocLock = new PltDocumentLocker(this.plotDwg.AcadDocument, false, false))
				{
					using (Transaction tr = tm.StartTransaction())
					{
						//make sure the block table is open
						ObjectId blkTableId = currentDB.BlockTableId;
						tm.GetObject(blkTableId, OpenMode.ForRead);

						//get the name of the incoming block
						string oldName = ((BlockTableRecord) tm.GetObject(auxBlockId, OpenMode.ForRead)).Name;

						//get the required information to override the default scale and adjust rotations:
						IPlotBase plotParent = plotMap.Parent;
						TBConnection csForParent = plotMap.Connection.Connection;

						MeasuringUnit angleUnitInCsForParent = csForParent.GetUnit(MeasuringUnitType.Angle);
						double parentRotationInAngleUnitInCsForParent = Conversion.FromUnitToUnit(plotParent.Rotation, angleUnitInCsForParent, MeasuringUnit.Radian);
						double plotMapRotationInAngleUnitInCsForParent = Conversion.FromUnitToUnit(plotMap.Orientation, angleUnitInCsForParent, MeasuringUnit.Radian);
					
						MeasuringUnit lengthUnitInCsForParent = csForParent.GetUnit(MeasuringUnitType.Length);

						// This indexer throws if no unit was cached; AddToRepository above always
						// fills it together with knownFiles.
						KeyValuePair<string, MeasuringUnit> actCsInDrawing = lengthUnits[plotMap];
						string csWesText = actCsInDrawing.Key;
						MeasuringUnit nativeUnit = actCsInDrawing.Value;
						double lengthUnitInCsInDrawingToLengthUnitInCsForParent = Conversion.FromUnitToUnit(1, nativeUnit, lengthUnitInCsForParent);
						
						//both scales, of IPlotMap and of IPlotBase are always relative to the length unit of the coordinate
						//system assigned to the IPlotBase
						Scale parentScale = plotParent.PlotScale;
						Scale mapScale = plotMap.PlotMapScale;
						// Block units are native drawing units, so the factor is parent
						// denominator over map denominator times the size of one native unit in
						// the parent's length unit. Example: parent 1:1000, map 1:500 and a
						// drawing in millimetres with the parent in metres gives 1000 / 500 *
						// 0.001 = 0.002.
						double insertScaleInLengthUnitInCsForParent = (parentScale.NormalizedDenominator / mapScale.NormalizedDenominator) * lengthUnitInCsInDrawingToLengthUnitInCsForParent;
						
						//the plot/paper capture describes the clipping area in coordinates of the layout's window corners calculated by the
						//symbol position given by the user - the clipping area is set for the scale specified
						Polygon plotMapPlotCap = plotMap.PlotCapture;
						
						// Only the first vertex of the plot capture ring is used as the reference
						// point for the map on the paper.
						Point plotCapturePoint = plotMapPlotCap[0];
						
						Point worldCapturePoint = plotMap.WorldCapture;
						
						//calculate the overall rotatiuon
						double totalRotationCcw = parentRotationInAngleUnitInCsForParent - plotMapRotationInAngleUnitInCsForParent;
						
						//get the layout map containing the block
						AcMapMapManagementService mapService = AcMapMapManagementService.GetInstance(currentDB);
						if (!string.Equals(mapService.CurrentMap.Name, targetMap.Name, StringComparison.Ordinal))
						{
							mapService.SetCurrentMap(targetMap);
						}//if

						//create a new layer within Autocad
						ObjectId layerId = PltApiUtils.CreateAutoCadLayer(currentDoc, oldName, ref toBeUpdated);

						//attach Xdata to the new layer
						PltXDataWriter xdWriterForNewLayer = new PltXDataWriter(toBeUpdated);
						xdWriterForNewLayer.AddValue("ADSK_TOPOBASE_PLOT_LAYER", toBeUpdated.ObjectId.Handle.Value);
						xdWriterForNewLayer.AddValue("ADSK_TOPOBASE_PLOT_LAYER_TYPE", 2L);
						xdWriterForNewLayer.AddValue("ADSK_TOPOBASE_PLOT_LAYER_MAP_FID", plotMap.Feature.FID);
						xdWriterForNewLayer.WriteXDataStack();

						// The layer must be committed and the document lock released before
						// CreateBlockReference, which opens its own lock and transaction on the
						// same document.
						tr.Commit();
						tr.Dispose();
						tm.FlushGraphics();
						plotDwgDocLock.Dispose();

						//create an insert with Xdata
						Point3d wcInitLoc = new Point3d(worldCapturePoint.X, worldCapturePoint.Y, worldCapturePoint.Z);
						Point3d pcInitLoc = new Point3d(plotCapturePoint.X, plotCapturePoint.Y, plotCapturePoint.Z);
						ObjectId blockIsertObj = CreateBlockReference(plotMap, PltBlockReferenceType.PreviewMap, auxBlockId, layerId, true, pcInitLoc, wcInitLoc, plotMapPlotCap, insertScaleInLengthUnitInCsForParent, totalRotationCcw);

						blockRefDesc = new PltDisplayModelMapBlockRefDescriptor(auxBlockDescriptor, blockIsertObj, layerId);
					}//using
				}
			}
			catch (Autodesk.AutoCAD.Runtime.Exception)
			{
				throw new PlotMapAutoCadBlockHandlingException(plotMap.DrawIndex, plotMap.Parent.Name);
			}
		}//function InsertAsPreview

		/// <summary>
		/// Creates a new PltDisplayModelMapBlockRefDescriptor for an IPlotMap which can then be inserted into a PltPlotDwg by using
		/// PltDisplayModelMapBlockRefDescriptor.InsertInto(PltPlotDwg, double, double, bool)
		/// <para>
		/// This version of the method does not touch or adjust the capture parameters (scale, mapping and so on)
		/// at all.
		/// </para>
		/// </summary>
		/// <param name="blockDesc">receives a newly created PltDisplayModelMapBlockRefDescriptor for a plot map not taking into account its capture parameters</param>
		/// <param name="plotMap">the IPlotMap to create a new PltDisplayModelMapBlockRefDescriptor for</param>
		/// <param name="lookupRepositories">zero or more external repositories for publishing definitions to look up resources
		/// as described in <c>IPlotBase.GetPublishingDefinition(IDisplayModelMap, ICollection{IDisplayModelRepository})</c></param>
		/// <exception cref="ArgumentNullException">if plotMap == null</exception>
		public void InsertUnscaled(ref PltDisplayModelMapBlockRefDescriptor blockDesc, IPlotMap plotMap, ICollection<IDisplayModelRepository> lookupRepositories)
		{
			LayerTableRecord toBeUpdated = null;
			string auxDwgName = null;

			if (null == plotMap)
			{
				throw new ArgumentNullException("plotMap");
			}//if

			VerifyPlotMap(plotMap);
			VerifyPlotMap(plotMap);

			//if the temproary DWG file has not been created so far, create it now:
			if (!knownFiles.TryGetValue(plotMap, out auxDwgName))
			{
				auxDwgName = AddToRepository(plotMap, true, lookupRepositories);
			}//if

			try
			{
				PltDisplayModelMapBlockDescriptor auxBlockDescriptor = null;
				
				if (!knownBlocks.TryGetValue(plotMap, out auxBlockDescriptor))
				{
					//bring the display model map into the block table
					ImportIntoDwg(ref auxBlockDescriptor, plotMap);
				}//if

				ObjectId auxBlockId = auxBlockDescriptor.BlockId;
				
				Document currentDoc = this.plotDwg.AcadDocument;
				Database currentDB = currentDoc.Database;

				TransactionManager tm = this.plotDwg.AcadDocument.TransactionManager;

				using (PltDocumentLocker plotDwgDocLock = new PltDocumentLocker(this.plotDwg.AcadDocument, false, false))
				{
					using (Transaction tr = tm.StartTransaction())
					{
						//make sure the block table is open
						ObjectId blkTableId = currentDB.BlockTableId;
						tm.GetObject(blkTableId, OpenMode.ForRead);
						
						//get the name of the incoming block
						string oldName = ((BlockTableRecord) tm.GetObject(auxBlockId, OpenMode.ForRead)).Name;
						string name = string.Format(PltResources.Instance.GetString("string_exportBlockRefLayerName"), oldName);

						//create a new layer within Autocad
						ObjectId layerId = PltApiUtils.CreateAutoCadLayer(currentDoc, name, ref toBeUpdated);

						//attach Xdata to the new layer
						PltXDataWriter xdWriterForNewLayer = new PltXDataWriter(toBeUpdated);
						xdWriterForNewLayer.AddValue("ADSK_TOPOBASE_PLOT_LAYER", toBeUpdated.ObjectId.Handle.Value);
						// Type 3 marks the layer of an unscaled insert, as opposed to type 2 used
						// for preview layers.
						xdWriterForNewLayer.AddValue("ADSK_TOPOBASE_PLOT_LAYER_TYPE", 3L);
						xdWriterForNewLayer.AddValue("ADSK_TOPOBASE_PLOT_LAYER_MAP_FID", plotMap.Feature.FID);
						xdWriterForNewLayer.WriteXDataStack();

						tr.Commit();
						tr.Dispose();
						tm.FlushGraphics();
						plotDwgDocLock.Dispose();

						//create an insert with Xdata
						ObjectId blockIsertObj = CreateBlockReference(plotMap, PltBlockReferenceType.DimDXFView, auxBlockId, layerId);
						blockDesc = new PltDisplayModelMapBlockRefDescriptor(auxBlockDescriptor, blockIsertObj, layerId);
					}//using
				}
			}
			catch (Autodesk.AutoCAD.Runtime.Exception)
			{
				throw new PlotMapAutoCadBlockHandlingException(plotMap.DrawIndex, plotMap.Parent.Name);
			}
		}//function InsertUnscaled

		/// <summary>
		/// Constructs a new instance
		/// </summary>
		/// <param name="plotDwg">a PltPlotDwg instance providing a Drawing Database to insert the DWG file into AbstractDwgLayouts</param>
		/// <exception cref="ArgumentNullException">if plotDwg == null</exception>
		internal PltExternalDrawingRepository(PltPlotDwg plotDwg)
		{
			if (null == plotDwg)
				throw new ArgumentNullException("plotDwg");

			this.plotDwg = plotDwg;

			knownFiles = new Dictionary<IPlotMap, string>();
			knownBlocks = new Dictionary<IPlotMap, PltDisplayModelMapBlockDescriptor>();
			lengthUnits = new Dictionary<IPlotMap, KeyValuePair<string, MeasuringUnit>>();
		}//constructor

		/// <summary>The AcadDocument being used</summary>
		private PltPlotDwg plotDwg;

	    /// <summary>
		/// This method imports a DWG file that has been created for an IPlotMap into the AutoCAD Block Table of the DWG file to be
		/// plotted in the future
		/// </summary>
		/// <param name="blockDescriptor">a block descriptor for the newly processed <i>plotMap</i></param>
		/// <param name="plotMap">the IPlotMap to create a block out of a file</param>
		/// <exception cref="InvalidOperationException">if there is no association to an external DWG file or no valid length unit available</exception>
		/// <exception cref="Autodesk.AutoCAD.Runtime.Exception">if some problems with the AutoCAD engine have occured</exception>
		private void ImportIntoDwg(ref PltDisplayModelMapBlockDescriptor blockDescriptor, IPlotMap plotMap)
		{
			PltDisplayModelMapBlockDescriptor p = null;
			PltDisplayModelMapBlockDescriptor imported = null;
			string filename;
			
			//if we have already created and imported an external DWG file, we can reuse it:
			if (knownBlocks.TryGetValue(plotMap, out p))
			{
				blockDescriptor = p;
			}
			else
			{
				filename = null;
				if (knownFiles.TryGetValue(plotMap, out filename) && !string.IsNullOrEmpty(filename))
				{
					MeasuringUnit lengthUnit = default(MeasuringUnit);
					KeyValuePair<string, MeasuringUnit> actCsInDrawing = default(KeyValuePair<string, MeasuringUnit>);
					bool containsCs = lengthUnits.TryGetValue(plotMap, out actCsInDrawing);
					if(containsCs)
					{
						lengthUnit = actCsInDrawing.Value;
						
						// Import only proceeds with a real length unit, because the block is
						// scaled from this unit; None or a non-length unit leads to the exception
						// below.
						if(MeasuringUnit.None != lengthUnit && MeasuringUnitType.Length == UnitDefinitions.UnitDef(lengthUnit).UnitType)
						{
							string tgtLayerName = GetExportTargetLayerName(string.Format(PltResources.Instance.GetString("string_exportTargetLayer"), plotMap.Feature.FID.ToString(CultureInfo.InvariantCulture)));
							new PltDisplayModelMapDwgHandler(true).ImportAsBlock(ref imported, plotMap, filename, tgtLayerName, plotDwg.AcadDocument, lengthUnit);
							
							p = imported;
							knownBlocks.Add(plotMap, p);
							blockDescriptor = p;
							return;
						}//if
					}//if

					throw new InvalidOperationException(string.Format("No valid length unit could be found for the DWG '{0}' - has been exported for IPlotMap with the FID [{1}]", filename, plotMap.Feature.FID));
				}
				else
				{
					throw new InvalidOperationException(string.Format("No external DWG seems to have been associated with the IPlotMap with the FID [{0}] - parent plot was '{1}'", plotMap.Feature.FID, plotMap.Parent.Name));
				}//if
			}//else
		}//function ImportIntoDwg

		/// <summary>
		/// This method adds a block reference to the plot DWG representing the area on the paper or plotting medium that the block will cover for its plotting run.
		/// <para>
		/// The Xdata is added as well.
		/// </para>
		/// </summary>
		/// <param name="plotMap">an IPlotMap whose FID is stored as Xdata of the block reference</param>
		/// <param name="blockReferenceType">a PltBlockReferenceType indicating how the block will be interpreted by later run-time logic -
		/// this value will be stored as Xdata for the block reference inserted into the DWG file</param>
		/// <param name="blockId">the ObjectId of the BlockTableRecord to create an insert of</param>
		/// <param name="newLayerId">the newly created AutoCad layer the block shall be inserted to, where it will be inserted to layer "0" otherwise</param>
		/// <param name="addToDisplayManager">should the newly created block layer be added to the AutoCAD Map 3D display manager</param>
		/// <param name="plotCapturePoint">a Point3d representing the position on the paper or plotting medium, where to plot the center
		/// of the map the block represents</param>
		/// <param name="plotWorldCapture">a Point3d representing the position center of the map inside the block</param>
		/// <param name="placeHolderClippingArea">an IMap storing one ring of coordinates as a clipping area or null, if no clipping shall
		/// be applied</param>
		/// <param name="blockScalingFactor">a Double representing the scaling of the block inside the drawing per block unit</param>
		/// <param name="finalRotationCCW">a double value specifying the rotation counter-clockwise to be applied to the block reference</param>
		/// <returns>the ObjectId of the newly created BlockReference instance</returns>
		/// <exception cref="ArgumentNullException">if <i>plotMap</i> == null</exception>
		/// <exception cref="ArgumentException">if <i>blockId</i>, <i>blockScalingFactor</i> or <i>finalRotationCCW</i> is invalid</exception>
		private ObjectId CreateBlockReference(IPlotMap plotMap, PltBlockReferenceType blockReferenceType, ObjectId blockId, ObjectId newLayerId, bool addToDisplayManager, Point3d plotCapturePoint, Point3d plotWorldCapture, Polygon placeHolderClippingArea, double blockScalingFactor, double finalRotationCCW)
		{
			if (null == plotMap)
			{
				throw new ArgumentNullException("plotMap", "Parameter must not be null");
			}//if

			if (blockId.IsNull)
			{
				throw new ArgumentException("Cannot create a block reference for a NULL object ID", "blockId");
			}//if

			// Zero, negative or non-finite scales are rejected, since they would collapse or
			// mirror the block reference.
			if (double.IsNaN(blockScalingFactor) || double.IsInfinity(blockScalingFactor) || blockScalingFactor <= 0)
			{
				throw new ArgumentException("Parameter must be a valid double number greater than 0", "blockScalingFactor");
			}//if

			if (double.IsNaN(finalRotationCCW) || double.IsInfinity(finalRotationCCW))
			{
				throw new ArgumentException("Parameter must be a valid double number", "finalRotationCCW");
			}//if

			Document callingDoc = this.plotDwg.AcadDocument;
			Database db = callingDoc.Database;
			ObjectId result;

			TransactionManager tm = callingDoc.TransactionManager;

			using (PltDocumentLocker plotDwgDocLock = new PltDocumentLocker(callingDoc, false, false))
			{
				using (Transaction tr = tm.StartTransaction())
				{
					// Define the adjustment transform
					if (finalRotationCCW != 0)
					{
						Point3d origin = Point3d.Origin;
						Vector3d zaxis = Vector3d.ZAxis;
						Matrix3d rotationMatrix = Matrix3d.Rotation(finalRotationCCW, zaxis, origin);
						// The world capture point is rotated about the origin before it is scaled,
						// the same order the block reference applies its own rotation and scale,
						// so the offset computed below matches the inserted geometry.
						plotWorldCapture = plotWorldCapture.TransformBy(rotationMatrix);
					}//if

					// Define the adjustment transform
					Point3d origin2 = Point3d.Origin;
					Matrix3d scaleMatrix = Matrix3d.Scaling(blockScalingFactor, origin2);
					plotWorldCapture = plotWorldCapture.TransformBy(scaleMatrix);

					Vector3d worldCapturePointAsVector = plotWorldCapture.GetAsVector();
					// The insert point is chosen so the scaled and rotated world capture point
					// lands exactly on the plot capture point. Example: world (100, 50), scale
					// 0.002 and no rotation give (0.2, 0.1), so a plot capture of (10, 10) yields
					// an insert point of (9.8, 9.9).
					Point3d blockInsertPoint = plotCapturePoint - worldCapturePointAsVector;

					//make sure the block table is open
					ObjectId blkTableId = db.BlockTableId;
					BlockTable blkTable = (BlockTable)tm.GetObject(blkTableId, OpenMode.ForRead);

					//open the model space block table record
					ObjectId modSmId = blkTable[BlockTableRecord.ModelSpace];
					BlockTableRecord modSm = (BlockTableRecord) tm.GetObject(modSmId, OpenMode.ForWrite);

					//create a block reference the same position in space, but with the new scale
					BlockReference bReferenceNew = new BlockReference(blockInsertPoint, blockId);
					
					// The same rotation and scale used for the offset are set on the reference; if
					// they differ, the map centre no longer sits on the plot capture point.
					bReferenceNew.Rotation = finalRotationCCW;
					
					Scale3d scaleFactor = new Scale3d(blockScalingFactor);
					bReferenceNew.ScaleFactors = scaleFactor;

					//set the newly created layer as the block's one
					bool newLayerCreated = (!newLayerId.IsNull);
					if (newLayerCreated)
					{
						bReferenceNew.LayerId = newLayerId;
					}//if

					modSm.AppendEntity(bReferenceNew);
					tm.AddNewlyCreatedDBObject(bReferenceNew, true);

					PltXDataWriter xdWriter = new PltXDataWriter(bReferenceNew);
					xdWriter.AddValue("ADSK_TOPOBASE_PLOT_BLOCK_REFERENCE", bReferenceNew.ObjectId.Handle.Value);
					xdWriter.AddValue("ADSK_TOPOBASE_PLOT_BLOCK_REFERENCE_TYPE", (long) (int) blockReferenceType);
					xdWriter.AddValue("ADSK_TOPOBASE_PLOT_BLOCK_REFERENCE_MAP_FID", plotMap.Feature.FID);
					xdWriter.WriteXDataStack();

					//modify the AutoCAD block reference so it displays only a certain clipping area - so store a clipping area in the db
					if (null != placeHolderClippingArea)
					{
						ApplyClippingArea(bReferenceNew, placeHolderClippingArea);
					}//if

					// Close and save changes
					tr.Commit();
					// The lock is released before the display manager step, which takes its own
					// document lock.
					plotDwgDocLock.Dispose();
					
					//each block place holders added to the display manager for the plot DWG
					if (addToDisplayManager)
					{ 
						// A display manager entry is only added for a dedicated layer; without one
						// the reference stays on the current layer.
						if(newLayerCreated)
						{
							AddBlockLayerToDisplayManager(newLayerId);
						}//if
					}//if
					
					result = bReferenceNew.ObjectId;
				}//using
			}//using
			
			return result;
		}//function CreateBlockReference

		/// <summary>
		/// This method adds a block reference to the plot DWG at the origin, unscaled and unrotated
		/// </summary>
		/// <param name="plotMap">an IPlotMap whose FID is stored as Xdata of the block reference</param>
		/// <param name="blockReferenceType">a PltBlockReferenceType indicating how the block will be interpreted by later run-time logic -
		/// this value will be stored as Xdata for the block reference inserted into the DWG file</param>
		/// <param name="blockId">the ObjectId of the BlockTableRecord to create an insert of</param>
		/// <param name="newLayerId">the newly created AutoCad layer the block shall be inserted to, where it will be inserted to layer "0" otherwise</param>
		/// <returns>the ObjectId of the newly created BlockReference instance</returns>
		/// <exception cref="ArgumentNullException">if <i>plotMap</i> == null</exception>
		/// <exception cref="ArgumentException">if <i>blockId</i> is invalid</exception>
		private ObjectId CreateBlockReference(IPlotMap plotMap, PltBlockReferenceType blockReferenceType, ObjectId blockId, ObjectId newLayerId)
		{
			Point3d plotCapturePoint = new Point3d(0, 0, 0);
			Point3d plotWorldCapture = new Point3d(0, 0, 0);
			
			return CreateBlockReference(plotMap, blockReferenceType, blockId, newLayerId, false, plotCapturePoint, plotWorldCapture, (Polygon) null, 1, 0);
		}//function CreateBlockReference

		/// <summary>
		/// This method computes a preferred layer name and also tries to find a layer that might already carry the same
		/// name as the one found in the first try
		/// </summary>
		/// <param name="pattern">a pattern to use for computing a layer name</param>
		/// <returns>a name of a layer that might be used for exporting and automatically importing display model maps for a particular IPlotMap</returns>
		/// <exception cref="ArgumentException">if pattern == null || string.Empty.Equals(pattern) || !PltApiUtils.IsSymbolNameValid(pattern)
		/// or if no valid AutoCAD layer name could be found from the parameters</exception>
		private string GetExportTargetLayerName(string pattern)
		{
			Document callingDoc = null;
			string result;
			int suffix;
			
			if(string.IsNullOrEmpty(pattern))
			{
				throw new ArgumentException("Parameter must neither be null nor an empty string", "pattern");
			}//if
			
			if(!PltApiUtils.IsSymbolNameValid(pattern))
			{
				throw new ArgumentException(string.Format("The pattern '{0}' is not valid for an AutoCAD layer name", pattern), "pattern");
			}//if
			
			//get a valid database to work against - current doocument is a good place to stay
			callingDoc = plotDwg.AcadDocument;
			
			// Layer lookup runs against the plot document, so it is made active first.
			if(AcadApp.DocumentManager.MdiActiveDocument != callingDoc)
			{
				AcadApp.DocumentManager.MdiActiveDocument = callingDoc;
			}//if
			
			// Suffixes start at 0, meaning the bare pattern, and then count up: pattern,
			// pattern_1, pattern_2, until a name is free or stops being a valid symbol name.
			suffix = 0;
			while(true)
			{
				if(0 == suffix)
				{
					result = pattern;
				}
				else
				{
					result = string.Format("{0}_{1}", pattern, suffix.ToString(CultureInfo.InvariantCulture));
				}//if
				
				if(PltApiUtils.IsSymbolNameValid(result))
				{//our first requirement - a valid AutoCAD symbol name
					
					LayerTableRecord foundLayer = PltApiUtils.GetAutoCadLayer(callingDoc, result);
					
					//this is what we need - an unused Autocad layer name:
					if(null == foundLayer)
					{
						break;
					}//if
				}//if
				else
				{
					break;
				}//if
				
				//try again
				suffix = suffix + 1;
			}//while
			
			//we dropped out of the loop without tests on the result, so it seems, we got
			//a name that can be used without raising exceptions (i.e. it is a valid AutoCAD symbol name
			//and no layer already exists with that name
			if(!PltApiUtils.IsSymbolNameValid(result))
			{
				throw new ArgumentException(string.Format("The pattern\n'{0}'\ncannot be used to create a valid AutoCAD layer name - make sure, the base pattern isn't too long\n.Tried to use\n'{1}'\n as an AutoCAD layer name", pattern, result), "pattern");
			}//if

			return result;			
		}//function GetExportTargetLayerName

		/// <summary>
		/// This method applies a clipping area to an AutoCAD block reference based on a polygon with just one ring of coordinates as generated
		/// by DWG plot symbol logic.
		/// </summary>
		/// <param name="openedBlockReference">an AutoCAD block reference to apply a clipping area to</param>
		/// <param name="placeHolderClippingArea">a polygon with just one ring of coordinates describing the outline of a map's capture area</param>
		private void ApplyClippingArea(BlockReference openedBlockReference, Polygon placeHolderClippingArea)
		{
			Database currentDB = openedBlockReference.Database;

			//the clipping area is only applied if the database's TILEMODE is on
			if(currentDB.TileMode)
			{
				SpatialFilter p = null;
				try
				{
					p = new SpatialFilter();
					Matrix3d blockTransform = openedBlockReference.BlockTransform;
					// The clipping polygon is given in drawing coordinates, but the spatial filter
					// expects block coordinates, so every vertex is mapped back through the
					// inverse block transform.
					blockTransform = blockTransform.Inverse();
					Point2dCollection liste = new Point2dCollection();
					using (IEnumerator<LinePoint> enumerator = placeHolderClippingArea.GetEnumerator())
					{
						while(enumerator.MoveNext())
						{
							LinePoint id = enumerator.Current;
							Point3d kordinat = new Point3d(id.X, id.Y, id.Z);
							// The transform here must be the one of the reference with its final
							// rotation and scale already set, otherwise the clip lands off target.
							kordinat = kordinat.TransformBy(blockTransform);
							Point2d ppoint = new Point2d(kordinat.X, kordinat.Y);
							liste.Add(ppoint);
						}
					}
					Vector3d newUcsydir = currentDB.Ucsydir;
					Vector3d crossVector = currentDB.Ucsxdir.CrossProduct(newUcsydir);
					double elevation = currentDB.Elevation;
					// Z limits of plus and minus 1E+300 make the clip unlimited in height, so only
					// the 2D outline restricts what is shown.
					SpatialFilterDefinition oDefinition = new SpatialFilterDefinition(liste, crossVector, elevation, 1E+300, -1E+300, true);
					p.Definition = oDefinition;

					Autodesk.AutoCAD.Runtime.ErrorStatus status = AddIndexFilter(openedBlockReference.UnmanagedObject, p.UnmanagedObject);
					if(Autodesk.AutoCAD.Runtime.ErrorStatus.OK != status)
					{
						// If the filter cannot be attached, p stays non-null and is disposed in
						// the finally block, leaving the reference unclipped instead of failing.
						return;
					}//if

					currentDB.TransactionManager.AddNewlyCreatedDBObject(p, true);
					// Once the transaction owns the filter it must not be disposed here, so
					// clearing p keeps the finally block from disposing an object the database now
					// holds.
					p = null;
				}
				finally
				{
					if(p != null)
					{
						p.Dispose();
					}//if
				}
			}//if
		}//function ApplyClippingArea

		/// <summary>
		/// Attaches the spatial filter to the block reference (both given by their host pointers): the filter
		/// is stored in the reference's extension dictionary, under ACAD_FILTER/SPATIAL, where the host reads
		/// a reference's clip from.
		/// </summary>
		private static Autodesk.AutoCAD.Runtime.ErrorStatus AddIndexFilter(IntPtr blockReference, IntPtr spatialFilter)
		{
			BlockReference reference = Autodesk.AutoCAD.Runtime.DisposableWrapper.FromUnmanagedObject(blockReference) as BlockReference;
			SpatialFilter filter = Autodesk.AutoCAD.Runtime.DisposableWrapper.FromUnmanagedObject(spatialFilter) as SpatialFilter;
			if (null == reference || null == filter || null == reference.Database)
			{
				return Autodesk.AutoCAD.Runtime.ErrorStatus.InvalidInput;
			}
			Database db = reference.Database;
			reference.CreateExtensionDictionary();
			DBDictionary extension = (DBDictionary)db.TransactionManager.GetObject(reference.ExtensionDictionary, OpenMode.ForWrite);
			DBDictionary filters;
			if (extension.Contains("ACAD_FILTER"))
			{
				filters = (DBDictionary)db.TransactionManager.GetObject(extension.GetAt("ACAD_FILTER"), OpenMode.ForWrite);
			}
			else
			{
				filters = new DBDictionary();
				extension.SetAt("ACAD_FILTER", filters);
			}
			filters.SetAt("SPATIAL", filter);
			return Autodesk.AutoCAD.Runtime.ErrorStatus.OK;
		}

		/// <summary>
		/// This method adds a newly created layer to the AutoCad Map 3D display manager so switching it on and off at runtime works as expected
		/// </summary>
		/// <param name="layerId">the newly created AutoCAD layer by CreateAutoCadLayer</param>
		/// <exception cref="Autodesk.AutoCAD.Runtime.Exception">if some problems with the AutoCAD engine have occured</exception>
		private void AddBlockLayerToDisplayManager(ObjectId layerId)
		{
			Autodesk.AutoCAD.DatabaseServices.TransactionManager tm = plotDwg.AcadDocument.Database.TransactionManager;

			using (PltDocumentLocker plotDwgDocLock = new PltDocumentLocker(this.plotDwg.AcadDocument, false, false))
			{
				using (Transaction tr = tm.StartTransaction())
				{
					//get the current display manager map
					ProjectModel model = Autodesk.Gis.Map.HostMapApplicationServices.Application.ActiveProject;

					ObjectId mapManagerId = DisplayManager.Create(model).MapManagerId(model, true);
					MapManager manager = (MapManager) tm.GetObject(mapManagerId, OpenMode.ForRead);
					
					Autodesk.Gis.Map.DisplayManagement.Map map = (Autodesk.Gis.Map.DisplayManagement.Map)tm.GetObject(manager.CurrentMapId, OpenMode.ForWrite);
					// Draw order fixing is suspended while the element is added and resumed
					// afterwards, so the order is fixed once.
					map.SuspendFixingDrawOrder();

					ObjectId db = plotDwg.AcadDocument.Database.LayerTableId;
					tm.GetObject(db, OpenMode.ForRead);

					LayerTableRecord layerTable = (LayerTableRecord) tm.GetObject(layerId, OpenMode.ForRead);
					string layerName = layerTable.Name;
					LayerElement element = LayerElement.Create();
					element.Name = layerName;
					LayerDataSourceDescriptor source = LayerDataSourceDescriptor.Create();
					source.AcquisitionStatement = layerName;
					// The element is added at the position given by this new iterator on the
					// current display manager map.
					System.Collections.IEnumerator iter = map.NewIterator(true, false);
					map.AddItem(element, iter);
					element.AcquisitionCriteria = (DataSourceDescriptor) source;
					
					//need to add new layer added to drawing database manually, otherwise AcLayerTable in AMM won't be updated
					//and switching layers on and off during batch plot won't work anymore
					tr.AddNewlyCreatedDBObject(element, true);
					map.ResumeFixingDrawOrder(true);

					tr.Commit();
				}//using
			}//using
		}//function AddBlockLayerToDisplayManager

		/// <summary>
		/// This helper method verifies the passed IPlotMap to belong to the same parent plot as the plotDwg private member variable.
		/// If the passed IPlotMap doesn't belong to the same parent plot, an exception is thrown
		/// </summary>
		/// <param name="plotMap">an IPlotMap to compare its parent plot with the plotDwg private member variable's one</param>
		/// <exception cref="ArgumentNullException">if plotMap == null</exception>
		/// <exception cref="ArgumentException">if plotMap doesn't belong to the same parent plot</exception>
		private void VerifyPlotMap(IPlotMap plotMap)
		{
			if (null == plotMap)
			{
				throw new ArgumentNullException("plotMap");
			}//if
			
			// Every map must belong to the same plot as the drawing, so the caches never mix maps
			// from different plots.
			if (!plotMap.Parent.Equals(plotDwg.PlotBase))
			{
				throw new ArgumentException("The IPlotMap's parent isn't the same as assigned to PltPlotDwg passed to the ctor", "plotMap");
			}//if
		}//function VerifyPlotMap

		/// <summary>Maps inserted into the drawing</summary>
		private IDictionary<IPlotMap, string> knownFiles;
		/// <summary>Blocks created from the maps inserted into the drawing</summary>
		private IDictionary<IPlotMap, PltDisplayModelMapBlockDescriptor> knownBlocks;
		/// <summary>Length units used by the maps inserted into the drawing - necessary, because it is the native display model map's unit</summary>
		private IDictionary<IPlotMap, KeyValuePair<string, MeasuringUnit>> lengthUnits;
        #region IDisposable Members

	    /// <summary>
	    /// Deletes all DWG files created so far and releases the receiver's caches
	    /// </summary>
	    public void Dispose()
	    {
	        // Temporary files are deleted before the caches are cleared, since only knownFiles
	        // records their names.
	        if (0 != knownFiles.Count) DeleteAll();
            plotDwg = null;
            knownFiles.Clear();
            knownBlocks.Clear();
            lengthUnits.Clear();
	    }

        #endregion
    }//class
}//namespace
