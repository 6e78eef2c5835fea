/*
 * Gives plotting code static helpers for an AutoCAD drawing, the map and resource services, and
 * the display models used to render plot maps. Most database helpers follow one rule. When the
 * database's transaction manager has no top transaction, they start, commit and dispose their own;
 * otherwise they work inside the caller's. The Document overloads lock the document with
 * PltDocumentLocker before delegating to the Database overloads. Unique layer, block, map and
 * resource names are found by trying candidates with a growing number until one is free. For
 * display models, LoadDisplayModelMap resolves a plot map's model, GetSpatialFilterForPlotMap
 * computes its world capture polygon, and ApplyPlotFilter writes per-layer attribute or spatial
 * filters, following feature-class relations up to the plot or plot map features when needed.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Globalization;
using OSGeo.FDO.Expression;
using OSGeo.FDO.Filter;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.PlottingServices;
using Autodesk.Gis.Map.Platform;
using OSGeo.MapGuide;
using Autodesk.Map.IM.SpaceGeometry;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.Display.Settings;
using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Map.IM.Display.DisplayModelManagement.Schema;
using Autodesk.Map.IM.Display.GraphicsGeneration;
using Autodesk.Map.IM.CoordinateSystem.Factory;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Plot.Data;
using Autodesk.Map.IM.Plot.Data.Model;
using Transaction = Autodesk.AutoCAD.DatabaseServices.Transaction;
using TransactionManager = Autodesk.AutoCAD.DatabaseServices.TransactionManager;

namespace Autodesk.Map.IM.Plot.Api
{
    /// <summary>
    /// Holds no static fields; all state lives in the drawing, the map services or the objects
    /// passed in.
    /// </summary>
    public static class PltApiUtils
    {
        /// <summary>
        /// Creates a map in the drawing's map management service and adds it to the service's map
        /// collection, naming it from a resource format string plus a number. The caller must
        /// already hold the document lock; the Document overload takes it.
        /// </summary>
        internal static AcMapMap CreateNewMap(Database lockedDatabase) 
        {
            if(null == (object)lockedDatabase)
            {
                throw new ArgumentNullException("lockedDatabase");
            }

            // The resource string is used as a composite format whose only argument is the map
            // number.
            string mapName = PltResources.Instance.GetString("string_NewMap");
            var mgMapManagementService = AcMapMapManagementService.GetInstance(lockedDatabase);

            var mgMaps = mgMapManagementService.Maps;
            int mapIndex = 1;
            object[] mapIdx = new object[] { mapIndex };
            // Candidates start at 1 and rise by one while the name is taken: if the names for 1
            // and 2 exist, the map gets the name for 3. The invariant culture writes the number
            // the same way on every system.
            string proposedMapName = string.Format(CultureInfo.InvariantCulture, mapName, mapIdx);
            if(mgMaps.Contains(proposedMapName))
            {
                do
                {
                    ++mapIndex;
                    mapIdx = new object[] { mapIndex };
                    proposedMapName = string.Format(CultureInfo.InvariantCulture, mapName, mapIdx);
                } while(mgMaps.Contains(proposedMapName));
            }

            // The new map is added to the same collection the uniqueness check read from, so a
            // later call sees its name as taken.
            var mgMap = mgMapManagementService.CreateNewMap(proposedMapName);

            mgMaps.Add(mgMap);
            return mgMap;
        }

        internal static AcMapMap CreateNewMap(Document document)
        {
            if(null == (object)document)
            {
                throw new ArgumentNullException("document");
            }

            // Locks the document without embedding the map for the length of the creation; leaving
            // the using block releases the lock, also on a return or an exception.
            using(PltDocumentLocker documentLock = new PltDocumentLocker(document, false /* don't embed the map */))
            {
                return PltApiUtils.CreateNewMap(document.Database);
            }
        }

        /// <summary>
        /// Returns the drawing's GIS entities layer record, or null when no such layer exists,
        /// because GetAutoCadLayer maps a missing name to null.
        /// </summary>
        internal static LayerTableRecord GetGisEntitiesLayer(Database acadDatabase)
        {
            if(null == (object)acadDatabase)
            {
                throw new ArgumentNullException("acadDatabase");
            }

            // The layer name is an asterisk followed by the fixed name, and it is looked up
            // exactly as built.
            return PltApiUtils.GetAutoCadLayer(acadDatabase, string.Concat("*", "ACMAPDMGISENTITIES"));
        }

        /// <summary>
        /// Locks the document only when no top transaction is open; with one open, the lookup joins
        /// that transaction and no lock is taken here.
        /// </summary>
        internal static LayerTableRecord GetGisEntitiesLayer(Document acadDocument)
        {
            if(null == (object)acadDocument)
            {
                throw new ArgumentNullException("acadDocument");
            }
            
            Database database = acadDocument.Database;
            TransactionManager transMgr = database.TransactionManager;
            // A using statement accepts null, so when a transaction is already running nothing is
            // locked or released here.
            using(PltDocumentLocker docLock = (null == (object)transMgr.TopTransaction) ? new PltDocumentLocker(acadDocument, false /* don't embed the map */, false /* don't unlock the document */) : null)
            {
                return PltApiUtils.GetGisEntitiesLayer(database);
            }
        }

        /// <summary>
        /// Reads one layer record by exact name. The result is null when the name isn't in the
        /// layer table or the database or object can't be found; any other AutoCAD error becomes
        /// AutoCadLayerAccessException.
        /// </summary>
        internal static LayerTableRecord GetAutoCadLayer(Database acadDatabase, string layerName)
        {
            if(null == (object)acadDatabase)
            {
                throw new ArgumentNullException("acadDatabase");
            }
            if(null == (object)layerName)
            {
                throw new ArgumentNullException("layerName");
            }
            // Null is rejected above, so this test only catches the empty string.
            if(string.IsNullOrEmpty(layerName))
            {
                throw new ArgumentException("Parameter must not be an empty string", "layerName");
            }

            LayerTableRecord layerInfo = null;
            TransactionManager transMgr = acadDatabase.TransactionManager;
            // Starts a transaction only when none is open. It is committed on the success path and
            // in the handler for lookup errors.
            using(Transaction docTransaction = (null == (object)transMgr.TopTransaction) ? transMgr.StartTransaction() : null)
            {
                // Marks the span in which Commit runs. An AutoCAD exception raised by Commit
                // itself must not be read as a missing layer, so the handler reports it as an
                // access error instead of committing again.
                bool abortDeep = false;
                try
                {
                    ObjectId layerTableId = acadDatabase.LayerTableId;
                    LayerTable layerTable = (LayerTable)transMgr.GetObject(layerTableId, OpenMode.ForRead);

                    // The indexer throws for a missing name. The catch turns KeyNotFound (and
                    // UnknownObject) into a null result.
                    var layerId = layerTable[layerName];
                    // Opened for read, without opening erased records or forcing locked layers
                    // open.
                    var layerTableRecord = transMgr.GetObject(layerId, OpenMode.ForRead, false, false);
                    if(null != (object)docTransaction)
                    {
                        abortDeep = true;
                        docTransaction.Commit();
                        abortDeep = false;
                        docTransaction.Dispose();
                    }
                    layerInfo = (LayerTableRecord)layerTableRecord;
                    return layerInfo;
                }
                catch(Autodesk.AutoCAD.Runtime.Exception ae)
                {
                    if(abortDeep)
                    {
                        throw new AutoCadLayerAccessException(layerName, AcadLayerModificationType.Retrieval);
                    }

                    // A transaction started here is committed before the error is mapped, as on
                    // the success path.
                    if(null != (object)docTransaction)
                    {
                        docTransaction.Commit();
                    }

                    ErrorStatus errStatus = ae.ErrorStatus;
                    // NoDatabase joins the two lookup statuses named above as a plain null result;
                    // every other status is reported as a retrieval failure for this layer name.
                    if((ErrorStatus.NoDatabase == errStatus) || (ErrorStatus.UnknownObject == errStatus) || (ErrorStatus.KeyNotFound == errStatus))
                    {
                        return null;
                    }
                    throw new AutoCadLayerAccessException(layerName, AcadLayerModificationType.Retrieval);
                }
            }
        }

        /// <summary>
        /// Takes the document lock only when no top transaction is open, then reads through the
        /// Database overload.
        /// </summary>
        internal static LayerTableRecord GetAutoCadLayer(Document acadDocument, string layerName)
        {
            if(null == (object)acadDocument)
            {
                throw new ArgumentNullException("acadDocument");
            }
            
            Database database = acadDocument.Database;
            TransactionManager transMgr = database.TransactionManager;
            using(PltDocumentLocker docLock = (null == (object)transMgr.TopTransaction) ? new PltDocumentLocker(acadDocument, false /* don't embed the map */) : null)
            {
                return PltApiUtils.GetAutoCadLayer(database, layerName);
            }
        }

        /// <summary>
        /// Lists layers by name with defaults: layer 0 and Defpoints included, the GIS entities
        /// layer left out, and an existing transaction reused.
        /// </summary>
        internal static IDictionary<string, ObjectId> GetAutoCadLayerNames(Document acadDocument)
        {
            return PltApiUtils.GetAutoCadLayerNames(acadDocument, false /* don't add Gis Entity Layer */, true /* add default layers */, false /* don't force new transaction */);
        }

        /// <summary>
        /// Takes the document lock when a new transaction is forced or none is open, the same
        /// condition under which the Database overload starts its own transaction.
        /// </summary>
        internal static IDictionary<string, ObjectId> GetAutoCadLayerNames(Document acadDocument, bool includeM3DgisLayer, bool includeAcadDefaultLayers, bool forceNewTransaction)
        {
            if(null == (object)acadDocument)
            {
                throw new ArgumentNullException("acadDocument");
            }

            Database database = acadDocument.Database;
            IDictionary<string, ObjectId> dictResult;
            TransactionManager transMgr = database.TransactionManager;
            using(PltDocumentLocker docLock = (forceNewTransaction || (null == (object)transMgr.TopTransaction)) ? new PltDocumentLocker(acadDocument, false /* don't embed the map */, false /* don't unlock the document */) : null)
            {
                dictResult = PltApiUtils.GetAutoCadLayerNames(database, includeM3DgisLayer, includeAcadDefaultLayers, forceNewTransaction);
            }
            return dictResult;
        }

        /// <summary>
        /// Builds a name-to-id map of all non-erased layers. Layer 0 and Defpoints are included
        /// only with includeAcadDefaultLayers, and the GIS entities layer only with
        /// includeM3DgisLayer. With forceNewTransaction, a transaction is started even inside an
        /// existing one and nests under it.
        /// </summary>
        internal static IDictionary<string, ObjectId> GetAutoCadLayerNames(Database acadDatabase, bool includeM3DgisLayer, bool includeAcadDefaultLayers, bool forceNewTransaction)
        {
            if(null == (object)acadDatabase)
            {
                throw new ArgumentNullException("acadDatabase");
            }

            LayerTableRecord tempLayerInfo = null;
            TransactionManager transMgr = acadDatabase.TransactionManager;
            using(Transaction docTransaction = (forceNewTransaction || (null == (object)transMgr.TopTransaction)) ? transMgr.StartTransaction() : null)
            {
                try
                {
                    // Ordinal keys make lookups case-sensitive, so callers must use the names
                    // exactly as stored in the layer records.
                    Dictionary<string, ObjectId> dictResult = new Dictionary<string, ObjectId>(StringComparer.Ordinal);

                    // Ids of the two default layers, compared against each table entry below.
                    ObjectId layerZeroId = acadDatabase.LayerZero;
                    ObjectId layerDefPointsId = SymbolUtilityServices.GetLayerDefpointsId(acadDatabase);

                    ObjectId ignoreLayerId = ObjectId.Null;
                    // The GIS layer is looked up only when it must be excluded. If it doesn't
                    // exist, ignoreLayerId stays Null and no entry matches it. The lookup runs
                    // while this method's or the caller's transaction is open, so it does not
                    // start one of its own.
                    if(!includeM3DgisLayer)
                    {
                        tempLayerInfo = GetGisEntitiesLayer(acadDatabase);
                        if(null != (object)tempLayerInfo)
                        {
                            ignoreLayerId = tempLayerInfo.ObjectId;
                        }
                    }

                    ObjectId layerTableId = acadDatabase.LayerTableId;
                    LayerTable layerTable = (LayerTable)transMgr.GetObject(layerTableId, OpenMode.ForRead);
                    {
                        bool bLayerZeroFound = false;
                        bool bLayerDefpointsFound = false;
                        bool bIgnoreLayerFound = false;
                        foreach(ObjectId layerId in layerTable)
                        {
                            tempLayerInfo = (LayerTableRecord)transMgr.GetObject(layerId, OpenMode.ForRead);
                            if(tempLayerInfo.IsErased)
                            {
                                // we ignore layers, that have already been deleted
                                continue;
                            }

                            // Each default-layer branch fires at most once because of its flag and
                            // skips the general add below, so layer 0 and Defpoints appear only
                            // through includeAcadDefaultLayers.
                            if(!bLayerZeroFound && (layerId == layerZeroId))
                            {
                                bLayerZeroFound = true;
                                if(includeAcadDefaultLayers)
                                {
                                    dictResult.Add(tempLayerInfo.Name, layerId);
                                }
                                continue;
                            }

                            if(!bLayerDefpointsFound && (layerId == layerDefPointsId))
                            {
                                bLayerDefpointsFound = true;
                                if(includeAcadDefaultLayers)
                                {
                                    dictResult.Add(tempLayerInfo.Name, layerId);
                                }
                                continue;
                            }

                            // When includeM3DgisLayer is true, ignoreLayerId is ObjectId.Null, so
                            // the GIS layer reaches the general add below instead of this branch.
                            if(!bIgnoreLayerFound && (tempLayerInfo.ObjectId == ignoreLayerId))
                            {
                                bIgnoreLayerFound = true;
                                if(includeM3DgisLayer)
                                {
                                    dictResult.Add(tempLayerInfo.Name, layerId);
                                }
                                continue;
                            }

                            // Dictionary.Add throws ArgumentException on a repeated key, and that
                            // is not one of the AutoCAD exceptions handled below.
                            dictResult.Add(tempLayerInfo.Name, layerId);
                        }
                    }
                    if(null != (object)docTransaction)
                    {
                        docTransaction.Commit();
                        docTransaction.Dispose();
                    }
                    return dictResult;
                }
                catch(Autodesk.AutoCAD.Runtime.Exception)
                {
                    if(null != (object)docTransaction)
                    {
                        docTransaction.Commit();
                    }
                    throw new AutoCadLayerAccessException(string.Empty, AcadLayerModificationType.Retrieval);
                }
            }
        }

        /// <summary>
        /// Creates a uniquely named, thawed layer, inside the current transaction if one is open.
        /// Returns its id, and the record through newLayer.
        /// </summary>
        internal static ObjectId CreateAutoCadLayer(Document acadDocument, string layerNamePattern, ref LayerTableRecord newLayer)
        {
            return PltApiUtils.CreateAutoCadLayer(acadDocument, layerNamePattern, false, false, ref newLayer);
        }

        internal static ObjectId CreateAutoCadLayer(Document acadDocument, string layerNamePattern, bool forceNewTransaction, ref LayerTableRecord newLayer)
        {
            return PltApiUtils.CreateAutoCadLayer(acadDocument, layerNamePattern, forceNewTransaction, false, ref newLayer);
        }

        /// <summary>
        /// Always locks the document, since the layer table is written. Graphics flushing is
        /// enabled before the change, and the graphics are flushed once the layer exists.
        /// </summary>
        internal static ObjectId CreateAutoCadLayer(Document acadDocument, string layerNamePattern, bool forceNewTransaction, bool newLayerIsFrozen, ref LayerTableRecord newLayer)
        {
            if(null == (object)acadDocument)
            {
                throw new ArgumentNullException("acadDocument");
            }

            ObjectId registeredId;
            using(PltDocumentLocker docLock = new PltDocumentLocker(acadDocument, false /* don't embed the map */))
            {
                acadDocument.TransactionManager.EnableGraphicsFlush(true);
                registeredId = PltApiUtils.CreateAutoCadLayer(acadDocument.Database, layerNamePattern, forceNewTransaction, newLayerIsFrozen, ref newLayer);
                acadDocument.TransactionManager.FlushGraphics();
            }
            return registeredId;
        }

        /// <summary>
        /// Adds a layer named after layerNamePattern, numbered if that name is taken, and sets its
        /// frozen state. newLayer is set to null first, so it stays null if any step throws.
        /// </summary>
        internal static ObjectId CreateAutoCadLayer(Database acadDatabase, string layerNamePattern, bool forceNewTransaction, bool newLayerIsFrozen, ref LayerTableRecord newLayer)
        {
            if(null == (object)acadDatabase)
            {
                throw new ArgumentNullException("database");
            }
            if(null == (object)layerNamePattern)
            {
                throw new ArgumentNullException("layerNamePattern");
            }
            if(string.IsNullOrEmpty(layerNamePattern))
            {
                throw new ArgumentException("Parameter must not be an empty string", "layerNamePattern");
            }

            newLayer = null;

            LayerTableRecord layerInfo;
            string currentLayerName = layerNamePattern;
            TransactionManager transMgr = acadDatabase.TransactionManager;
            // A transaction is started when forced or when none is open. A forced one inside an
            // existing transaction nests under it, so its commit takes effect only with the outer
            // one.
            using(Transaction docTransaction = (forceNewTransaction || (null == (object)transMgr.TopTransaction)) ? transMgr.StartTransaction() : null)
            {
                ObjectId layerTableId = acadDatabase.LayerTableId;
                // Opened for write because the new record is added to it.
                LayerTable layerTable = (LayerTable)transMgr.GetObject(layerTableId, OpenMode.ForWrite);

                int layerIndex = 1;
                // Numbering starts only from a valid pattern. With pattern Plot and layers Plot
                // and Plot_1 present, the loop tries Plot_1, then Plot_2, and stops at the first
                // name not in the table. The number is appended to the original pattern each time,
                // not to the last candidate.
                if(IsSymbolNameValid(layerNamePattern))
                {
                    while(layerTable.Has(currentLayerName))
                    {
                        object[] idx = new object[] {layerNamePattern, layerIndex};
                        currentLayerName = string.Format(CultureInfo.InvariantCulture, "{0}_{1}", idx);
                        ++layerIndex;
                        // A candidate made invalid by the suffix, for example by growing too long,
                        // ends the search, and the check below then rejects it.
                        if(!IsSymbolNameValid(currentLayerName)) break;
                    }
                }

                // Reached with an invalid name either because the pattern itself is invalid or
                // because numbering produced one.
                if(!IsSymbolNameValid(currentLayerName))
                {
                    throw new ArgumentException("The parameter cannot be used as a pattern for a valid AutoCAD layer name - make sure, the pattern isn't too long already", "layerNamePattern");
                }

                layerInfo = new LayerTableRecord();
                layerInfo.Name = currentLayerName;
                // Added to the table first, then registered with the transaction so it is
                // committed or rolled back with it.
                layerTable.Add(layerInfo);

                transMgr.AddNewlyCreatedDBObject(layerInfo, true);

                // The frozen state is set on the record already in the database, within the same
                // transaction.
                layerInfo.IsFrozen = newLayerIsFrozen;

                if(null != (object)docTransaction)
                {
                    docTransaction.Commit();
                    docTransaction.Dispose();
                }

                newLayer = layerInfo;
                return layerInfo.ObjectId;
            }
        }

        /// <summary>
        /// Convenience overloads that discard the created record and return only its id.
        /// </summary>
        internal static ObjectId CreateAutoCadLayer(Document acadDocument, string layerNamePattern)
        {
            LayerTableRecord layerInfo = null;
            return PltApiUtils.CreateAutoCadLayer(acadDocument, layerNamePattern, false, false, ref layerInfo);
        }

        internal static ObjectId CreateAutoCadLayer(Document acadDocument, string layerNamePattern, bool forceNewTransaction)
        {
            LayerTableRecord layerInfo = null;
            return PltApiUtils.CreateAutoCadLayer(acadDocument, layerNamePattern, forceNewTransaction, false, ref layerInfo);
        }

        internal static ObjectId CreateAutoCadLayer(Document acadDocument, string layerNamePattern, bool forceNewTransaction, bool newLayerIsFrozen)
        {
            LayerTableRecord layerInfo = null;
            return PltApiUtils.CreateAutoCadLayer(acadDocument, layerNamePattern, forceNewTransaction, newLayerIsFrozen, ref layerInfo);
        }

        /// <summary>
        /// Asks AutoCAD to validate the name with vertical bars not allowed, and turns its
        /// exception into false. Null and empty input throw instead of returning false, so callers
        /// check them first.
        /// </summary>
        internal static bool IsSymbolNameValid(string symbolName)
        {
            if(null == (object)symbolName)
            {
                throw new ArgumentNullException("symbolName");
            }
            if(string.IsNullOrEmpty(symbolName))
            {
                throw new ArgumentException("Parameter must not be an empty string", "symbolName");
            }

            try
            {
                SymbolUtilityServices.ValidateSymbolName(symbolName, false);
                return true;
            }
            catch(Autodesk.AutoCAD.Runtime.Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Returns the plot output path with the device's extension added. An existing file is
        /// removed when overwriting is allowed; otherwise it raises PlotOutputFileExistsException.
        /// </summary>
        internal static string GetPlottedFileName(string filename, string plotFileExtension, bool overwritePlotFile)
        {
            string strResult;
            try
            {
                strResult = filename;
                // Path.GetExtension includes the dot, and the comparison is ordinal: plan.PDF
                // against .pdf gives plan.PDF.pdf. A null plotFileExtension compares unequal and
                // concatenates as nothing, leaving the name unchanged.
                if(System.IO.Path.GetExtension(filename) != plotFileExtension)
                {
                    strResult = filename + plotFileExtension;
                }

                // The handlers below sort path and file errors into invalid data (argument,
                // unsupported format, path too long) or file access failures (security,
                // permission, other I/O).
                FileInfo fileInfo = new FileInfo(strResult);
                if(fileInfo.Exists)
                {
                    if(overwritePlotFile)
                    {
                        fileInfo.Delete();
                    }
                    else
                    {
                        throw new PlotOutputFileExistsException();
                    }
                }
            }
            catch(System.Security.SecurityException se)
            {
                throw new PlotOutputFileAccessException(se);
            }
            catch(System.ArgumentException)
            {
                throw new PlotDataInvalidException();
            }
            catch(System.UnauthorizedAccessException ue)
            {
                throw new PlotOutputFileAccessException(ue);
            }
            catch(System.NotSupportedException)
            {
                throw new PlotDataInvalidException();
            }
            catch(PathTooLongException)
            {
                throw new PlotDataInvalidException();
            }
            catch(IOException ie)
            {
                throw new PlotOutputFileAccessException(ie);
            }
            return strResult;
        }

        /// <summary>
        /// Decides whether the plot goes to a file and which file, checking the requested setting
        /// against the device named by plotConfigurationName. Nothing happens unless
        /// honorPrintToFile is set; the outputs are reset first, so they read null and false in
        /// that case.
        /// </summary>
        internal static void VerifyAndSetPlottedFileName(string plotConfigurationName, IPlotInfo dbPlotInfo, bool honorPrintToFile, bool batchPlotChecking, out string plotToFileName, out bool mustPlotToFile)
        {
            plotToFileName = null;
            mustPlotToFile = false;

            if(honorPrintToFile)
            {
                bool mustBePlottedToFile = dbPlotInfo.PlotToFileActive;
                mustPlotToFile = mustBePlottedToFile;
                string strFileExtension = null;
                bool batchPlotNotOK = false;
                bool pdfToFileOnlyNotOK = false;
                // The device is consulted only when a file is requested or batch plotting is being
                // checked. A null or empty configuration name skips it and leaves the extension
                // null.
                if(mustBePlottedToFile || batchPlotChecking)
                {
                    if(!string.IsNullOrEmpty(plotConfigurationName))
                    {
                        // SetCurrentConfig also makes this device the current plot configuration;
                        // the returned PlotConfig is disposed at the end of the block.
                        using(PlotConfig configInfo = PlotConfigManager.SetCurrentConfig(plotConfigurationName))
                        {
                            if(null != (object)configInfo)
                            {
                                strFileExtension = configInfo.DefaultFileExtension;
                                PlotToFileCapability ptFileCapability = configInfo.PlotToFileCapability;
                                switch(ptFileCapability)
                                {
                                    // NoPlotToFile means the device can't write files, and
                                    // MustPlotToFile means it can only write files. Each sets the
                                    // flag that the batch check below reads.
                                    case PlotToFileCapability.NoPlotToFile:
                                    {
                                        batchPlotNotOK = true;
                                        break;
                                    }
                                    case PlotToFileCapability.MustPlotToFile:
                                    {
                                        pdfToFileOnlyNotOK = true;
                                        break;
                                    }
                                    default:
                                    {
                                        break;
                                    }
                                }

                                // This runs after the switch. The batch check below reads the
                                // requested flag, so a NoPlotToFile device still raises
                                // MustPlotToPaperException there.
                                if(mustPlotToFile)
                                {
                                    if(PlotToFileCapability.NoPlotToFile == ptFileCapability)
                                    {
                                        mustPlotToFile = false;
                                    }
                                }
                            }
                        }
                    }

                    // Batch checking rejects mismatches between the request and the device. A file
                    // request on a device without file output raises MustPlotToPaperException; a
                    // paper request on a file-only device raises MustPlotToFileException.
                    if(batchPlotChecking)
                    {
                        if(mustBePlottedToFile)
                        {
                            if(batchPlotNotOK)
                            {
                                throw new MustPlotToPaperException();
                            }
                        }
                        else
                        {
                            if(pdfToFileOnlyNotOK)
                            {
                                throw new MustPlotToFileException();
                            }
                        }
                    }

                }

                // mustPlotToFile is true here only when a file was requested and the device, if
                // consulted, doesn't refuse file output. An empty stored file name is invalid
                // data. Otherwise the name gets the device extension, and an existing file is
                // removed or rejected according to PlotToFileOverwrite.
                if(mustPlotToFile)
                {
                    if(string.IsNullOrEmpty(dbPlotInfo.PlotToFileName))
                    {
                        throw new PlotDataInvalidException();
                    }
                    plotToFileName = PltApiUtils.GetPlottedFileName(dbPlotInfo.PlotToFileName, strFileExtension, dbPlotInfo.PlotToFileOverwrite);
                }
            }
        }

        /// <summary>
        /// Loads a display model by resource id, trying each repository in turn: those in unused
        /// when it has any, otherwise one built from the application's services. The first
        /// successful load wins.
        /// </summary>
        public static IDisplayModel LoadDisplayModel(Autodesk.Map.IM.Forms.Application application, string dmResourceId, ICollection<IDisplayModelRepository> unused)
        {
            if(null == (object)dmResourceId)
            {
                throw new ArgumentNullException("dmResourceId");
            }
            if(string.IsNullOrEmpty(dmResourceId))
            {
                throw new ArgumentException("Parameter must not be an empty string", "dmResourceId");
            }

            IDisplayModelRepository[] lookupRepositories = CreateRepositoryLookupArray(application, unused);

            int idx1 = 0, idx2 = lookupRepositories.Length;
            while(idx1 < idx2)
            {
                IDisplayModelRepository repo = lookupRepositories[idx1];
                try
                {
                    // A DisplayModelException from any repository but the last is swallowed and
                    // the next one is tried; the last one's exception propagates. Other exception
                    // types propagate at once.
                    return repo.Load(dmResourceId);
                }
                catch (DisplayModelException)
                {
                    if(idx2 - 1 == idx1) throw;
                }
                ++idx1;
            }
            // CreateRepositoryLookupArray returns at least one entry, so this is reached only with
            // an empty array.
            throw new NotImplementedException("INVALID_REPOSITORY_COUNT");
        }
                
        /// <summary>
        /// Uses the repository built from the application's services.
        /// </summary>
        public static IDisplayModel LoadDisplayModel(Autodesk.Map.IM.Forms.Application application, string dmResourceId)
        {
            return PltApiUtils.LoadDisplayModel(application, dmResourceId, null);
        }

        /// <summary>
        /// Marked obsolete as an error, so calls don't compile, and the body only throws.
        /// </summary>
        [Obsolete("Use overloaded method with Application parameter instead", true)]
        public static IDisplayModel LoadDisplayModel(string dmResourceId, ICollection<IDisplayModelRepository> unused)
        {
            throw new System.NotSupportedException("Obsolete function");
        }

        [Obsolete("Use overloaded method with Application parameter instead", true)]
        public static IDisplayModel LoadDisplayModel(string dmResourceId)
        {
            throw new System.NotSupportedException("Obsolete function");
        }

        /// <summary>
        /// Resolves the display model map a plot map refers to. Returns null when the plot map has
        /// no display model reference or its model name is empty; loading errors from
        /// LoadDisplayModel propagate.
        /// </summary>
        public static IDisplayModelMap LoadDisplayModelMap(IPlotMap plotMap, ICollection<IDisplayModelRepository> unused)
        {
            if(null == (object)plotMap)
            {
                throw new ArgumentNullException("plotMap");
            }

            var plotDisplayModel = plotMap.DisplayModel;
            if(null == (object)plotDisplayModel) return null;

            var modelName = plotDisplayModel.DisplayModel;
            if(string.IsNullOrEmpty(modelName)) return null;

            var model = PltApiUtils.LoadDisplayModel(plotMap.Connection.Document.Application, modelName, unused);
            // A model with exactly one map returns that map whatever map name the plot map stores;
            // otherwise the stored name selects the map.
            if(1 == model.Maps.Count)
            {
                return model.Maps[0];
            }
            
            return model[plotDisplayModel.DisplayModelMap];
        }

        public static IDisplayModelMap LoadDisplayModelMap(IPlotMap plotMap)
        {
            return PltApiUtils.LoadDisplayModelMap(plotMap, null);
        }

        /// <summary>
        /// Vector form of the world capture. Corner 0 is the insert point, the easting vector runs
        /// from corner 0 toward corner 1, and the northing vector from corner 0 toward corner 3.
        /// Corners (0,0), (100,0), (100,50), (0,50) give the origin, easting (100,0) and northing
        /// (0,50). Returns false and leaves these outputs unchanged when no polygon is computed.
        /// </summary>
        public static bool GetSpatialFilterForPlotMap(IPlotMap plotMap, ref IDisplayModelMap displayModelMap, ref bool lengthTakenFromDisplayModel, ref Point3D insertPoint, ref Vector3D eastingVector, ref Vector3D northingVector)
        {
            Polygon worldCapture = null;

            if(!PltApiUtils.GetSpatialFilterForPlotMap(plotMap, ref displayModelMap, ref lengthTakenFromDisplayModel, ref worldCapture))
            {
                return false;
            }

            insertPoint = ((Point)worldCapture[0]).ToPoint3D();
            Point3D secondPt = ((Point)worldCapture[1]).ToPoint3D();
            eastingVector = new Vector3D(insertPoint, secondPt);
            Point3D fourthPt = ((Point)worldCapture[3]).ToPoint3D();
            northingVector = new Vector3D(insertPoint, fourthPt);
            return true;
        }

        /// <summary>
        /// Computes the plot map's capture polygon in world coordinates. The plot map must be fully
        /// captured except for the display model. When no displayModelMap is given, the display
        /// model must be captured too, and its map is loaded and handed back through the ref.
        /// </summary>
        public static bool GetSpatialFilterForPlotMap(IPlotMap plotMap, ref IDisplayModelMap displayModelMap, ref bool lengthTakenFromDisplayModel, ref Polygon modelFilterPolygon)
        {
            MeasuringUnit csLengthUnit;
            string coordSystemCode = null;

            if(null == (object)plotMap)
            {
                throw new ArgumentNullException("plotMap");
            }

            if(!plotMap.IsCaptureDefined(CaptureDefinitions.AllParameter))
            {
                throw new ArgumentException(System.String.Format("The IPlotMap instance with the FID [{0}] is required to be fully captured - except the Display Model", plotMap.Feature.FID), "plotMap");
            }

            if(null == (object)displayModelMap)
            {
                if(!plotMap.IsCaptureDefined(CaptureDefinitions.All))
                {
                    throw new ArgumentException(System.String.Format("The IPlotMap instance with the FID [{0}] is required to be fully captured - including the Display Model", plotMap.Feature.FID), "plotMap");
                }
                IDisplayModelMap displayModelMapInfo = PltApiUtils.LoadDisplayModelMap(plotMap, null);
                displayModelMap = displayModelMapInfo;
                if(null == (object)displayModelMapInfo)
                {
                    // Thrown after the ref was set, so the caller's displayModelMap is null at
                    // this point.
                    throw new MapPlaceHolderInvalidException(plotMap, InvalidMapPlaceHolderConfigType.DisplayModelMap);
                }
            }

            coordSystemCode = null;
            csLengthUnit = MeasuringUnit.Unitless;
            // The length unit comes from the display model map's coordinate system only when that
            // lookup succeeds and yields a length unit other than Unitless. A map with no
            // coordinate system code returns true but leaves Unitless, so the connection's default
            // length unit is used instead. lengthTakenFromDisplayModel reports which source was
            // used.
            lengthTakenFromDisplayModel = PltApiUtils.GetCsInfoFromDisplayModelMap(displayModelMap, null, ref coordSystemCode, ref csLengthUnit) && (MeasuringUnit.Unitless != csLengthUnit) && (MeasuringUnitType.Length == UnitDefinitions.UnitDef(csLengthUnit).UnitType);
            if(!lengthTakenFromDisplayModel)
            {
                bool unused1 = false, unused2 = false;
                plotMap.Connection.GetDefaultLengthUnit(ref csLengthUnit, ref unused1, ref unused2);
            }

            // Returns false when CalculateWorldCapture gives no polygon.
            modelFilterPolygon = GeomUtils.CalculateWorldCapture(plotMap, csLengthUnit);
            return (null != modelFilterPolygon);
        }
        /// <summary>
        /// Computes the plot map's capture polygon, hands it back through modelFilterPolygon and
        /// applies the plot filters to the parent plot. displayModelMap must be non-null, so the
        /// inner call never loads a map; a missing polygon is reported as invalid geometry and
        /// scale. Returns true whenever it doesn't throw.
        /// </summary>
        public static bool ApplySpatialFilterToPlotMap(IPlotMap plotMap, IDisplayModelMap displayModelMap, ref Polygon modelFilterPolygon)
        {
            if(null == (object)plotMap)
            {
                throw new ArgumentNullException("plotMap");
            }
            if(null == (object)displayModelMap)
            {
                throw new ArgumentNullException("displayModelMap");
            }

            if(!plotMap.IsCaptureDefined(CaptureDefinitions.AllParameter))
            {
                throw new ArgumentException(System.String.Format("The IPlotMap instance with the FID [{0}] is required to be fully captured - except the Display Model", plotMap.Feature.FID), "plotMap");
            }

            bool unused = false;
            if(!PltApiUtils.GetSpatialFilterForPlotMap(plotMap, ref displayModelMap, ref unused, ref modelFilterPolygon))
            {
                throw new MapPlaceHolderInvalidException(plotMap, InvalidMapPlaceHolderConfigType.Geometry | InvalidMapPlaceHolderConfigType.Scale);
            }

            ApplyPlotFilter(plotMap.Parent, displayModelMap, modelFilterPolygon);
            return true;
        }

        /// <summary>
        /// Same as the overload above, discarding the computed polygon.
        /// </summary>
        public static bool ApplySpatialFilterToPlotMap(IPlotMap plotMap, IDisplayModelMap displayModelMap)
        {
            Polygon unused = null;
            return PltApiUtils.ApplySpatialFilterToPlotMap(plotMap, displayModelMap, ref unused);
        }

        /// <summary>
        /// Sets a filter on each layer of displayModelMap so it is limited to this plot. Plot,
        /// label and topic classes get attribute filters on plot or plot map ids; other layers get
        /// a spatial intersection filter when filterPolygon is given. plotBase must also be an
        /// IPlotEntity, since its feature id is read through that cast.
        /// </summary>
        public static void ApplyPlotFilter(IPlotBase plotBase, IDisplayModelMap displayModelMap, Polygon filterPolygon)
        {
            if(null == (object)plotBase)
            {
                throw new ArgumentNullException("plotBase");
            }
            if(null == (object)displayModelMap)
            {
                throw new ArgumentNullException("displayModelMap");
            }

            IDisplayModelMapLayer layer;
            string fcName = null;

            string spatialFilterString = null;

            // The polygon is converted to geometry bytes with the GWS converter and wrapped in an
            // FDO intersects condition on the GEOM property; only its text form is kept for the
            // layers below. A null polygon leaves non-plot layers untouched here.
            if(null != (object)filterPolygon)
            {
                var gFdoGeom = new GeometryValue((byte[])Autodesk.Map.IM.GeometryConverter.Factory.GeometryConverterFactory.Instance.CreateConverter(Autodesk.Map.IM.GeometryConverter.Factory.GeometryConverterFactory.ConverterType.GwsConverter).ConvertTo(filterPolygon, typeof(byte[])));
                spatialFilterString = (new SpatialCondition("GEOM", SpatialOperations.Intersects, gFdoGeom)).ToString();
            }

            int islandIdx = 0;
            var invariantCulture = CultureInfo.InvariantCulture;
            var plotIdString = ((IPlotEntity)plotBase).Feature.FID.ToString(CultureInfo.InvariantCulture);
            var mainMap = plotBase.MainMap;
            var has_main_map = (null != (object)mainMap);
            ICollection<IPlotMap> registeredMaps = null;
            string mainMapIdString;
            // Without a main map, island covers get FID = 0 and registeredMaps stays null, so
            // relation filters toward plot maps use the value 0.
            if(has_main_map)
            {
                mainMapIdString = (((IPlotEntity)mainMap).Feature.FID).ToString(invariantCulture);
                registeredMaps = plotBase.Maps;
            }
            else
            {
                mainMapIdString = "0";
            }

            var displayLayers = displayModelMap.Layers;
            // Layers run from last to first, which sets the island numbering. With island cover
            // layers at positions 2, 5 and 7, layer 7 gets COVER_INDEX 0, layer 5 gets 1 and layer
            // 2 gets 2.
            for(int layerIdx = displayLayers.Count - 1; layerIdx >= 0; --layerIdx)
            {
                layer = displayLayers[layerIdx];

                var filterSetter = FilterSetterFactory.Create(layer);
                fcName = layer.FeatureClassName;

                // Plot classes are filtered only on vector layers. The island cover class is
                // matched by main map and cover index; every other plot class uses a
                // relation-derived filter, or FID_PARENT_PLOT = plot id when none can be derived.
                if(DMConst.IsPlotFeatureClass(fcName))
                {
                    if(layer.IsVectorLayer)
                    {
                        string myAttributeFilterString;
                        if(fcName.Equals("PLT_PLOT_ISLAND_COVER", StringComparison.InvariantCultureIgnoreCase))
                        {
                            if(has_main_map)
                            {
                                // With main map 42 and the first island cover layer processed,
                                // this gives FID_PARENT_MAP = 42 AND COVER_INDEX = 0.
                                myAttributeFilterString = "FID_PARENT_MAP = " + mainMapIdString + " AND COVER_INDEX = " + islandIdx.ToString(CultureInfo.InvariantCulture);
                            }
                            else
                            {
                                myAttributeFilterString = "FID = 0";
                            }
                            // The index rises for every island cover vector layer, including those
                            // of a plot without a main map.
                            ++islandIdx;
                        }
                        else
                        {
                            myAttributeFilterString = GetAttributeFilterForPlotTopicClass(plotBase, plotIdString, registeredMaps, fcName);
                            if(string.IsNullOrEmpty(myAttributeFilterString))
                            {
                                myAttributeFilterString = "FID_PARENT_PLOT = " + plotIdString;
                            }
                        }
                        filterSetter.ApplyFilter(myAttributeFilterString);
                    }
                }
                else if(DMConst.IsPlotView(fcName))
                {
                    // Plot views are always filtered on their parent plot id.
                    var plotIdAttributeFilterString = ("FID_PARENT_PLOT = " + plotIdString);
                    filterSetter.ApplyFilter(plotIdAttributeFilterString);
                }
                else if(DMConst.IsPlotLabelFeatureClass(fcName) || DMConst.IsPlotTopicFeatureClass(fcName, plotBase.Connection.Connection))
                {
                    // Label and topic classes use the same relation-derived filter and fallback as
                    // the plot classes above.
                    var myAttributeFilterString = GetAttributeFilterForPlotTopicClass(plotBase, plotIdString, registeredMaps, fcName);
                    if(string.IsNullOrEmpty(myAttributeFilterString))
                    {
                        myAttributeFilterString = "FID_PARENT_PLOT = " + plotIdString;
                    }
                    filterSetter.ApplyFilter(myAttributeFilterString);
                }
                else if(null != (object)spatialFilterString)
                {
                    // Both switches are set before CombineFilter receives the spatial condition.
                    filterSetter.OnlyOnTopobaseLayers = true;
                    filterSetter.TransformCoordSysInFilter = true;
                    filterSetter.CombineFilter(spatialFilterString);
                }
            }
        }

        /// <summary>
        /// Sets Visible on the map layer of each display layer whose feature class name matches,
        /// ignoring case; layers without a name or a layer type definition are skipped. With
        /// applyToAll false it stops at the first match. The result says whether any layer was
        /// changed and is false for an empty or missing layer list.
        /// </summary>
        public static bool SetLayerVisible(IDisplayModelMap displayModelMap, string featureClassName, bool isVisible, bool applyToAll)
        {
            if(null == (object)displayModelMap)
            {
                throw new ArgumentNullException("displayModelMap");
            }
            if(string.IsNullOrEmpty(featureClassName))
            {
                throw new ArgumentException("Parameter must neither be null nor an empty string", "featureClassName");
            }

            IList<IDisplayModelMapLayer> displayModelLayers = displayModelMap.Layers;
            if(null != (object)displayModelLayers && 0 != displayModelLayers.Count)
            {
                bool bFound = false;
                foreach(IDisplayModelMapLayer layerInfo in displayModelLayers)
                {
                    string curFeatureClassName = layerInfo.FeatureClassName;
                    if(string.IsNullOrEmpty(curFeatureClassName)) continue;
                    if(!curFeatureClassName.Equals(featureClassName, System.StringComparison.InvariantCultureIgnoreCase)) continue;

                    DisplayModelMapLayerType definition = layerInfo.DisplayModelMapLayerType;
                    if(null == (object)definition) continue;

                    definition.MapLayer.Visible = isVisible;

                    if(!applyToAll) return true;
                    bFound = true;
                }
                return bFound;
            }

            return false;
        }

        /// <summary>
        /// Reads the unit of the coordinate system with the given code. A CoordinateSystemException
        /// sets Unitless and returns false; other exceptions propagate. The system collection and
        /// the system are both disposed before returning.
        /// </summary>
        public static bool GetCsLengthUnit(string csCode, ref MeasuringUnit csLengthUnit)
        {
            if(null == (object)csCode)
            {
                throw new ArgumentNullException("csCode");
            }
            if(string.IsNullOrEmpty(csCode))
            {
                throw new ArgumentException("Parameter must not be an empty string", "csCode");
            }

            try
            {
                CoordinateSystemFactory csFctry = new CoordinateSystemFactory();
                using(var cSystems = csFctry.CoordinateSystems())
                {
                    using(var cSys = cSystems.CreateFromCode(csCode))
                    {
                        csLengthUnit = cSys.Unit;
                    }
                }
                return true;
            }
            catch (Autodesk.Map.IM.CoordinateSystem.API.CoordinateSystemException)
            {
                csLengthUnit = MeasuringUnit.Unitless;
            }

            return false;
        }

        /// <summary>
        /// Reads the coordinate system code and length unit of a display model map. Outputs are
        /// reset first. With a plot connection the unit starts as the connection's default length
        /// unit, otherwise as Unitless, and it keeps that value unless the coordinate system
        /// supplies a length unit.
        /// </summary>
        public static bool GetCsInfoFromDisplayModelMap(IDisplayModelMap dmMap, IPlotConnection plotConnection, ref string csCode, ref MeasuringUnit csLengthUnit)
        {
            if(null == (object)dmMap)
            {
                throw new ArgumentNullException("dmMap");
            }

            bool bHasPlotConnection = (null != (object)plotConnection);

            csCode = null;

            csLengthUnit = MeasuringUnit.Unitless;

            bool bDummy1 = false, bDummy2 = false;
            if(bHasPlotConnection)
            {
                plotConnection.GetDefaultLengthUnit(ref csLengthUnit, ref bDummy1, ref bDummy2);
            }

            DisplayModelMap dmMapDefinition = dmMap.Definition;
            // With no definition the result is false, and csCode stays null.
            if(null == (object)dmMapDefinition)
            {
                return false;
            }

            string code = dmMapDefinition.CoordinateSystem;
            csCode = code;
            // An empty code counts as success: csCode becomes the empty string and the unit keeps
            // its starting value.
            if(string.IsNullOrEmpty(code))
            {
                csCode = string.Empty;
                return true;
            }

            MeasuringUnit candiateUnit = MeasuringUnit.Unitless;
            // An unknown code fails the whole call and leaves csLengthUnit at its starting value,
            // since only candiateUnit was changed.
            if (!PltApiUtils.GetCsLengthUnit(csCode, ref candiateUnit))
            {
                return false;
            }

            // A unit that isn't a length unit is ignored, and the call still returns true.
            if(MeasuringUnitType.Length == UnitDefinitions.UnitDef(candiateUnit).UnitType)
            {
                csLengthUnit = candiateUnit;
            }
            return true;
        }

        /// <summary>
        /// Variant without a plot connection, so the unit starts as Unitless.
        /// </summary>
        public static bool GetCsInfoFromDisplayModelMap(IDisplayModelMap dmMap, ref string csCode, ref MeasuringUnit csLengthUnit)
        {
            return PltApiUtils.GetCsInfoFromDisplayModelMap(dmMap, null, ref csCode, ref csLengthUnit);
        }

        /// <summary>
        /// Deletes a file and reports success. A null or empty name counts as success, and so does
        /// a missing file, since FileInfo.Delete does nothing when the file doesn't exist. The
        /// listed I/O, access and path errors give false; other exceptions propagate.
        /// </summary>
        public static bool SafeDeleteFile(string filename)
        {
            if(string.IsNullOrEmpty(filename))
            {
                return true;
            }
            try
            {
                FileInfo fileInfo = new FileInfo(filename);
                fileInfo.Delete();
                return true;
            }
            catch(System.Security.SecurityException) 
            {
            }
            catch(System.ArgumentException) 
            {
            }
            catch(System.UnauthorizedAccessException) 
            {
            }
            catch(System.NotSupportedException) 
            {
            }
            catch(IOException) 
            {
            }
            return false;
        }

        public static MgResourceIdentifier UniquefyResourceId(string proposedName, string resourceType)
        {
            if(null == (object)proposedName)
            {
                throw new ArgumentNullException("proposedName");
            }

            proposedName = proposedName.Trim();
            if(string.IsNullOrEmpty(proposedName))
            {
                throw new ArgumentException("Parameter must not be an empty string", "proposedName");
            }

            // The prefix check is case-sensitive and runs after trimming.
            if(!proposedName.StartsWith("Library://", StringComparison.Ordinal))
            {
                throw new ArgumentException("The resource identifier has to start with Library://", "proposedName");
            }

            if(null == (object)resourceType)
            {
                throw new ArgumentNullException("resourceType");
            }

            if(string.IsNullOrEmpty(resourceType))
            {
                throw new ArgumentException("Parameter must not be an empty string", "resourceType");
            }

            if(!string.IsNullOrEmpty(resourceType))
            {
                // Leading dots are stripped, so callers may pass the type with or without one; a
                // type made only of dots ends up empty and is rejected below.
                while(resourceType.StartsWith(".", StringComparison.Ordinal))
                {
                    resourceType = resourceType.Remove(0, 1);
                    if(string.IsNullOrEmpty(resourceType))
                    {
                        break;
                    }
                }
            }

            resourceType = resourceType.Trim();
            if(string.IsNullOrEmpty(resourceType))
            {
                throw new ArgumentException("Parameter is not a valid resource type name", "resourceType");
            }

            // The same resource service instance is asked about every candidate.
            var resSvc = (MgResourceService)AcMapServiceFactory.GetService((int)MgServiceType.ResourceService);

            int count = 0;
            MgResourceIdentifier result;
            while(true)
            {
                string paddedIdx;
                if(0 == count)
                {
                    paddedIdx = string.Empty;
                }
                else
                {
                    int idx = count;
                    paddedIdx = idx.ToString(CultureInfo.InvariantCulture);
                }
                // The format uses the current culture, but only strings are inserted here, and the
                // number was already formatted invariantly.
                result = new MgResourceIdentifier(string.Format("{0}{1}.{2}", proposedName, paddedIdx, resourceType));
                if(!resSvc.ResourceExists(result))
                {
                    break;
                }
                ++count;
            }
            return result;
        }

        /// <summary>
        /// Stores xml as the content of resourceId in the resource service, encoded as UTF-8, with
        /// a null header.
        /// </summary>
        public static void SetResource(MgResourceIdentifier resourceId, string xml)
        {
            if(null == (object)xml)
            {
                throw new ArgumentNullException("xml");
            }
            if(string.IsNullOrEmpty(xml))
            {
                throw new ArgumentException("Parameter must not be an empty string", "xml");
            }
            if(null == (object)resourceId)
            {
                throw new ArgumentNullException("resourceId");
            }

            // MgByteSource receives the byte array and its length; the service reads the content
            // through the reader made from it.
            byte[] utf8 = Encoding.UTF8.GetBytes(xml);
            var data = new MgByteSource(utf8, utf8.Length);

            var resSvc = (MgResourceService)AcMapServiceFactory.GetService((int)MgServiceType.ResourceService);
            resSvc.SetResource(resourceId, data.GetReader(), null);
        }

        /// <summary>
        /// Lists the drawing's block definitions, leaving out model space, paper space, layout
        /// blocks and erased records. Both the table and the records are opened for write, and the
        /// records are returned as opened in the transaction.
        /// </summary>
        public static ICollection<BlockTableRecord> GetAllBlocks(Database database)
        {
            if(null == (object)database)
            {
                throw new ArgumentNullException("database");
            }

            List<BlockTableRecord> listBlocks;
            BlockTableRecord brTableRecord;
            {
                TransactionManager transMgr = database.TransactionManager;
                using(Transaction docTransaction = (null == (object)transMgr.TopTransaction) ? transMgr.StartTransaction() : null)
                {
                    ObjectId blockTableId = database.BlockTableId;
                    BlockTable brTable = (BlockTable)transMgr.GetObject(blockTableId, OpenMode.ForWrite);

                    ObjectId modelSpaceId = SymbolUtilityServices.GetBlockModelSpaceId(database);
                    ObjectId paperSpaceId = SymbolUtilityServices.GetBlockPaperSpaceId(database);

                    listBlocks = new List<BlockTableRecord>();
                    foreach(ObjectId currentBlock in brTable)
                    {
                        if((currentBlock == paperSpaceId) || (currentBlock == modelSpaceId))
                        {
                            continue;
                        }

                        // Opened with erased records allowed and locked layers forced open, so an
                        // erased record opens here and is then skipped by the check below.
                        brTableRecord = (BlockTableRecord)transMgr.GetObject(currentBlock, OpenMode.ForWrite, true, true);
                        if(brTableRecord.IsErased || brTableRecord.IsLayout)
                        {
                            continue;
                        }

                        listBlocks.Add(brTableRecord);
                    }

                    if(null != (object)docTransaction)
                    {
                        docTransaction.Commit();
                        docTransaction.Dispose();
                    }
                }
            }

            return listBlocks;
        }

        /// <summary>
        /// Appends each new entity to the target layout's block, or to model space when no layout
        /// is given, and returns a map from each new id to its entity. A non-null targetLayerId is
        /// assigned to every entity first; ObjectId.Null keeps each entity's own layer.
        /// </summary>
        public static IDictionary<ObjectId, Entity> AddToDatabase(ICollection<Entity> newChildObjects, Database targetDatabase, Layout targetLayout, ObjectId targetLayerId)
        {
            TransactionManager transMgr;

            if(null == newChildObjects)
            {
                throw new ArgumentNullException("newChildEntities");
            }

            if(null == (object)targetDatabase)
            {
                throw new ArgumentNullException("targetDatabase");
            }

            transMgr = targetDatabase.TransactionManager;
            using(Transaction docTransaction = (null == (object)transMgr.TopTransaction) ? transMgr.StartTransaction() : null)
            {
                ObjectId targetBlockId;
                BlockTableRecord brTableRecord;

                ObjectId blockTableId = targetDatabase.BlockTableId;
                BlockTable brTable = (BlockTable)transMgr.GetObject(blockTableId, OpenMode.ForRead);

                if(null != (object)targetLayout)
                {
                    // The layout is reopened for write through its id in this transaction before
                    // its block record is read.
                    ObjectId targetLayoutId = ((DBObject)targetLayout).ObjectId;
                    targetLayout = (Layout)transMgr.GetObject(targetLayoutId, OpenMode.ForWrite);
                    targetBlockId = targetLayout.BlockTableRecordId;
                    brTableRecord = (BlockTableRecord)transMgr.GetObject(targetBlockId, OpenMode.ForWrite);
                }
                else
                {
                    // Without a layout, the entities go to model space, looked up by its standard
                    // name in the block table.
                    targetBlockId = brTable[BlockTableRecord.ModelSpace];
                    brTableRecord = (BlockTableRecord)transMgr.GetObject(targetBlockId, OpenMode.ForWrite);
                }

                Dictionary<ObjectId, Entity> dictIdMap = new Dictionary<ObjectId, Entity>();
                foreach(Entity aEntity in newChildObjects)
                {
                    if(!targetLayerId.IsNull)
                    {
                        aEntity.LayerId = targetLayerId;
                    }

                    // AppendEntity gives the entity its id; AddNewlyCreatedDBObject then ties it
                    // to the transaction so it is committed or rolled back with it.
                    ObjectId newId = brTableRecord.AppendEntity(aEntity);

                    transMgr.AddNewlyCreatedDBObject(aEntity, true);

                    dictIdMap.Add(newId, aEntity);
                }

                if(null != (object)docTransaction)
                {
                    docTransaction.Commit();
                    docTransaction.Dispose();
                }

                return dictIdMap;
            }
        }

        /// <summary>
        /// Single-entity form: refuses an entity already in a database, appends it as the
        /// collection form does, and returns its id, read after the commit.
        /// </summary>
        public static ObjectId AddToDatabase(Entity dbEntity, Database database, Layout targetLayout, ObjectId targetLayerId)
        {
            TransactionManager transMgr;

            if(null == (object)dbEntity)
            {
                throw new ArgumentNullException("dbObject");
            }

            if(null == (object)database)
            {
                throw new ArgumentNullException("database");
            }

            // An entity that belongs to any database is refused, the target database included.
            if(null != (object)dbEntity.Database)
            {
                throw new ArgumentException("The Entity has already been added to a different database", "dbEntity");
            }

            transMgr = database.TransactionManager;
            using(Transaction docTransaction = (null == (object)transMgr.TopTransaction) ? transMgr.StartTransaction() : null)
            {
                ObjectId dbObjectId;
                ObjectId blockContainerId;

                ObjectId blockTableId = database.BlockTableId;
                BlockTable blockTable = (BlockTable)transMgr.GetObject(blockTableId, OpenMode.ForRead);

                BlockTableRecord blockTableRecord;
                if(null != (object)targetLayout)
                {
                    ObjectId dbTargetLayoutId = ((DBObject)targetLayout).ObjectId;
                    targetLayout = (Layout)transMgr.GetObject(dbTargetLayoutId, OpenMode.ForWrite);
                    blockContainerId = targetLayout.BlockTableRecordId;
                    blockTableRecord = (BlockTableRecord)transMgr.GetObject(blockContainerId, OpenMode.ForWrite);
                }
                else
                {
                    ObjectId idDbModelspace = blockTable[BlockTableRecord.ModelSpace];
                    blockTableRecord = (BlockTableRecord)transMgr.GetObject(idDbModelspace, OpenMode.ForWrite);
                }

                if(!targetLayerId.IsNull)
                {
                    dbEntity.LayerId = targetLayerId;
                }

                blockTableRecord.AppendEntity(dbEntity);

                transMgr.AddNewlyCreatedDBObject(dbEntity, true);

                if(null != (object)docTransaction)
                {
                    docTransaction.Commit();
                }

                dbObjectId = dbEntity.ObjectId;

                return dbObjectId;
            }
        }

        /// <summary>
        /// Keeps the entity's own layer, since ObjectId.Null means no layer change.
        /// </summary>
        public static ObjectId AddToDatabase(Entity dbEntity, Database database, Layout targetLayout)
        {
            ObjectId invalidOid = ObjectId.Null;
            return PltApiUtils.AddToDatabase(dbEntity, database, targetLayout, invalidOid);
        }

        /// <summary>
        /// Adds to model space on the entity's own layer.
        /// </summary>
        public static ObjectId AddToDatabase(Entity dbEntity, Database database)
        {
            ObjectId invalidOid = ObjectId.Null;
            return PltApiUtils.AddToDatabase(dbEntity, database, null, invalidOid);
        }

        /// <summary>
        /// Finds a free layer name with the same numbering as CreateAutoCadLayer: the pattern, then
        /// pattern_1, pattern_2, and so on. It only reads the layer table; nothing is reserved, so
        /// the name is free only as of this check.
        /// </summary>
        public static string GetUniqueLayerName(Database database, string layerNamePattern)
        {
            if(null == (object)database)
            {
                throw new ArgumentNullException("database");
            }
            if(null == (object)layerNamePattern)
            {
                throw new ArgumentNullException("layerNamePattern");
            }
            if(string.IsNullOrEmpty(layerNamePattern))
            {
                throw new ArgumentException("Parameter must not be an empty string", "layerNamePattern");
            }

            string strResult;
            {
                TransactionManager transMgr = database.TransactionManager;
                using(Transaction docTransaction = (null == (object)transMgr.TopTransaction) ? transMgr.StartTransaction() : null)
                {
                    strResult = layerNamePattern;

                    ObjectId layerTableId = database.LayerTableId;
                    LayerTable layerTable = (LayerTable)transMgr.GetObject(layerTableId, OpenMode.ForRead);

                    int idxAppendix = 1;
                    if(IsSymbolNameValid(layerNamePattern))
                    {
                        while(layerTable.Has(strResult))
                        {
                            object[] idx = new object[]{layerNamePattern, idxAppendix};
                            strResult = string.Format(CultureInfo.InvariantCulture, "{0}_{1}", idx);
                            ++idxAppendix;
                            if(!IsSymbolNameValid(strResult))
                            {
                                break;
                            }
                        }
                    }

                    if(!IsSymbolNameValid(strResult))
                    {
                        throw new ArgumentException("The parameter cannot be used as a pattern for a valid AutoCAD layer name - make sure, the pattern isn't too long already", "layerNamePattern");
                    }

                    if(null != (object)docTransaction)
                    {
                        docTransaction.Commit();
                        docTransaction.Dispose();
                    }
                }
            }
            return strResult;
        }

        /// <summary>
        /// Finds a free block name. Unlike the layer form, each suffix is appended to the previous
        /// candidate: with blocks Blk and Blk_1 present, the candidates are Blk_1, then Blk_1_2,
        /// which is free and returned.
        /// </summary>
        public static string GetUniqueBlockName(Database database, string blockNamePattern)
        {
            if(null == (object)database)
            {
                throw new ArgumentNullException("database");
            }
            if(null == (object)blockNamePattern)
            {
                throw new ArgumentNullException("blockNamePattern");
            }
            if(string.IsNullOrEmpty(blockNamePattern))
            {
                throw new ArgumentException("Parameter must not be an empty string", "blockNamePattern");
            }

            string strResult;
            {
                TransactionManager transMgr = database.TransactionManager;
                using(Transaction docTransaction = (null == (object)transMgr.TopTransaction) ? transMgr.StartTransaction() : null)
                {
                    strResult = blockNamePattern;

                    ObjectId blockTableId = database.BlockTableId;
                    BlockTable blockTable = (BlockTable)transMgr.GetObject(blockTableId, OpenMode.ForRead);

                    int idxAppendix = 1;
                    if(IsSymbolNameValid(blockNamePattern))
                    {
                        while(blockTable.Has(strResult))
                        {
                            object[] idx = new object[]{strResult, idxAppendix};
                            strResult = string.Format(CultureInfo.InvariantCulture, "{0}_{1}", idx);
                            ++idxAppendix;
                            if(!IsSymbolNameValid(strResult))
                            {
                                break;
                            }
                        }
                    }

                    if(!IsSymbolNameValid(strResult))
                    {
                        throw new ArgumentException("The parameter cannot be used as a pattern for a valid AutoCAD block name - make sure, the pattern isn't too long already", "finalBlockName");
                    }

                    if(null != (object)docTransaction)
                    {
                        docTransaction.Commit();
                        docTransaction.Dispose();
                    }
                }
            }
            return strResult;
        }

        /// <summary>
        /// Builds the attribute filter text for a feature class from its relations, or returns null
        /// when no usable one is found. Relations are tried in order and the first that yields a
        /// filter wins. A direct parent PLT_PLOT gives column = plot id, a direct parent
        /// PLT_PLOT_MAP gives column IN (plot map ids), and any other parent is followed up the
        /// relation chain.
        /// </summary>
        private static string GetAttributeFilterForPlotTopicClass(IPlotBase plotBase, String plotFidString, ICollection<IPlotMap> plotMaps, string featureClassName)
        {
            var tbConnection = plotBase.Connection.Connection;
            var relQuery = tbConnection.Relations;
            var relations = relQuery[featureClassName, false, true];
            if((null != relations) && (0 < relations.Count))
            {
                foreach(var relation in relations)
                {
                    if(!relation.Active) continue;
                    var parentFeatureClass = relation.ParentFeatureClass;
                    if(null == (object)parentFeatureClass) continue;
                    var parentFeatureClassName = parentFeatureClass.Name;
                    if(parentFeatureClassName.Equals("PLT_PLOT", StringComparison.InvariantCultureIgnoreCase))
                    {
                        return relation.ChildColumnName + " = " + plotFidString;
                    }
                    else if(parentFeatureClassName.Equals("PLT_PLOT_MAP", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // With maps 12 and 15 registered and a child column C, this gives C IN
                        // (12,15); the trailing comma is removed before the bracket is closed.
                        // With no maps it gives C = 0.
                        if((null != plotMaps) && (0 != plotMaps.Count))
                        {
                            var idBuilder = new StringBuilder(relation.ChildColumnName);
                            idBuilder.Append(" IN (");
                            foreach(var plotMap in plotMaps)
                            {
                                var plotMapFidString = (((IPlotEntity)plotMap).Feature.FID).ToString(CultureInfo.InvariantCulture);
                                idBuilder.Append(plotMapFidString).Append(",");
                            }
                            idBuilder.Remove(idBuilder.Length - 1, 1);
                            idBuilder.Append(")");
                            return idBuilder.ToString();
                        }
                        else
                        {
                            return relation.ChildColumnName + " = 0";
                        }
                    }
                    else
                    {
                        // Other parents: find a relation path from the parent up to PLT_PLOT or
                        // PLT_PLOT_MAP, then collect the ids of the parent-class features
                        // reachable from the plot or its maps along that path.
                        var visitedTables = new HashSet<string>();
                        visitedTables.Add(parentFeatureClassName);
                        var parentFeatureClassRelations = GetRelationToPlotChain(visitedTables, parentFeatureClassName, relation.ChildColumnName, tbConnection);
                        if(null != (object)parentFeatureClassRelations)
                        {
                            if(0 < parentFeatureClassRelations.Count)
                            {
                                List<Feature> parentFeatureList = new List<Feature>();
                                var parentFeatureArray = parentFeatureClassRelations.ToArray();
                                // The chain's top entry is its endpoint, so Peek decides whether
                                // to start from the plot's child features or from those of every
                                // registered plot map. Any other top means no endpoint was
                                // reached, and the list stays empty.
                                var lastParent = parentFeatureClassRelations.Peek();
                                var lastParentName = lastParent.Key;
                                if(lastParentName.Equals("PLT_PLOT", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    parentFeatureList.AddRange(((IPlotEntity)plotBase).Feature.ChildFeatures);
                                }
                                else if(lastParentName.Equals("PLT_PLOT_MAP", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    if((null != plotMaps) && (0 < plotMaps.Count))
                                    {
                                        foreach(var map in plotMaps)
                                        {
                                            parentFeatureList.AddRange(((IPlotEntity)map).Feature.ChildFeatures);
                                        }
                                    }
                                }

                                var resultFidArray = new List<long>();

                                // A one-entry chain has no path to walk, so no ids are collected
                                // and the loop moves on to the next relation. Entries from the
                                // last down to 1 are pushed, leaving entry 1 on top. For topic T
                                // with parent A whose parent is PLT_PLOT, the chain is [(PLT_PLOT,
                                // column in A), (A, column in T)]; only (A, column in T) is
                                // pushed, and every plot child feature of class A contributes its
                                // id.
                                if(1 < parentFeatureClassRelations.Count)
                                {
                                    foreach(var parentFeature in parentFeatureList)
                                    {
                                        var callStack = new Stack<KeyValuePair<string, string>>();
                                        for(int idx = parentFeatureArray.Length - 1; idx >= 1; --idx)
                                        {
                                            callStack.Push(parentFeatureArray[idx]);
                                        }

                                        var parentFidList = GetNextMatchingChildFeatureString(parentFeature, tbConnection, callStack);
                                        if(null != (object)parentFidList)
                                        {
                                            resultFidArray.AddRange(parentFidList);
                                        }
                                    }

                                    // When the path exists but no feature matches, id 0 is used,
                                    // so the filter becomes column IN (0) and is still returned.
                                    if(0 == resultFidArray.Count) resultFidArray.Add(0);
                                }

                                if(0 < resultFidArray.Count)
                                {
                                    // The bottom entry holds the column of the original feature
                                    // class that refers to its direct parent, so the filter reads,
                                    // for example, column IN (fidA1,fidA2).
                                    var idBuilder = new StringBuilder(parentFeatureArray[parentFeatureArray.Length - 1].Value);
                                    idBuilder.Append(" IN (");
                                    foreach(var fid in resultFidArray)
                                    {
                                        idBuilder.Append(fid.ToString(CultureInfo.InvariantCulture)).Append(",");
                                    }
                                    idBuilder.Remove(idBuilder.Length - 1, 1);
                                    idBuilder.Append(")");
                                    return idBuilder.ToString();
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a relation path from nextParentFeatureClass upward. Each entry pairs a class name
        /// with the child column that points to the next class up, and the endpoint entry, PLT_PLOT
        /// or PLT_PLOT_MAP, ends on top. Only the first active relation with a named, unvisited
        /// parent is followed, and its stack is returned even if it never reaches an endpoint; null
        /// means no such relation.
        /// </summary>
        private static Stack<KeyValuePair<string, string>> GetRelationToPlotChain(ICollection<string> visitedTableNames, string nextParentFeatureClass, string currentChildColumnName, Autodesk.Map.IM.Data.TBConnection tbConnection)
        {
            var relQuery = tbConnection.Relations;
            var relations = relQuery[nextParentFeatureClass, false, true];

            if((null != relations) && (0 < relations.Count))
            {
                foreach(var relation in relations)
                {
                    if(!relation.Active) continue;
                    var parentFeatureClass = relation.ParentFeatureClass;
                    if(null == (object)parentFeatureClass) continue;
                    var parentFeatureClassName = parentFeatureClass.Name;
                    if(string.IsNullOrEmpty(parentFeatureClassName)) continue;
                    // Names added by this method are stored in lower case to match this lookup,
                    // which stops the walk from looping through a class it has already visited.
                    if(visitedTableNames.Contains(parentFeatureClassName.ToLowerInvariant())) continue;

                    var returnStack = new Stack<KeyValuePair<string, string>>();
                    var parentRelation = new KeyValuePair<string, string>(nextParentFeatureClass, currentChildColumnName);
                    returnStack.Push(parentRelation);

                    if(parentFeatureClassName.Equals("PLT_PLOT", StringComparison.InvariantCultureIgnoreCase))
                    {
                        var endpointRelation = new KeyValuePair<string, string>("PLT_PLOT", relation.ChildColumnName);
                        returnStack.Push(endpointRelation);
                    }
                    else if(parentFeatureClassName.Equals("PLT_PLOT_MAP", StringComparison.InvariantCultureIgnoreCase))
                    {
                        var endpointRelation = new KeyValuePair<string, string>("PLT_PLOT_MAP", relation.ChildColumnName);
                        returnStack.Push(endpointRelation);
                    }
                    else
                    {
                        visitedTableNames.Add(parentFeatureClassName.ToLowerInvariant());
                        // The sub-chain is pushed bottom first, so its own endpoint ends on top of
                        // the combined stack.
                        var subStack = GetRelationToPlotChain(visitedTableNames, parentFeatureClassName, relation.ChildColumnName, tbConnection);
                        if(null != (object)subStack)
                        {
                            var subStackArray = subStack.ToArray();
                            for(int idx = subStackArray.Length - 1; idx >= 0; --idx)
                            {
                                returnStack.Push(subStackArray[idx]);
                            }
                        }
                    }
                    return returnStack;
                }
            }
            return null;
        }

        /// <summary>
        /// Pops the class expected at this level. If childFeature belongs to it, the method returns
        /// its id when nothing is left to match, or else recurses into its child features with the
        /// remaining entries. A class mismatch returns null, and no matching descendant gives an
        /// empty list.
        /// </summary>
        private static List<long> GetNextMatchingChildFeatureString(Feature childFeature, Autodesk.Map.IM.Data.TBConnection tbConnection, Stack<KeyValuePair<string, string>> workingStack)
        {
            var envelope = workingStack.Pop();
            var tableNameToMatch = envelope.Key;

            if(childFeature.FeatureClass.Name.Equals(tableNameToMatch, StringComparison.InvariantCultureIgnoreCase))
            {
                if(0 == workingStack.Count)
                {
                    var lightStack = new List<long>();
                    lightStack.Add(childFeature.FID);
                    return lightStack;
                }

                var resultingList = new List<long>();
                var callStack = workingStack.ToArray();

                // Pop consumes entries, so each child gets its own copy of the remaining stack,
                // rebuilt in the same order from the array taken before the loop.
                foreach(var chFeature in childFeature.ChildFeatures)
                {
                    workingStack = new Stack<KeyValuePair<string, string>>();
                    for(int idx = callStack.Length - 1; idx >= 0; --idx)
                    {
                        workingStack.Push(callStack[idx]);
                    }
                    var subStack = GetNextMatchingChildFeatureString(chFeature, tbConnection, workingStack);
                    if(null != (object)subStack)
                    {
                        resultingList.AddRange(subStack);
                    }
                }
                return resultingList;
            }

            return null;
        }

        /// <summary>
        /// Repository order for LoadDisplayModel: the passed collection copied in enumeration order
        /// or, when it is null or empty, a single repository created from the graphics generator's
        /// repository directory and the settings service. A missing service raises
        /// NotSupportedException.
        /// </summary>
        private static IDisplayModelRepository[] CreateRepositoryLookupArray(Autodesk.Map.IM.Forms.Application application, ICollection<IDisplayModelRepository> unused)
        {
            if(null != unused && 0 != unused.Count)
            {
                var retVal = new IDisplayModelRepository[unused.Count];
                int cnt = 0;
                foreach(var repo in unused)
                {
                    retVal[cnt] = repo;
                    ++cnt;
                }
                return retVal;
            }
            else
            {
                var graphicsGenerator = application.Services.GetService<IGraphicsGenerator>();
                if(object.ReferenceEquals(null, graphicsGenerator))
                {
                    throw new System.NotSupportedException("No IGraphicsGenerator service found.");
                }
                var settings = application.Services.GetService<ISettings>();
                if(object.ReferenceEquals(null, settings))
                {
                    throw new System.NotSupportedException("No ISettings service found.");
                }
                return new IDisplayModelRepository[]{DisplayModelsRepositoryFactory.Create(graphicsGenerator.DisplayModelRepository.RepositoryDirectory, settings)};
            }
        }
    }
}
