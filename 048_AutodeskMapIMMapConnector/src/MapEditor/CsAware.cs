using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Map.IM.CoordinateSystem.API;
using Autodesk.Map.IM.Map;

namespace Autodesk.Map.IM.MapConnector.MapEditor {
  /// <summary>
  /// This class is used as abstract base for all operations that need to span across coordinate sytem boundaries. It also enforces the net native cleanup requirements.
  /// </summary>
  internal abstract class CsAware : IDisposable {
    /// <summary>
    /// this will point to the actual transformation object in our case from drawing cs to target cs., if null no transformation will be done.
    /// </summary>
    protected ITransformation transformable;
    /// <summary>
    /// True only when this instance created the transformation and so must dispose it; a passed-in
    /// one stays owned by the caller.
    /// </summary>
    private readonly bool ownTransformable;
    private ITransformation reverseTransformable;
    private MapGWSInterface caller;
    private bool disposed = false;

    /// <summary>
    /// Constructor to get a transformation object from the outside.
    /// </summary>
    /// <param name="caller">The MapGWSInterface that initiated this class.</param>
    /// <param name="transformableArg">The already initialized transformation object to be used to transform geometry. May be null.</param>
    protected CsAware(MapGWSInterface caller, ITransformation transformableArg) {
      if (null == caller) {
        throw new ArgumentNullException("caller");
      }

      if (null == caller.NativeInterface) {
        throw new ArgumentException("The MapGWSInterface did not provide a reference to the native GwsInterace. It seems to not have been initialized.", "caller");
      }

      // A supplied transformation is only accepted if the CS conversion setup validates.
      if (transformableArg != null && !caller.ValidateCsConversion(false)) {
        throw new CsValidationStateException();
      }

      transformable = transformableArg;
      this.caller = caller;
    }

    /// <summary>
    /// This constructor returns an ITransformation for usage with the MapEditor.
    /// </summary>
    /// <param name="callerArg">The client that wants to use an ITransformation object.</param>
    /// <param name="targetSystem">The projection the Transformation shall transform to.</param>
    protected CsAware(MapGWSInterface callerArg, ICoordinateSystem targetSystem) {
      if (null == (caller = callerArg)) {
        throw new ArgumentNullException("caller");
      }

      if (null == callerArg.NativeInterface) {
        throw new ArgumentException("The MapGWSInterface did not provide a reference to the native GwsInterace. It seems to not have been initialized.", "caller");
      }

      ownTransformable = true;

      bool csMissing = false;
      ICoordinateSystem sourceSystem = null;
      if (targetSystem != null) {
        // Assignment inside the condition records whether the failure came from a missing drawing
        // CS, which selects the reported config error.
        if ((false == callerArg.ValidateCsConversion(false)) || (csMissing = (null == (sourceSystem = callerArg.DrawingCoordinateSystem)))) {
          throw new CurrentConfigInvalidException(csMissing ? MapInterface.InvalidConfig.CoordinateSystemMissing : MapInterface.InvalidConfig.GeoProvider);
        }
      }
      if (targetSystem != null) {
        // With a null target system no transformation is created, so points pass through
        // untransformed.
        if ((null == (transformable = callerArg.Transformations.Create(sourceSystem, targetSystem, false)))) {
          throw new TransformationMissingException(sourceSystem, targetSystem);
        }
      }
    }

    ~CsAware() {
      if (!disposed) {
        Dispose(false);
      }
    }

    /// <summary>
    /// The matrix is always applied first; the CS transformation then works in 2D and drops Z to
    /// 0.0.
    /// </summary>
    protected Point3d TransformPoint(Point3d point, Matrix3d transformationMatrix) {
      point = point.TransformBy(transformationMatrix);

      Point3d transformedPoint;
      if (null != transformable) {
        Coordinate cartPoint = new Coordinate(point.X, point.Y);
        cartPoint = transformable.Transform(cartPoint);
        transformedPoint = new Point3d(cartPoint.Easting, cartPoint.Northing, 0.0);
      } else {
        transformedPoint = point;
      }
      return transformedPoint;
    }

    protected MapEditorPointResult TransformResult(PromptPointResult result, Matrix3d transformationMatrix) {
      // Only OK results are transformed; other statuses keep the raw value.
      Point3d transformedPoint = result.Status == PromptStatus.OK ? TransformPoint(result.Value, transformationMatrix) : result.Value;
      return new MapEditorPointResult(result, transformedPoint);
    }

    #region Implementation of IDisposable

    public void Dispose() {
      if (!disposed) {
        Dispose(true);
      }
      // Finalization is suppressed even on repeated Dispose calls.
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing) {
      if (disposing) {
        if (null != reverseTransformable) {
          reverseTransformable.Dispose();
        }
        // The reverse transformation is always created here, so it is always disposed; the forward
        // one only if owned.
        if (ownTransformable && (null != transformable)) {
          transformable.Dispose();
        }
      }
      // References are cleared on both paths so the finalizer path also drops them.
      transformable = null;
      reverseTransformable = null;
      caller = null;
      disposed = true;
    }

    #endregion

    protected MapGWSInterface MapGwsInterface {
      get {
        return caller;
      }
    }

    /// <summary>
    /// Built on first use from the forward transformation's endpoints swapped; it throws if no
    /// forward transformation exists.
    /// </summary>
    protected ITransformation InverseTransformation {
      get {
        if (null == reverseTransformable) {
          reverseTransformable = caller.Transformations.Create(transformable.To, transformable.From, false);
        }
        return (reverseTransformable);
      }
    }
  }
}
