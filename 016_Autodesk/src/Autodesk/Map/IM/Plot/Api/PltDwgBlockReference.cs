/*
 * Wraps one block reference by object id: clips its display to a world polygon and reads or writes
 * its visibility and rotation. Clip runs in the caller's top transaction, while each property
 * access opens, commits and, on failure, aborts its own. Equality and hash rest on the id alone.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	/// The true argument makes any use of this type a compile error, not a warning.
	/// </summary>
	[Obsolete("Use PltExternalDrawingRepository instead - will be removed in TB2012", true)]
	public class PltDwgBlockReference : IEquatable<PltDwgBlockReference>
  {
		/// <summary>
		/// The id's hash is cached here; it stays valid because id is never reassigned.
		/// </summary>
		internal PltDwgBlockReference(ObjectId id, PltDwgBlock block)
    {
			if(null == block)
      {
				throw new ArgumentNullException("block");
			}

			if(id.IsNull)
      {
				throw new ArgumentException("Parameter must not be a NULL ObjectId", "id");
			}

			this.id = id;
			this.block = block;
      hashCode = id.GetHashCode();
		}

		/// <summary>
		/// Needs an open top transaction on the block's database, since it opens the reference for
		/// write through it rather than starting its own.
		/// </summary>
		public void Clip(Autodesk.Map.IM.Graphic.Polygon clipArea)
		{
			Database db = block.InsertedDatabase;

			Transaction trans = db.TransactionManager.TopTransaction;
			BlockReference bRef = (BlockReference)trans.GetObject(id, OpenMode.ForWrite);
			SpatialFilter spatialFilter = new SpatialFilter();
			bool filterAdded = false;
			try
			{
				// Inverting the block transform maps world points into the block's own
				// coordinates, where the filter polygon is defined; Z is then dropped.
				Matrix3d mInverseBlockTransform = bRef.BlockTransform;
				mInverseBlockTransform = mInverseBlockTransform.Inverse();

				Point2dCollection spatialPolygon = new Point2dCollection();
				foreach (LinePoint p in clipArea)
				{
					Point3d point = new Point3d(p.X, p.Y, p.Z);
					point = point.TransformBy(mInverseBlockTransform);
					Point2d p2d = new Point2d(point.X, point.Y);
					spatialPolygon.Add(p2d);
				}

				Vector3d normal = new Vector3d();
				double elevation;

				// Model space (TileMode) takes the normal and elevation from the UCS, paper space
				// from the paper UCS.
				if (db.TileMode)
				{
					normal = db.Ucsxdir.CrossProduct(db.Ucsydir);
					elevation = db.Elevation;
				}
				else
				{
					normal = db.Pucsxdir.CrossProduct(db.Pucsydir);
					elevation = db.Pelevation;
				}

				// Front and back clips of 1e+300 and -1e+300 leave depth unbounded; the last
				// argument enables the filter.
				SpatialFilterDefinition spatialFilterDef = new SpatialFilterDefinition(spatialPolygon, normal, elevation, 1e+300, -1e+300, true);

				spatialFilter.Definition = spatialFilterDef;
				
				unsafe
				{
					IntPtr ptrRef = bRef.UnmanagedObject;
					IntPtr ptrFtr = spatialFilter.UnmanagedObject;

					// On a failing status the filter stays unowned and the finally block disposes
					// it.
					if(Acad.ErrorStatus.OK != Acad.acdbBlockReferenceAddFilter(ptrRef.ToPointer(), ptrFtr.ToPointer()))
					{
						return;
					}
				}
				filterAdded = true;
				// From here the transaction owns the filter, so finally must not dispose it.
				trans.AddNewlyCreatedDBObject(spatialFilter, true);
			}
			finally
			{
				if (!filterAdded)
				{
					spatialFilter.Dispose();
				}
			}
		}

    public bool Visible
    {
      get
      {
        Transaction trans = null;
        try
        {
          trans = block.InsertedDatabase.TransactionManager.StartTransaction();
          bool visible = ((BlockReference)trans.GetObject(id, OpenMode.ForRead)).Visible;
          trans.Commit();
          // Cleared after Commit so finally aborts only when an exception came before the commit.
          trans = null;
          return visible;
        }
        finally
        {
          if(null != trans)
          {
            trans.Abort();
          }
        }
      }
      set
      {
        Transaction trans = null;
        try
        {
          trans = block.InsertedDatabase.TransactionManager.StartTransaction();
          BlockReference br = (BlockReference)trans.GetObject(id, OpenMode.ForWrite);
          br.Visible = value;
          trans.Commit();
          trans = null;
        }
        finally
        {
          if(null != trans)
          {
            trans.Abort();
          }
        }
      }
    }

    public double Rotation
    {
      get
      {
        Transaction trans = null;
        try
        {
          trans = block.InsertedDatabase.TransactionManager.StartTransaction();
          double rotation = ((BlockReference)trans.GetObject(id, OpenMode.ForRead)).Rotation;
          trans.Commit();
          trans = null;
          return rotation;
        }
        finally
        {
          if(null != trans)
          {
            trans.Abort();
          }
        }
      }
      set
      {
        Transaction trans = null;
        try
        {
          trans = block.InsertedDatabase.TransactionManager.StartTransaction();
          BlockReference br = (BlockReference)trans.GetObject(id, OpenMode.ForWrite);
          br.Rotation = value;
          trans.Commit();
          trans = null;
        }
        finally
        {
          if(null != trans)
          {
            trans.Abort();
          }
        }
      }
    }

		public ObjectId Id
    {
			get
      {
				return id;
			}
		}

		#region IEquatable<PltDwgBlockReference> Members

    /// <summary>
    /// Null, or a wrapper of another id, is unequal.
    /// </summary>
    public virtual bool Equals(PltDwgBlockReference other)
    {
      return null != other && (other.id == id);
		}

		#endregion

    public override bool Equals(object other)
    {
      return Equals(other as PltDwgBlockReference);
    }

    public override int GetHashCode()
    {
      return hashCode;
    }

    private ObjectId id;
    private PltDwgBlock block;
    private int hashCode;
  }
}
