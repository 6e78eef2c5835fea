/*
 * Bridges the map connector's geometry model and AutoCAD entities in a document. It turns entities
 * the user selects into NativeEntity objects, and it draws polylines and hatches from connector
 * geometry. CreateHandler builds an instance and turns coordinate-system setup failures into
 * messages and a null result. Reading passes geometry through the inherited transformable when one
 * is set, while drawing applies InverseTransformation so coordinates go the other way. Entity ids
 * are ObjectId pointer values cast to long, and EraseNativeEntities rebuilds ObjectIds from those
 * same longs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Map.IM.CoordinateSystem.API;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.Provider;
using Autodesk.Map.IM.GwsInterface;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.Map;
using static Autodesk.Map.IM.Map.MapInterface;
using Autodesk.Map.IM.MapConnector.MapEditor;
using Autodesk.Map.IM.MapConnector.Properties;
using Autodesk.Map.IM.PlaneGeometry;
using Transaction = Autodesk.AutoCAD.DatabaseServices.Transaction;

namespace Autodesk.Map.IM.MapConnector.MapGeometry
{
  /// <summary>
  /// NativeEntityHandler provides convenience methods to work with native geometries.
  /// </summary>
  internal class NativeEntityHandler : CsAware
  {
    /// <summary>
    /// Document whose database receives new entities and whose transactions are used for erasing;
    /// set once in the constructor and cleared in Dispose.
    /// </summary>
    private Document _document;
    /// <summary>
    /// Native interface taken from the caller; SelectEntity runs the interactive selection through
    /// it.
    /// </summary>
    private GwsInterface.GwsInterface _gwsInterface;

    /// <summary>
    /// CreateHandler is a factory to create a NativeEntityHandler object.
    /// </summary>
    internal static NativeEntityHandler CreateHandler(MapGWSInterface caller, Document document, ICoordinateSystem coordinateSystem = null)
    {
      // The three coordinate-system exceptions below are reported through the caller and give
      // null, so callers must check for null. A null document still throws ArgumentNullException,
      // because that exception is not caught here.
      try
      {
        return new NativeEntityHandler(document, caller, coordinateSystem);
      }
      catch (CurrentConfigInvalidException ex)
      {
        // Each localized configuration error is written as its own message.
        var configErrors = MapInterface.LocalizeCsConfigurationErrors(ex.ConfigurationError);
        foreach (var configError in configErrors)
        {
          caller.WriteMessage(configError.Value, true);
        }
        return null;
      }
      catch (CsValidationStateException)
      {
        caller.WriteMessage(Resources.msgCsConfigurationInvalid, true);
        return null;
      }
      catch (TransformationMissingException)
      {
        // The message names the requested coordinate system because no transformation from the
        // global system to it is available.
        caller.WriteMessage(String.Format(Resources.msgConversionGlobalToSysInvalid, coordinateSystem.Name), true);
        return null;
      }
    }

    /// <summary>
    /// NativeEntityHandler constructor.
    /// </summary>
    public NativeEntityHandler(Document document, MapGWSInterface caller, ICoordinateSystem csInterpretation)
      : base(caller, csInterpretation)
    {
      // The field is assigned and checked in one step, so _document is never left null after
      // construction.
      if (null == (_document = document))
      {
        throw new ArgumentNullException("document");
      }

      _gwsInterface = caller.NativeInterface;
    }

    /// <summary>
    /// Queries the Native Layer for native geometries (entities) according to specified data connections.
    /// </summary>
    public NativeEntity[] GetNativeEntities(TBConnection[] connections, int noDimensions, bool onlyOne)
    {
      // A duplicate DocumentName in connections makes Add throw ArgumentException before any
      // selection starts.
      IDictionary<string, TBConnection> connByDocName = new Dictionary<string, TBConnection>();
      for (int i = 0; i < connections.Length; i++)
      {
        connByDocName.Add(connections[i].DocumentName, connections[i]);
      }

      // The user is prompted here, so the method blocks until the selection ends. Only a null list
      // returns null; a selection that yields no usable geometry returns an empty array.
      IList<GwsFeatureInfo> gwsFeatureInfos = SelectEntity(Resources.msgSelectEntity, onlyOne).FeatureInfos;
      if (gwsFeatureInfos == null)
      {
        return null;
      }

      List<NativeEntity> nativeEntities = new List<NativeEntity>();

      // transformable comes from the base class; when it is set, each selected geometry is
      // converted before it is classified.
      bool transFormationNeeded = transformable != null;
      foreach (GwsFeatureInfo gwsFeatureInfo in gwsFeatureInfos)
      {
        long fid = -1L;
        long fcId = -1L;
        ConnectionIdentifier connectionId = null;
        // Starts at 0 and is overwritten below for each kind of geometry that is kept.
        NativeEntity.NativeGeometryType geomType = 0;
        // The pointer value of the ObjectId serves as the entity id, the same form
        // EraseNativeEntities accepts.
        long autoCadObjectId = (long)gwsFeatureInfo.AutoCadInfo.AutoCadObjectId.OldIdPtr;

        GwsTopobaseFeatureInfo tbFeatureInfo = gwsFeatureInfo.TopobaseInfo;
        // Without Topobase info the entity is still kept, with fid and fcId at -1 and no
        // connection id.
        if (tbFeatureInfo != null)
        {
          TBConnection connection = null;
          foreach (TBConnection conn in connections)
          {
            // The first connection with the same data source wins.
            if (conn.Identifier.EqualsDataSource(gwsFeatureInfo.TopobaseInfo.DataStoreConnection.Identifier))
            {
              connection = conn;
              break;
            }
          }

          // If the feature class is not in the matched connection, the entity stays unlinked (fid
          // -1) but is still returned.
          if (connection != null && connection.FeatureClasses.Contains(tbFeatureInfo.FeatureClassName))
          {
            try
            {
              // fid is set before the lookup, but on InvalidFIDException the whole feature is
              // skipped, so the value is never used.
              fid = tbFeatureInfo.Fid;
              FeatureClass fc = connection.FeatureClasses.GetFeatureClassWithFID(fid);
              fcId = fc.ID;
            }
            catch (InvalidFIDException)
            {
              //Feature doesn't exist in data store.
              continue;
            }
            // Set only after the FID resolves, so connectionId is non-null exactly when fcId is
            // valid.
            connectionId = connection.Identifier;
          }
        }
        Graphic.Geometry geometry = gwsFeatureInfo.AutoCadInfo.Geometry;
        // Multi-line and multi-point geometries are dropped, and so is a feature with no geometry.
        if (geometry != null && !(geometry is MultiLineString) && !(geometry is MultiPoint))
        {
          NativeEntity nativeEntity = null;

          if (transFormationNeeded)
          {
            geometry = transformable.Transform(geometry);
          }

          // Only points carry their GWS attributes. Lines and areas get null attribute arrays.
          if (geometry is Point)
          {
            geomType = NativeEntity.NativeGeometryType.Point;
            NativeEntity.NativeDataType[] dataTypes;
            string[] dataColumns, dataValues;
            TransformGwsAttributes(out dataTypes, out dataColumns, out dataValues, gwsFeatureInfo.AutoCadInfo.GwsAttributes);
            nativeEntity = new NativeEntity(geomType, autoCadObjectId, fid, fcId, connectionId, geometry, dataTypes, dataColumns, dataValues);
          }
          else if (geometry is LineString || geometry is MultiPolygon)
          {
            // Polygon is handled as a kind of LineString, so it enters this branch and becomes
            // Area below. A MultiPolygon also becomes Area, and any other LineString stays Line.
            geomType = NativeEntity.NativeGeometryType.Line;

            if (geometry is Polygon || geometry is MultiPolygon)
            {
              geomType = NativeEntity.NativeGeometryType.Area;

            }
            nativeEntity = new NativeEntity(geomType, autoCadObjectId, fid, fcId, connectionId, geometry, null, null, null);
          }

          // Geometry types matched by neither branch leave nativeEntity null and are skipped.
          if (nativeEntity != null)
          {
            nativeEntities.Add(nativeEntity);
          }
        }
      }
      return nativeEntities.ToArray();
    }

    /// <summary>
    /// Transforms the attributes of native enitities (current geometries) into a standardized array format.
    /// </summary>
    private void TransformGwsAttributes(out NativeEntity.NativeDataType[] dataTypes, out string[] dataColumns, out string[] dataValues, List<GwsInterface.GwsAttribute> gwsAttributes)
    {
      // Out parameters must be assigned on every path, so all three start as null and stay null
      // when there are no attributes.
      dataTypes = null;
      dataColumns = null;
      dataValues = null;

      if (gwsAttributes == null)
      {
        return;
      }

      // The three arrays are parallel: index i in each describes attribute i of the input list.
      int gwsAttrCount = gwsAttributes.Count;

      dataTypes = new NativeEntity.NativeDataType[gwsAttrCount];
      dataColumns = new string[gwsAttrCount];
      dataValues = new string[gwsAttrCount];

      for (int i = 0; i < gwsAttrCount; i++)
      {
        GwsInterface.GwsAttribute gwsAttr = gwsAttributes[i];
        // A null attribute leaves its slot at the default value, so the arrays keep their length
        // and alignment.
        if (gwsAttr != null)
        {
          dataTypes[i] = gwsAttr.DataType;
          dataColumns[i] = gwsAttr.DataColumn;
          dataValues[i] = gwsAttr.DataValue;
        }
      }
    }


    /// <summary>
    /// Queries the Native Layer for native geometries (entities) according to the specified data connection.
    /// </summary>
    public NativeEntity[] GetNativeEntities(TBConnection conn, int noDimensions, bool onlyOne)
    {
      // Wraps the single connection in an array and uses the multi-connection overload.
      return GetNativeEntities(new[] { conn }, noDimensions, onlyOne);
    }

    /// <summary>
    /// Erases existing native objects.
    /// </summary>
    public void EraseNativeEntities(long[] EIDs)
    {
      // A null array erases nothing. An empty array opens and commits an empty transaction.
      if (EIDs == null)
      {
        return;
      }

      // One transaction covers every id, so erasures are committed together at the end.
      using (Transaction tx = _document.Database.TransactionManager.StartTransaction())
      {
        foreach (long EID in EIDs)
        {
          ObjectId objectId;
          // On a 32-bit process the pointer must fit an Int32. Convert.ToInt32 throws
          // OverflowException for values outside that range, and this happens before the try
          // block.
          if (IntPtr.Size == 4)
            objectId = new ObjectId(new IntPtr(Convert.ToInt32(EID)));
          else
            objectId = new ObjectId(new IntPtr(EID));

          // Null ids and map bulk entities are left untouched.
          if ((objectId != ObjectId.Null) && !GwsInterface.GwsInterface.IsMapBulkEntity(objectId))
          {
            try
            {
              // Opening with openErased true returns objects that are already erased. The IsErased
              // check then keeps them from being erased a second time.
              DBObject acObjTemp = tx.GetObject(objectId, OpenMode.ForWrite, true);
              if (acObjTemp != null && !acObjTemp.IsErased)
              {
                acObjTemp.Erase();
              }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception aEx)
            {
              // A failure on one entity is only reported on the editor, and the loop goes on with
              // the next id.
              using (IMapEditor editor = MapGwsInterface.MapEditorProvider.GetEditor(MapGwsInterface, _document, null))
              {
                editor.WriteNewLine();
                editor.WriteMessage(aEx.Message);
              }
            }
            catch (InvalidOperationException iEx)
            {
              using (IMapEditor editor = MapGwsInterface.MapEditorProvider.GetEditor(MapGwsInterface, _document, null))
              {
                editor.WriteNewLine();
                editor.WriteMessage(iEx.Message);
              }
            }
            catch (NullReferenceException nEx)
            {
              using (IMapEditor editor = MapGwsInterface.MapEditorProvider.GetEditor(MapGwsInterface, _document, null))
              {
                editor.WriteNewLine();
                editor.WriteMessage(nEx.Message);
              }
            }
          }
        }
        // Commits the erasures that succeeded, even if some ids failed.
        tx.Commit();
      }
    }

    /// <summary>
    /// Create MapConnector's native entities (Polyline and Hatch entity) from Polygon geometry.
    /// </summary>
    public long[] DrawNativeEntityPolygon(double[] ordinates, short[] interpretations, int color, string patternName, double patternScale, double patternSpace)
    {
      // Collects boundary polyline ids in drawing order, with the hatch id last if one is made.
      List<long> EIDs = new List<long>();

      ObjectIdCollection boundaryIds = new ObjectIdCollection();

      IList listOfVertices;
      IList listOfBulges;
      // Splits the flat input into one vertex list and one bulge list per ring. The bulge list i
      // belongs to vertex list i.
      ConvertOrdinatesInterpretationToVerticesBulge(ordinates, interpretations, out listOfVertices, out listOfBulges);

      bool transFormationNeeded = false;
      ITransformation converter2Ftg = null;
      // Drawing maps connector coordinates back into the drawing system, so the inverse
      // transformation is needed whenever a forward one exists.
      if (transFormationNeeded = transformable != null)
      {
        if ((converter2Ftg = InverseTransformation) == null)
        {
          throw new TransformationMissingException(transformable.From, transformable.To);
        }
      }

      double E, N;
      ArrayList polylines = new ArrayList();
      for (int i = 0; i < listOfVertices.Count; i++)
      {
        IList ve = (IList)listOfVertices[i];
        IList bu = (IList)listOfBulges[i];
        double[] vertices = new double[ve.Count];
        double[] bulges = new double[bu.Count];
        ve.CopyTo(vertices, 0);
        bu.CopyTo(bulges, 0);
        Polyline polyline = new Polyline();
        polyline.Layer = "0";
        // Steps over (E, N) pairs. For 6 ordinates j runs 0, 1, 2, because 4 < 5 but 6 < 5 fails.
        for (int j = 0; j * 2 < vertices.Length - 1; j++)
        {
          E = vertices[2 * j];
          N = vertices[2 * j + 1];
          if (transFormationNeeded)
          {
            Utils.ConvertEastingNorthing(ref E, ref N, converter2Ftg);
          }
          Point2d acadVertex = new Point2d(E, N);
          // Each vertex gets the bulge stored at its own index, and 0 when no bulge is stored for
          // it.
          if (bulges.Length > j)
          {
            polyline.AddVertexAt(j, acadVertex, bulges[j], 0d, 0d);
          }
          else
          {
            polyline.AddVertexAt(j, acadVertex, 0d, 0d, 0d);
          }
        }
        // Each ring becomes its own polyline on layer "0".
        polylines.Add(polyline);
      }

      if (polylines.Count <= 0)
      {
        return EIDs.ToArray();
      }

      for (int i = 0; i < polylines.Count; i++)
      {
        Polyline polyline = (Polyline)polylines[i];

        // Each polyline is committed in its own transaction, so its ObjectId is valid when it is
        // read on the next lines.
        AddEntityToDatabase(polyline);
        EIDs.Add((long)polyline.ObjectId.OldIdPtr);
        boundaryIds.Add(polyline.ObjectId);
      }

      // Without a pattern name only the boundary polylines are drawn.
      if (patternName == null || patternName == "" || patternName == string.Empty)
      {
        return EIDs.ToArray();
      }

      //define a hatch
      Hatch hatch = DefineHatch(boundaryIds, color, patternName, patternScale, patternSpace);
      // DefineHatch gives null when AutoCAD rejects the hatch. The boundaries then stay drawn, and
      // no hatch id is added.
      if (hatch != null)
      {
        EIDs.Add((long)hatch.ObjectId.OldIdPtr);
      }

      return EIDs.ToArray();
    }

    /// <summary>
    /// Create MapConnector's native entities (Polyline and Hatch entity) from LineString or Polygon geometry.
    /// </summary>
    internal long[] DrawNativeEntity(LineString lineString, int color, string patternName, double patternScale, double patternSpace)
    {
      // Same inverse mapping as in DrawNativeEntityPolygon. The Polygon cast chooses the Polygon
      // overload, so the result is still a Polygon and its holes are kept.
      if (transformable != null)
      {
        var trans = InverseTransformation;
        if (trans == null)
          throw new TransformationMissingException(transformable.To, transformable.From);

        if (lineString is Polygon)
          lineString = trans.Transform((Polygon) lineString);
        else
          lineString = trans.Transform(lineString);
      }
      List<long> EIDs = new List<long>();
      ObjectIdCollection boundaryIds = new ObjectIdCollection();
      ArrayList polylines = new ArrayList();
      // The outer ring always comes first, which DefineHatch relies on to choose the external
      // loop.
      Polyline polyline = CreateAcadPolyline(lineString);
      polylines.Add(polyline);

      //Only for Polygon
      if (lineString is Polygon)
      {
        Polygon poly = (Polygon)lineString;
        for (int i = 0; i < poly.HolesCount; i++)
        {
          // Each hole becomes a separate polyline after the outer ring.
          Polygon hole = poly.GetHoleAt(i);
          polyline = CreateAcadPolyline(hole);
          polylines.Add(polyline);
        }
      }

      if (polylines.Count <= 0)
      {
        return EIDs.ToArray();
      }

      for (int i = 0; i < polylines.Count; i++)
      {
        polyline = (Polyline)polylines[i];

        AddEntityToDatabase(polyline);
        EIDs.Add((long)polyline.ObjectId.OldIdPtr);
        boundaryIds.Add(polyline.ObjectId);
      }

      // The hatch is optional, just as in DrawNativeEntityPolygon.
      if (patternName == null || patternName == "" || patternName == string.Empty)
      {
        return EIDs.ToArray();
      }

      //define a hatch
      Hatch hatch = DefineHatch(boundaryIds, color, patternName, patternScale, patternSpace);
      if (hatch != null)
      {
        EIDs.Add((long)hatch.ObjectId.OldIdPtr);
      }

      return EIDs.ToArray();
    }

    /// <summary>
    /// Creates an AutoCAD Polyline object from MapConnector geometry.
    /// </summary>
    /// <param name="lineString">MapConnector geometry.</param>
    /// <returns>AutoCAD polyline.</returns>
    private Polyline CreateAcadPolyline(LineString lineString)
    {
      Polyline polyline = new Polyline();
      polyline.Layer = "0";
      
      // Counts output vertices separately from i, because arc handling skips input points.
      int newIndex = 0;
      for (int i = 0; i < lineString.Count; i++)
      {
        LinePoint currentLinePoint = lineString[i];
        Point2d acadVertex = new Point2d(currentLinePoint.X, currentLinePoint.Y);
        double bulge = 0;
        // The arc is read from this point and the next two, and only when both exist. The point at
        // i + 1 is then skipped, and the point at i + 2 becomes the next vertex.
        if (currentLinePoint.Interpretation == Interpretations.ArcPointType1 && i + 2 < lineString.Count)
        {
          Point2D center = new Point2D(currentLinePoint.X, currentLinePoint.Y);
          Point2D startPoint = new Point2D(lineString[i + 1].X, lineString[i + 1].Y);
          Point2D endPoint = new Point2D(lineString[i + 2].X, lineString[i + 2].Y);
          ArcSegment2D arcToCalculateBulge = new ArcSegment2D(center, startPoint, endPoint);
          bulge = arcToCalculateBulge.CalculateBulge();

          //Jump two step - the arc start and end points was handled as well.
          i++;
        }
        // On a polyline vertex the bulge describes the segment that starts there.
        polyline.AddVertexAt(newIndex, acadVertex, bulge, 0, 0);
        newIndex++;
      }

      return polyline;
    }

    /// <summary>
    /// Starts the selection process in the native geometry source.
    /// </summary>
    private GwsFeatureInfoSelectionResult SelectEntity(string prompt, bool onlyOne)
    {
      // The selection is interactive, and onlyOne is passed through to the native interface.
      return _gwsInterface.FeatureInfo(prompt, onlyOne);
    }

    /// <summary>
    /// Convert from Interpretations as defined in Geometry as ordinate list don't have interpretations.
    /// In one geometry a new vertices list (at the start) is placed when the geometry is separated (MultiPolygon).
    /// </summary>
    private void ConvertOrdinatesInterpretationToVerticesBulge(double[] ordinates, short[] interpretations, out IList listOfVertices, out IList listOfBulges)
    {
      // Each interpretation belongs to one (x, y) pair. For 3 interpretations, 6 ordinates are
      // required.
      if (interpretations.Length * 2 != ordinates.Length)
      {
        throw new ArgumentException("interpretations.Length * 2 != ordinates.Length");
      }

      listOfVertices = new ArrayList();
      listOfBulges = new ArrayList();

      IList vertices = new ArrayList();
      IList bulges = new ArrayList();
      for (int i = 0; i < interpretations.Length; i++)
      {
        // A ring start closes the group built so far and opens a new one. An empty group is not
        // added.
        if ((interpretations[i] == (short)Interpretations.FirstPointInIsolatedRingType || interpretations[i] == (short)Interpretations.FirstPointInPrimaryRingType) && vertices.Count > 0)
        {
          listOfVertices.Add(vertices);
          listOfBulges.Add(bulges);

          vertices = new ArrayList();
          bulges = new ArrayList();
        }

        double bulge = 0.0;
        // An isolated ring start is handled like an arc point, so its bulge comes from this point
        // and the next two.
        if (interpretations[i] == (short)Interpretations.ArcPointType1 || interpretations[i] == (short)Interpretations.FirstPointInIsolatedRingType)
        {
          // need to calculate bulge
          if (i * 2 < ordinates.Length - 5)
          {
            double ptX = ordinates[i * 2];
            double ptY = ordinates[i * 2 + 1];
            double newPtX2 = ordinates[i * 2 + 2];
            double newPtY2 = ordinates[i * 2 + 3];
            double newPtX3 = ordinates[i * 2 + 4];
            double newPtY3 = ordinates[i * 2 + 5];

            Point2D centerPoint = new Point2D(ptX, ptY);
            Point2D startSegPoint = new Point2D(newPtX2, newPtY2);
            Point2D endSegPoint = new Point2D(newPtX3, newPtY3);
            ArcSegment2D arcCalcBulge = new ArcSegment2D(centerPoint, startSegPoint, endSegPoint);
            bulge = arcCalcBulge.CalculateBulge();
          }
        }
        else if (interpretations[i] == (short)Interpretations.ArcPointType2) continue;

        // ArcPointType2 entries stop at the continue above, so they never become vertices.
        vertices.Add(ordinates[i * 2]);
        vertices.Add(ordinates[i * 2 + 1]);

        bulges.Add(bulge);
      }
      // The last group is always added, even if it is empty.
      listOfVertices.Add(vertices);
      listOfBulges.Add(bulges);
    }


    /// <summary>
    /// Builds the hatch from the given boundary ids and adds it to the database. On an AutoCAD
    /// error it reports the message and gives null without adding anything.
    /// </summary>
    private Hatch DefineHatch(ObjectIdCollection objIds, int color, string patternName, double patternScale, double patternSpace)
    {
      Hatch hatch = new Hatch();
      try
      {
        // Create & fill-in our new Hatch entity & append it to the database
        hatch.PatternScale = patternScale;
        hatch.PatternSpace = patternSpace;
        hatch.ColorIndex = color;
        hatch.SetHatchPattern(HatchPatternType.PreDefined, patternName);


        // With several boundaries, the first is taken as the external loop and removed from
        // objIds, which changes the caller's collection. A single boundary goes in as a default
        // loop.
        if (objIds.Count > 1)
        {
          ObjectId first = objIds[0];
          objIds.RemoveAt(0);

          ObjectIdCollection outer = new ObjectIdCollection();
          outer.Add(first);
          hatch.AppendLoop(HatchLoopTypes.External, outer);
        }
        // The remaining boundaries, such as holes or extra rings, become default loops, one per
        // id.
        for (int i = 0; i < objIds.Count; i++)
        {
          ObjectId objId = objIds[i];
          ObjectIdCollection dummy = new ObjectIdCollection();
          dummy.Add(objId);
          hatch.AppendLoop(HatchLoopTypes.Default, dummy);
        }

        // Evaluation runs before the hatch is added, so a failure here leaves nothing in the
        // database.
        hatch.EvaluateHatch(true);
      }
      catch (Autodesk.AutoCAD.Runtime.Exception aEx)
      {
        using (IMapEditor editor = MapGwsInterface.MapEditorProvider.GetEditor(MapGwsInterface, _document, null))
        {
          editor.WriteNewLine();
          editor.WriteMessage(Resources.msgHatchNotDefined + aEx.Message);
          editor.WriteNewLine();
        }

        return null;
      }

      AddEntityToDatabase(hatch);
      return hatch;
    }

    /// <summary>
    /// Opens a transaction on the document's database and appends the entity to the working
    /// database's current space. The commit makes the entity permanent and its ObjectId usable.
    /// </summary>
    private void AddEntityToDatabase(Autodesk.AutoCAD.DatabaseServices.Entity entity)
    {
      //use a transaction
      using (Transaction acTrans = _document.Database.TransactionManager.StartTransaction())
      {
        //open model space object
        BlockTableRecord
        acBlkTblRec = (BlockTableRecord)acTrans.GetObject(HostApplicationServices.WorkingDatabase.CurrentSpaceId, OpenMode.ForWrite);
        //append entities to model space
        acBlkTblRec.AppendEntity(entity);
        //add the new object to the transaction
        acTrans.AddNewlyCreatedDBObject(entity, true);

        acTrans.Commit();
      }
    }

    /// <summary>
    /// Clears the document and native interface references after the base disposal runs.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      _document = null;
      _gwsInterface = null;
    }
  }
}
